/*
 * Maps tray preferences (feed edge, sheet order, header orientation and the duo-tray flag) between
 * the service's public enums and integer or boolean attributes stored on persistent tray
 * resources, and reads module serial numbers. Each getter looks up the tray with GetOutputDevice
 * or GetInputDevice and falls back to a fixed default when the lookup fails or the attribute is
 * absent. Each setter first ensures the tray exists, translates the value through a reverse
 * dictionary, and creates the attribute before writing if it is missing.
 * CreatePersistSpecificClient picks a family-specific client from GetFamilyType, passing this
 * instance and mPersistServerSession.
 */
using System.Xml.Serialization;
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Ctlrsvc.Config2
{
	public partial class PersistClient
	{
		/// <summary>
		/// Starts from RemSheetFeedAppend, so a missing tray or attribute yields
		/// FeedLeadingShortEdgeFirst.
		/// </summary>
		public FeedDirection GetPreferredFeedDirection(string moduleName, string outputTrayName)
		{
			bool success;
			Ixvera.IFace.Persisti.IResource resTrayPO;

			Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum edgeEnum = Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemSheetFeedAppend;
			// When success is false, resTrayPO is never touched, because the check below
			// short-circuits before HasAttribute.
			GetOutputDevice(moduleName, outputTrayName, out resTrayPO, out success);
			
			// Sheet-feed edges map to the opposite leading edge: a stored RemSheetFeedLongEdge
			// reads as FeedLeadingShortEdgeFirst, and RemSheetFeedShortEdge reads as
			// FeedLeadingLongEdgeFirst. Both Append and LongEdge give FeedLeadingShortEdgeFirst.
			var edgeLeadingValues = new System.Collections.Generic.Dictionary<Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum, FeedDirection>() 
			{
				{ Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemSheetFeedLongEdge,   FeedDirection.FeedLeadingShortEdgeFirst },
				{ Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemSheetFeedShortEdge,  FeedDirection.FeedLeadingLongEdgeFirst },
				{ Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemStackerSideFeedEdge, FeedDirection.FeedLeadingStackerSideEdgeFirst },
				{ Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemSheetFeedAppend,     FeedDirection.FeedLeadingShortEdgeFirst }
			};

			if (success && resTrayPO.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_FEED_DIRECTION))
			{
				edgeEnum = (Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum)resTrayPO.GetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_FEED_DIRECTION);
			}
			// A stored integer with no key in the table makes the dictionary indexer throw
			// KeyNotFoundException, not return a default.
			return edgeLeadingValues[edgeEnum];
		}

		/// <summary>
		/// Round trip with the getter: LongEdgeFirst is stored as RemSheetFeedShortEdge, which
		/// reads back as LongEdgeFirst. ShortEdgeFirst is stored as RemSheetFeedAppend, never as
		/// RemSheetFeedLongEdge.
		/// </summary>
		public void SetPreferredFeedDirection(string moduleName, string outputTrayName, FeedDirection feedDirection)
		{
			Ixvera.IFace.Persisti.IResource resTrayPO;
			// Runs before the lookup below, so an unmapped FeedDirection throws only after the
			// tray may already have been created.
			GetOutputDeviceAndCreateIfNotExist(moduleName, outputTrayName, out resTrayPO);

			var edgeLeadingValues = new System.Collections.Generic.Dictionary<FeedDirection, Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum>() 
			{
				{ FeedDirection.FeedLeadingLongEdgeFirst,         Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemSheetFeedShortEdge},
				{ FeedDirection.FeedLeadingShortEdgeFirst,        Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemSheetFeedAppend},
				{ FeedDirection.FeedLeadingStackerSideEdgeFirst,  Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum.RemStackerSideFeedEdge}
			};
			Ixvera.ctlrsvc.Persist.Types.RemSheetFeedEdgeEnum edgeEnum = edgeLeadingValues[feedDirection];

			// An existing attribute is overwritten in place. Otherwise it is created with
			// writer-restricted access and resource-level backup, then written.
			if (resTrayPO.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_FEED_DIRECTION))
			{
				resTrayPO.SetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_FEED_DIRECTION, (int)edgeEnum);
			}
			else
			{
				Ixvera.IFace.Persisti.AttributeItem item = new Ixvera.IFace.Persisti.AttributeItem { Id = (int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_FEED_DIRECTION };

				item.Properties = new Ixvera.IFace.Persisti.AttributeProperties();
				item.Properties.Access = Ixvera.IFace.Persisti.AccessType.ONLY_XSRV_WRITABLE;
				item.Properties.Backup = Ixvera.IFace.Persisti.BackupType.RESOURCE;
				// The string value is only the initial content given to CreateAttribute; the
				// SetIntAttribute call right after replaces it with the mapped enum.
				item.Value = "0";

				resTrayPO.CreateAttribute(item);
				resTrayPO.SetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_FEED_DIRECTION, (int)edgeEnum);
			}
		}

		/// <summary>
		/// Defaults to RemProcessFaceDown, so an unknown tray or a missing attribute returns
		/// SheetOrder.FaceDown.
		/// </summary>
		public SheetOrder GetPreferredSheetOrder(string moduleName, string outputTrayName)
		{
			bool success;
			Ixvera.IFace.Persisti.IResource resTrayPO;

			Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum processingOrderEnum = Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum.RemProcessFaceDown;
			GetOutputDevice(moduleName, outputTrayName, out resTrayPO, out success);
			
			// This table and the one in SetPreferredSheetOrder are exact inverses, so each
			// SheetOrder written reads back unchanged.
			var processingOrderLeadingValues = new System.Collections.Generic.Dictionary<Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum, SheetOrder>() 
			{
				{ Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum.RemProcessFaceDown, SheetOrder.FaceDown },
				{ Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum.RemProcessFaceUp,   SheetOrder.FaceUp },
				{ Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum.RemProcessLastFaceDown, SheetOrder.LastFaceDown }
			};

			if (success && resTrayPO.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_PROCESSING_ORDER))
			{
				processingOrderEnum = (Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum)resTrayPO.GetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_PROCESSING_ORDER);
			}
			// Throws KeyNotFoundException if the stored integer is not one of the three
			// processing-order values.
			return processingOrderLeadingValues[processingOrderEnum];
		}

		public void SetPreferredSheetOrder(string moduleName, string outputTrayName, SheetOrder sheetOrder)
		{
			Ixvera.IFace.Persisti.IResource resTrayPO;
			// Guarantees resTrayPO refers to an existing output tray before the attribute is
			// checked.
			GetOutputDeviceAndCreateIfNotExist(moduleName, outputTrayName, out resTrayPO);

			var processingOrderLeadingValues = new System.Collections.Generic.Dictionary<SheetOrder, Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum>() 
			{
				{ SheetOrder.FaceUp,   Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum.RemProcessFaceUp },
				{ SheetOrder.FaceDown, Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum.RemProcessFaceDown },
				{ SheetOrder.LastFaceDown,   Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum.RemProcessLastFaceDown }
			};
			Ixvera.ctlrsvc.Persist.Types.RemProcessingOrderEnum processingOrderEnum = processingOrderLeadingValues[sheetOrder];

			// Same create-then-set pattern as the feed direction: access ONLY_XSRV_WRITABLE and
			// backup RESOURCE.
			if (resTrayPO.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_PROCESSING_ORDER))
			{
				resTrayPO.SetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_PROCESSING_ORDER, (int)processingOrderEnum);
			}
			else
			{
				Ixvera.IFace.Persisti.AttributeItem item = new Ixvera.IFace.Persisti.AttributeItem { Id = (int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_PROCESSING_ORDER };
				
				item.Properties = new Ixvera.IFace.Persisti.AttributeProperties();
				item.Properties.Access = Ixvera.IFace.Persisti.AccessType.ONLY_XSRV_WRITABLE;
				item.Properties.Backup = Ixvera.IFace.Persisti.BackupType.RESOURCE;
				item.Value = "0";

				resTrayPO.CreateAttribute(item);
				resTrayPO.SetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_PROCESSING_ORDER, (int)processingOrderEnum);
			}
		}

		/// <summary>
		/// RemOrientationDefault is the starting value, so a missing tray or attribute gives
		/// ImageTopRight.
		/// </summary>
		public HeaderDirection GetPreferredHeaderDirection(string moduleName, string outputTrayName)
		{
			bool success;
			Ixvera.IFace.Persisti.IResource resTrayPO;

			Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum orientationEnum = Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationDefault;
			GetOutputDevice(moduleName, outputTrayName, out resTrayPO, out success);
			
			// Several orientations share a header direction: Portrait, Landscape,
			// LandscapeRotated90 and Default all give ImageTopRight. Only PortraitRotated180 gives
			// ImageTopLeft, and only LandscapeRotated270 gives ImageBottomLeft.
			var orientationLeadValues = new System.Collections.Generic.Dictionary<Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum, HeaderDirection>() 
			{
				{ Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationPortrait,           HeaderDirection.ImageTopRight },
				{ Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationPortraitRotated180, HeaderDirection.ImageTopLeft },
				{ Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationLandscape,          HeaderDirection.ImageTopRight },
				{ Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationLandscapeRotated90, HeaderDirection.ImageTopRight },
				{ Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationLandscapeRotated270,HeaderDirection.ImageBottomLeft},
				{ Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationDefault,            HeaderDirection.ImageTopRight }
			};

			if (success && resTrayPO.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_ORIENTATION))
			{
				orientationEnum = (Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum)resTrayPO.GetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_ORIENTATION);
			}
			return orientationLeadValues[orientationEnum];
		}

		public void SetPreferredHeaderDirection(string moduleName, string outputTrayName, HeaderDirection headerDirection)
		{
			Ixvera.IFace.Persisti.IResource resTrayPO;
			GetOutputDeviceAndCreateIfNotExist(moduleName, outputTrayName, out resTrayPO);

			// Each header direction is stored as one chosen orientation, which the getter maps
			// back to the same direction. For example, ImageTopRight is written as
			// RemOrientationLandscape and reads back as ImageTopRight.
			var headerDirectionLeadValues = new System.Collections.Generic.Dictionary<HeaderDirection, Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum>() 
			{
				{ HeaderDirection.ImageTopRight, Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationLandscape },
				{ HeaderDirection.ImageBottomLeft, Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationLandscapeRotated270 },
				{ HeaderDirection.ImageTopLeft, Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum.RemOrientationPortraitRotated180 }
			};
			Ixvera.ctlrsvc.Persist.Types.RemOrientationEnum orientationEnum = headerDirectionLeadValues[headerDirection];

			if (resTrayPO.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_ORIENTATION))
			{
				resTrayPO.SetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_ORIENTATION, (int)orientationEnum);
			}
			else
			{
				// Missing attribute: created with the same backup and access settings as the other
				// tray attributes, then set to the mapped orientation.
				Ixvera.IFace.Persisti.AttributeItem item = new Ixvera.IFace.Persisti.AttributeItem { Id = (int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_ORIENTATION };
				
				item.Properties = new Ixvera.IFace.Persisti.AttributeProperties();
				item.Properties.Backup = Ixvera.IFace.Persisti.BackupType.RESOURCE;
				item.Properties.Access = Ixvera.IFace.Persisti.AccessType.ONLY_XSRV_WRITABLE;
				item.Value = "0";

				resTrayPO.CreateAttribute(item);
				resTrayPO.SetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_OUTPUTDEVICE_ORIENTATION, (int)orientationEnum);
			}
		}

		/// <summary>
		/// Returns the family-specific persistence client for the current product family; each
		/// concrete client receives this instance and the shared mPersistServerSession.
		/// </summary>
		private PersistSpecificClient CreatePersistSpecificClient()
		{
			PersistSpecificClient persistSpecificClient = null;

			FamilyType familyType = GetFamilyType();

			switch (familyType)
			{
				case FamilyType.typeE:
					persistSpecificClient = new PersistSpecificClient_xxxE(this, mPersistServerSession);
					break;
				case FamilyType.typeA:
					persistSpecificClient = new PersistSpecificClient_6xx0(this, mPersistServerSession);
					break;
				// Both families share the A388 client.
				case FamilyType.typeBX008:
				case FamilyType.typeBX015:
					persistSpecificClient = new PersistSpecificClient_A388(this, mPersistServerSession);
					break;
				case FamilyType.typeBXYZ:
					persistSpecificClient = new PersistSpecificClient_A388XYZ(this, mPersistServerSession);
					break;
				case FamilyType.typeIPRC:
					persistSpecificClient = new PersistSpecificClient_IPRC10000(this, mPersistServerSession);
					break;
				case FamilyType.typeIPRCxxxxx01:
					persistSpecificClient = new PersistSpecificClient_IPRC10010(this, mPersistServerSession);
					break;
				case FamilyType.typeIPRCxxxxxxFF:
					persistSpecificClient = new PersistSpecificClient_Niagara(this, mPersistServerSession);
					break;
				case FamilyType.typeIPRCxxxxxxGG:
					persistSpecificClient = new PersistSpecificClient_Tanto(this, mPersistServerSession);
					break;
				case FamilyType.typeIPRCxxxxxxHH:
					persistSpecificClient = new PersistSpecificClient_Aurora(this, mPersistServerSession);
					break;
				// An unlisted family is reported through Dus.Fatal with its name; if that call
				// returns, the method returns null.
				default:
					Ixvera.Proglibs.Dus.Dus.Fatal("Unknown family type: {0}", GetFamilyType().ToString());
					break;
			}
			return persistSpecificClient;
		}

		/// <summary>
		/// Reads from an input tray rather than an output tray, and returns false when the tray
		/// lookup fails or the flag was never stored.
		/// </summary>
		public bool GetHasDuoTray(string moduleName, string inputTrayName)
		{

			Ixvera.Proglibs.Dus.Dus.Trace2("GetHasDuoTray");

			bool hasDuoTray = false;

			bool success;
			Ixvera.IFace.Persisti.IResource resTrayPI;

			GetInputDevice(moduleName, inputTrayName, out resTrayPI, out success);

			if (success && resTrayPI.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_INPUTDEVICE_HAS_DUO_TRAY))
			{
				hasDuoTray = resTrayPI.GetBooleanAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_INPUTDEVICE_HAS_DUO_TRAY);
			}
			return hasDuoTray;
		}

		public void SetHasDuoTray(string moduleName, string inputTrayName, bool hasDuoTray)
        {

			Ixvera.Proglibs.Dus.Dus.Trace2("SetHasDuoTray");
			Ixvera.IFace.Persisti.IResource resTrayPI;

			// Uses the input-tray variant of the create-if-missing lookup, so the flag is always
			// written onto an existing input resource.
			GetInputTrayAndCreateIfNotExist(moduleName, inputTrayName, out resTrayPI);

			if (resTrayPI.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_INPUTDEVICE_HAS_DUO_TRAY))
			{
				resTrayPI.SetBooleanAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_INPUTDEVICE_HAS_DUO_TRAY, hasDuoTray);
			}
			else
			{
				// Unlike the output-tray attributes, no Backup property is assigned when this flag
				// is created; only the access restriction is set.
				Ixvera.IFace.Persisti.AttributeItem item = new Ixvera.IFace.Persisti.AttributeItem { Id = (int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_INPUTDEVICE_HAS_DUO_TRAY };
				item.Properties = new Ixvera.IFace.Persisti.AttributeProperties();
				item.Properties.Access = Ixvera.IFace.Persisti.AccessType.ONLY_XSRV_WRITABLE;
				item.Value = "0";

				resTrayPI.CreateAttribute(item);
				resTrayPI.SetBooleanAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_INPUTDEVICE_HAS_DUO_TRAY, hasDuoTray);
			}

		}

		/// <summary>
		/// Finds the module among mResListModules by matching its ATTR_DBID attribute against
		/// moduleName, and returns 0 when no module matches.
		/// </summary>
		public int GetSerialNumber(string moduleName)
		{
			int serialNumber = 0;
			bool success = false;

			Ixvera.IFace.Persisti.IResource resModule = mResListModules.GetChildResourceByAttributeValue((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_DBID, moduleName, out success);

			if (success)
            {
				// A getter with a side effect: if the module lacks a serial number attribute, one
				// is created and written with the current value of serialNumber, which is still 0.
				// So the first call on such a module returns 0 and leaves a zero-valued attribute
				// behind.
				if (resModule.HasAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_SERIAL_NUMBER))
				{
					serialNumber = resModule.GetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_SERIAL_NUMBER);
				}
				else
				{
					Ixvera.IFace.Persisti.AttributeItem item = new Ixvera.IFace.Persisti.AttributeItem { Id = (int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_SERIAL_NUMBER };
					item.Properties = new Ixvera.IFace.Persisti.AttributeProperties();
					// The serial number attribute uses BackupType.NONE, whereas the tray
					// preference attributes use RESOURCE.
					item.Properties.Backup = Ixvera.IFace.Persisti.BackupType.NONE;
					item.Properties.Access = Ixvera.IFace.Persisti.AccessType.ONLY_XSRV_WRITABLE;
					item.Value = "0";

					resModule.CreateAttribute(item);
					resModule.SetIntAttribute((int)Ixvera.IFace.Persisti.ModulesAttrId.ATTR_SERIAL_NUMBER, serialNumber);
				}
			}

			// Returns 0 in three cases: the module is not found, the attribute was just created,
			// or the stored value is 0.
			return serialNumber;
		}

    }
}
