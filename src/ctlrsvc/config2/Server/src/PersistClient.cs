/*
 * Connects the configuration service to the persistence server and reads and writes product and
 * system configuration through its resource tree. OnPri2Init opens a session and caches handles to
 * the root, product defines, system config, module list, software options and user accounts; it
 * must run first, since the other methods dereference those cached fields. The module, input tray
 * and output device helpers find children of the module list by a name attribute, and the create
 * variants build any missing module, list or entry in place. The product name setters write
 * display names with an optional suffix taken from the product defines, and the getters read
 * family type and phone numbers from the cached resources.
 */
using System.Linq;
using Ixvera.IFace.Systemconfig;
using Ixvera.IFace.Persisti;
using Ixvera.ctlrsvc.Persist.Types;
using Ixvera.Proglibs.Dus;
using IServerSession = Ixvera.IFace.Persisti.IServerSession;

namespace Ixvera.Ctlrsvc.Config2
{
	public partial class PersistClient
	{
		/// <summary>
		/// Connection obtained from PersistConnector.Connect in OnPri2Init; the session below is
		/// registered through it.
		/// </summary>
		IPersist                     mPersistServer;
		/// <summary>
		/// Session registered under the client name "ConfigCs"; every resource handle in this class
		/// is obtained through it, and it is exposed through PersistServerSession.
		/// </summary>
		IServerSession               mPersistServerSession;

		/// <summary>
		/// Root of the session's resource tree; the children RES_CTLRSVC_SETTINGS,
		/// RES_PRODUCT_DEFINES, RES_CONNECTOR_CTRL_NAMES and RES_SERVICES_SETTINGS are taken from
		/// it.
		/// </summary>
		IResource                    mRoot;
		/// <summary>
		/// Taken from the root's RES_CTLRSVC_SETTINGS child; the path lookups in OnPri2Init resolve
		/// beneath the same node.
		/// </summary>
		IResource                    mCtlrsvc;

		/// <summary>
		/// Holds the product name, the external interface name, the family type and the optional
		/// additional name that the product name methods read and write.
		/// </summary>
		IResource                    mResourceSystemSettings;	// persist_product_defines
		/// <summary>
		/// Resolved by the path RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG; it is the source for the
		/// three phone number getters.
		/// </summary>
		IResource                    mResSystemConfig;
		IResource                    mResourceRemCtrlSettings;	// connector_ctrl_names
		IResource                    mResourceServicesSettings;

		/// <summary>
		/// List whose RES_MODULE children are matched by ATTR_MODULE_NAME; each module may own
		/// RES_LIST_INPUTS and RES_LIST_OUTPUT_OPTIONS sublists, which the helpers below create on
		/// demand.
		/// </summary>
		IResource                    mResListModules;
		/// <summary>
		/// This list and its parent node below are both resolved from RES_SOFTWARE_OPTIONS in
		/// OnPri2Init.
		/// </summary>
		IResource                    mResListSoftwareOptions;
		IResource                    mResSoftwareOptions;

		/// <summary>
		/// Resolved by path to the user accounts list under RES_AA; in this file it is only loaded.
		/// </summary>
		IResource                    mUserList;

		PersistSpecificClient        mPersistSpecificClient;

		/// <summary>
		/// Reverse lookup that scans the map for the first pair whose value equals e and returns
		/// its key. Enumerable.First throws InvalidOperationException when no pair matches, so
		/// every value passed in needs an entry; if several keys share a value, the first one in
		/// enumeration order wins.
		/// </summary>
		private static RemTypeOEMEnum getPersistExternalFinisherType(ExternalFinisherType e)
		{
			return mRem2ConfigExternalFinisherType
				.First(x => x.Value == e)
				.Key;
		}

		/// <summary>
		/// Same reverse lookup over the sheet finisher map, and it throws in the same way when no
		/// entry matches.
		/// </summary>
		private static RemTypeSfdEnum getPersistExternalSheetFinisherType(ExternalSheetFinisherType e)
		{
			return mRem2ConfigExternalSheetFinisherType
				.First(x => x.Value == e)
				.Key;
		}

		/// <summary>
		/// Writes both the internal and the external interface display names for the given product,
		/// and each setter appends the suffix from GetProductNameSuffix on its own. A product with
		/// no case here leaves both attributes unchanged, so supporting a new product needs a new
		/// case. Some cases write differently capitalized strings to the two attributes, so the two
		/// values are not interchangeable.
		/// </summary>
		public void OverwriteProductPresentationName(ProductName productName)
		{
			Dus.Trace2("OverwriteProductPresentationName: " + productName);

			switch (productName)
			{
			case ProductName.PRODUCTNAME_IMAGEPRESS_C8000VP:
				SetProductPresentationName                   ("imagePRESS C8000VP");
				SetProductPresentationNameExternalInterface  ("imagePRESS C8000VP");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C10000VP:
				SetProductPresentationName                   ("imagePRESS C10000VP");
				SetProductPresentationNameExternalInterface  ("imagePRESS C10000VP");
				break;

			case ProductName.PRODUCTNAME_VARIOPRINT_120_HS:
				SetProductPresentationName                   ("varioPRINT 120");
				SetProductPresentationNameExternalInterface  ("VarioPrint 120");
				break;

			case ProductName.PRODUCTNAME_VARIOPRINT_135:
				SetProductPresentationName                   ("varioPRINT 135");
				SetProductPresentationNameExternalInterface  ("VarioPrint 135");
				break;

			case ProductName.PRODUCTNAME_VARIOPRINT_130_HS:
				SetProductPresentationName                   ("varioPRINT 130");
				SetProductPresentationNameExternalInterface  ("VarioPrint 130");
				break;

			case ProductName.PRODUCTNAME_VARIOPRINT_140:
				SetProductPresentationName                   ("varioPRINT 140");
				SetProductPresentationNameExternalInterface  ("VarioPrint 140");
				break;

			case ProductName.PRODUCTNAME_VARIOPRINT_115_HS:
				SetProductPresentationName                   ("varioPRINT 115");
				SetProductPresentationNameExternalInterface  ("VarioPrint 115");
				break;

			case ProductName.PRODUCTNAME_VARIOPRINT_110:
				SetProductPresentationName                   ("varioPRINT 110");
				SetProductPresentationNameExternalInterface  ("VarioPrint 110");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6160:
				SetProductPresentationName                  ("VarioPrint 6160");
				SetProductPresentationNameExternalInterface ("VarioPrint 6160");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6200:
				SetProductPresentationName                  ("VarioPrint 6200");
				SetProductPresentationNameExternalInterface ("VarioPrint 6200");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6250:
				SetProductPresentationName                  ("VarioPrint 6250");
				SetProductPresentationNameExternalInterface ("VarioPrint 6250");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6320:
				SetProductPresentationName                  ("VarioPrint 6320");
				SetProductPresentationNameExternalInterface ("VarioPrint 6320");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6180:
				SetProductPresentationName                  ("VarioPrint 6180");
				SetProductPresentationNameExternalInterface ("VarioPrint 6180");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6220:
				SetProductPresentationName                  ("VarioPrint 6220");
				SetProductPresentationNameExternalInterface ("VarioPrint 6220");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6270:
				SetProductPresentationName                  ("VarioPrint 6270");
				SetProductPresentationNameExternalInterface ("VarioPrint 6270");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_6330:
				SetProductPresentationName                  ("VarioPrint 6330");
				SetProductPresentationNameExternalInterface ("VarioPrint 6330");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C600:
				SetProductPresentationName                  ("imagePRESS C600");
				SetProductPresentationNameExternalInterface ("imagePRESS C600");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C700:
				SetProductPresentationName                  ("imagePRESS C700");
				SetProductPresentationNameExternalInterface ("imagePRESS C700");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C800:
				SetProductPresentationName                  ("imagePRESS C800");
				SetProductPresentationNameExternalInterface ("imagePRESS C800");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C650:
				SetProductPresentationName                  ("imagePRESS C650");
				SetProductPresentationNameExternalInterface ("imagePRESS C650");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C750:
				SetProductPresentationName                  ("imagePRESS C750");
				SetProductPresentationNameExternalInterface ("imagePRESS C750");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C850:
				SetProductPresentationName                  ("imagePRESS C850");
				SetProductPresentationNameExternalInterface ("imagePRESS C850");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C702:
				SetProductPresentationName                  ("imagePRESS C702");
				SetProductPresentationNameExternalInterface ("imagePRESS C702");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C802:
				SetProductPresentationName                  ("imagePRESS C802");
				SetProductPresentationNameExternalInterface ("imagePRESS C802");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C902:
				SetProductPresentationName                  ("imagePRESS C902");
				SetProductPresentationNameExternalInterface ("imagePRESS C902");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_I200:
				SetProductPresentationName                  ("VarioPrint i200");
				SetProductPresentationNameExternalInterface ("VarioPrint i200");
				break;
			case ProductName.PRODUCTNAME_VARIOPRINT_I300:
				SetProductPresentationName                  ("VarioPrint i300");
				SetProductPresentationNameExternalInterface ("VarioPrint i300");
				break;
			case ProductName.PRODUCTNAME_COLORADO_1640:
				SetProductPresentationName                  ("Colorado 1640");
				SetProductPresentationNameExternalInterface ("Colorado 1640");
				break;
			case ProductName.PRODUCTNAME_COLORADO_3250:
				SetProductPresentationName                  ("Colorado 3250");
				SetProductPresentationNameExternalInterface ("Colorado 3250");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C8010VP:
				SetProductPresentationName                  ("imagePRESS C8010VP");
				SetProductPresentationNameExternalInterface ("imagePRESS C8010VP");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C10010VPS:
				SetProductPresentationName                  ("imagePRESS C10010VP");
				SetProductPresentationNameExternalInterface ("imagePRESS C10010VP");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C6010VPS:
				SetProductPresentationName                  ("imagePRESS C6010VPS");
				SetProductPresentationNameExternalInterface ("imagePRESS C6010VPS");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C7010VPS:
				SetProductPresentationName                  ("imagePRESS C7010VPS");
				SetProductPresentationNameExternalInterface ("imagePRESS C7010VPS");
				break;
			case ProductName.PRODUCTNAME_IMAGEPRESS_C6010S:
				SetProductPresentationName                  ("imagePRESS C6010S");
				SetProductPresentationNameExternalInterface ("imagePRESS C6010S");
				break;
			}
		}
		/// <summary>
		/// Returns a space followed by ATTR_PRODUCT_DEFINE_ADDITIONAL_NAME when that attribute
		/// exists, and an empty string otherwise. For example, an additional name "XL" turns a base
		/// name "Model 100" into "Model 100 XL".
		/// </summary>
		private string GetProductNameSuffix()
		{
			string suffix = "";
			if (mResourceSystemSettings.HasAttribute(Rem.ATTR_PRODUCT_DEFINE_ADDITIONAL_NAME))
			{
				suffix = " " + mResourceSystemSettings.GetStringAttribute(Rem.ATTR_PRODUCT_DEFINE_ADDITIONAL_NAME);
			}
			return suffix;
		}
		/// <summary>
		/// Asserts that ATTR_PRODUCT_NAME already exists rather than creating it, so the product
		/// defines must carry it beforehand. The suffix is appended first, so the stored value
		/// includes it.
		/// </summary>
		void SetProductPresentationName(string name)
		{
			name += GetProductNameSuffix();
			Dus.Trace2("SetProductPresentationName: " + name);
			Dus.Assert(mResourceSystemSettings.HasAttribute(Rem.ATTR_PRODUCT_NAME), "ATTR_PRODUCT_NAME not found");
			mResourceSystemSettings.SetStringAttribute(Rem.ATTR_PRODUCT_NAME, name);
		}

		/// <summary>
		/// Counterpart for ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE, with the same suffix rule and the
		/// same need for the attribute to exist already.
		/// </summary>
		void SetProductPresentationNameExternalInterface(string name)
		{
			name += GetProductNameSuffix();
			Dus.Trace2("SetProductPresentationNameExternalInterface: " + name);
			Dus.Assert(mResourceSystemSettings.HasAttribute(Rem.ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE), "ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE not found");
			mResourceSystemSettings.SetStringAttribute(Rem.ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE, name);
		}

		/// <summary>
		/// Returns null until OnPri2Init has registered the client.
		/// </summary>
		public IServerSession PersistServerSession
		{
			get { return mPersistServerSession; }
		}

		/// <summary>
		/// Builds an integer from the string's decimal digits in order and skips every other
		/// character. For "SN-04x27", the digits 0, 4, 2 and 7 give 0, 4, 42 and then 427. A string
		/// with no digits yields 0, and leading zeros drop out.
		/// </summary>
		private static int SerialStringToNumber(string stringValue)
		{
			int number = 0;

			foreach (char c in stringValue)
			{
				if ('0' <= c && c <= '9')
				{
					number *= 10;
					number += c - '0';
				}
			}

			return number;
		}

		/// <summary>
		/// Looks up the product's prefix in mSerialNumberPrefix and returns 0, rather than
		/// throwing, when the product has no entry.
		/// </summary>
		private int SerialNumberPrefix(ProductName productName)
		{
			if (!mSerialNumberPrefix.ContainsKey(productName))
			{
				return 0;
			}

			return mSerialNumberPrefix[productName];
		}

		/// <summary>
		/// Writes the four version parts as separate integer attributes on the given resource;
		/// nothing here checks their ranges.
		/// </summary>
		void WriteRemVersion(
			IResource resource,
			int version_number,
			int release_number,
			int level_number,
			int patch_number)
		{
			resource.SetIntAttribute(Rem.ATTR_VERSION_NUMBER, version_number);
			resource.SetIntAttribute(Rem.ATTR_RELEASE_NUMBER, release_number);
			resource.SetIntAttribute(Rem.ATTR_LEVEL_NUMBER, level_number);
			resource.SetIntAttribute(Rem.ATTR_PATCH_NUMBER, patch_number);
		}

		/// <summary>
		/// Finds the module whose ATTR_MODULE_NAME equals moduleName, or creates one with default
		/// ResourceProperties, the name attribute and a version type of "0". The attributes are set
		/// before AddChildResource, so the module joins the list already carrying the name that
		/// later lookups match on. Unlike the tray and device helpers below, it does not set
		/// Backup, Temporary or Access explicitly.
		/// </summary>
		IResource GetModuleAndCreateIfNotExist(string moduleName)
		{

			bool retval;
			IResource moduleResource = mResListModules.GetChildResourceByAttributeValue(Rem.ATTR_MODULE_NAME, moduleName, out retval);
			if (!retval)
			{
				// create a resource for the module and add it to the list of modules
				ResourceProperties resProp = new ResourceProperties();

				var newModuleName = new AttributeItem { Id = (int) Rem.ATTR_MODULE_NAME };
				var newModuleVersionType = new AttributeItem { Id = (int) Rem.ATTR_REM_MODULE_VERSION_TYPE };

				moduleResource = mResListModules.CreateChildResource((int) Rem.RES_MODULE, resProp, out retval);
				Dus.Assert(retval, "Failed creating child resource");

				newModuleName.Value = moduleName;
				newModuleVersionType.Value = "0";


				moduleResource.CreateAttribute(newModuleName);
				moduleResource.CreateAttribute(newModuleVersionType);

				mResListModules.AddChildResource(moduleResource);
			}

			return moduleResource;
		}

		/// <summary>
		/// Read-only lookup that creates nothing. outputDevice stays null and resfound stays false
		/// when the module is missing or has no RES_LIST_OUTPUT_OPTIONS; otherwise resfound reports
		/// whether a device named outputTrayName is in that list.
		/// </summary>
		void GetOutputDevice(string moduleName, string outputTrayName, out IResource outputDevice, out bool resfound)
		{
			resfound = false;
			bool retval = false;
			outputDevice = null;

			IResource moduleResource = mResListModules.GetChildResourceByAttributeValue(Rem.ATTR_MODULE_NAME, moduleName, out retval);
			// Checking HasChildResource before GetChildResource keeps the lookup away from a list
			// that the module never got.
			if (retval && (moduleResource.HasChildResource((int)Rem.RES_LIST_OUTPUT_OPTIONS)))
			{
				IResource outputOptionsResource = moduleResource.GetChildResource((int)Rem.RES_LIST_OUTPUT_OPTIONS);
				outputDevice = outputOptionsResource.GetChildResourceByAttributeValue((int)Rem.ATTR_OUTPUT_DEVICE_NAME, outputTrayName, out resfound);
				Dus.Trace2("GetOutputDevice: device: " + outputDevice + " found for module: " + moduleName + "and output: " + outputTrayName);
			}
		}

		/// <summary>
		/// Ensures that the chain module, RES_LIST_OUTPUT_OPTIONS and RES_OUTPUT_DEVICE exists for
		/// the given names, creating each missing level in turn, and returns the device. Every
		/// created resource uses Backup NONE, is not temporary and has CLIENT_WRITE access, and the
		/// list is also marked DynamicList. Because each level is looked up first, a second call
		/// with the same names returns the same device instead of a duplicate.
		/// </summary>
		void GetOutputDeviceAndCreateIfNotExist(string moduleName, string outputTrayName, out IResource outputDevice)
		{

			// create a resource for the module and add it to the list of modules
			bool retval;
			IResource moduleResource = mResListModules.GetChildResourceByAttributeValue(Rem.ATTR_MODULE_NAME, moduleName, out retval);
			// Module creation mirrors GetModuleAndCreateIfNotExist, but sets the resource
			// properties explicitly.
			if (!retval)
			{
				ResourceProperties newModuleProperties = new ResourceProperties
				{
					Backup = BackupType.NONE,
					Temporary = false,
					Access = AccessType.CLIENT_WRITE
				};

				moduleResource = mResListModules.CreateChildResource((int) Rem.RES_MODULE, newModuleProperties, out retval);
				var newModuleName = new AttributeItem {Id = (int) Rem.ATTR_MODULE_NAME};
				var newModuleVersionType = new AttributeItem {Id = (int) Rem.ATTR_REM_MODULE_VERSION_TYPE};
				Dus.Assert(retval, "Failed creating module resource");

				newModuleName.Value = moduleName;
				newModuleVersionType.Value = "0";


				moduleResource.CreateAttribute(newModuleName);
				moduleResource.CreateAttribute(newModuleVersionType);

				mResListModules.AddChildResource(moduleResource);
			}
			
			IResource outputOptionsResource;
			// Reuses the module's existing output options list; GetChildResource is asked by type
			// id, so one such list per module is assumed.
			if (moduleResource.HasChildResource((int)Rem.RES_LIST_OUTPUT_OPTIONS))
			{
				outputOptionsResource = moduleResource.GetChildResource((int) Rem.RES_LIST_OUTPUT_OPTIONS);
			}
			else
			{
				bool retVal;
				ResourceProperties outputOptionListProperties = new ResourceProperties
				{
					Backup = BackupType.NONE,
					Temporary = false,
					DynamicList = true,
					Access = AccessType.CLIENT_WRITE
				};

				outputOptionsResource = moduleResource.CreateChildResource((int) Rem.RES_LIST_OUTPUT_OPTIONS,
					outputOptionListProperties, out retVal);
				Dus.Assert(retVal, "Failed creating RES_LIST_OUTPUT_OPTIONS");
				moduleResource.AddChildResource(outputOptionsResource);
			}

			bool resExists = false;
			outputDevice = outputOptionsResource.GetChildResourceByAttributeValue(
							(int)Rem.ATTR_OUTPUT_DEVICE_NAME,
							outputTrayName,
							out resExists);
			// A new device gets only its name attribute, set before it is added to the list;
			// callers set any further attributes on the returned resource.
			if (!resExists)
			{

				bool retVal;
				ResourceProperties outputDeviceProperties = new ResourceProperties
				{
					Backup = BackupType.NONE,
					Temporary = false,
					Access = AccessType.CLIENT_WRITE
				};

				outputDevice = outputOptionsResource.CreateChildResource((int) Rem.RES_OUTPUT_DEVICE,
					outputDeviceProperties, out retVal);
				Dus.Assert(retVal, "Failed creating RES_OUTPUT_DEVICE");

				AttributeItem attr = new AttributeItem();
				attr.Id = (int)Rem.ATTR_OUTPUT_DEVICE_NAME;
				attr.Value = outputTrayName;
				outputDevice.CreateAttribute(attr);

				outputOptionsResource.AddChildResource(outputDevice);
			}

		}


		/// <summary>
		/// Same three-level ensure as the output device helper, here for the module,
		/// RES_LIST_INPUTS and RES_INPUTTRAY. Trays are matched and named through
		/// ATTR_OUTPUT_DEVICE_NAME, the same attribute that GetInputDevice searches, so the two
		/// methods must stay in step.
		/// </summary>
		void GetInputTrayAndCreateIfNotExist (string moduleName, string inputTrayName, out IResource inputTray)
		{

			// create a resource for the module and add it to the list of modules
			bool retval;
			IResource moduleResource = mResListModules.GetChildResourceByAttributeValue(Rem.ATTR_MODULE_NAME, moduleName, out retval);
			if (!retval)
			{
				ResourceProperties newModuleProperties = new ResourceProperties
				{
					Backup = BackupType.NONE,
					Temporary = false,
					Access = AccessType.CLIENT_WRITE
				};

				moduleResource = mResListModules.CreateChildResource((int) Rem.RES_MODULE, newModuleProperties, out retval);
				AttributeItem newModuleName = new AttributeItem {Id = (int) Rem.ATTR_MODULE_NAME};
				AttributeItem newModuleVersionType = new AttributeItem {Id = (int) Rem.ATTR_REM_MODULE_VERSION_TYPE};
				Dus.Assert(retval, "Failed creating module resource");

				newModuleName.Value = moduleName;
				newModuleVersionType.Value = "0";


				moduleResource.CreateAttribute(newModuleName);
				moduleResource.CreateAttribute(newModuleVersionType);

				mResListModules.AddChildResource(moduleResource);
			}

			IResource inputOptionsResource;
			if (moduleResource.HasChildResource((int)Rem.RES_LIST_INPUTS))
			{
				inputOptionsResource = moduleResource.GetChildResource((int)Rem.RES_LIST_INPUTS);
			}
			else
			{
				bool retVal;
				ResourceProperties inputListProperties = new ResourceProperties
				{
					Backup = BackupType.NONE,
					Temporary = false,
					DynamicList = true,
					Access = AccessType.CLIENT_WRITE
				};

				inputOptionsResource = moduleResource.CreateChildResource((int)Rem.RES_LIST_INPUTS,
					inputListProperties, out retVal);
				Dus.Assert(retVal, "Failed creating RES_LIST_INPUTS");
				moduleResource.AddChildResource(inputOptionsResource);
			}

			bool inputTrayResFound = false;
			inputTray = inputOptionsResource.GetChildResourceByAttributeValue(
							(int)Rem.ATTR_OUTPUT_DEVICE_NAME,
							inputTrayName,
							out inputTrayResFound);
			// A new tray carries only its name attribute, which is set before the tray is added to
			// the inputs list.
			if (!inputTrayResFound)
			{

				bool retVal;
				ResourceProperties inputTrayProperties = new ResourceProperties
				{
					Backup = BackupType.NONE,
					Temporary = false,
					Access = AccessType.CLIENT_WRITE
				};

				inputTray = inputOptionsResource.CreateChildResource((int)Rem.RES_INPUTTRAY,
					inputTrayProperties, out retVal);
				Dus.Assert(retVal, "Failed creating RES_INPUTTRAY");

				AttributeItem inputTrayNameAttr = new AttributeItem();
				inputTrayNameAttr.Id = (int)Rem.ATTR_OUTPUT_DEVICE_NAME;
				inputTrayNameAttr.Value = inputTrayName;
				inputTray.CreateAttribute(inputTrayNameAttr);

				inputOptionsResource.AddChildResource(inputTray);
			}

		}


		/// <summary>
		/// Read-only counterpart of GetInputTrayAndCreateIfNotExist. inputTray stays null and
		/// resfound stays false unless the module and its RES_LIST_INPUTS exist; then resfound
		/// reports whether a tray with that name was found.
		/// </summary>
		void GetInputDevice(string moduleName, string inputTrayName, out IResource inputTray, out bool resfound)
		{
			resfound = false;
			bool retval = false;
			inputTray = null;

			IResource moduleResource = mResListModules.GetChildResourceByAttributeValue(Rem.ATTR_MODULE_NAME, moduleName, out retval);
			if (retval && (moduleResource.HasChildResource((int)Rem.RES_LIST_INPUTS)))
			{
				IResource inputTraysResource = moduleResource.GetChildResource((int)Rem.RES_LIST_INPUTS);
				inputTray = inputTraysResource.GetChildResourceByAttributeValue((int)Rem.ATTR_OUTPUT_DEVICE_NAME, inputTrayName, out resfound);
			}
		}


		/// <summary>
		/// Registers with the persistence server and caches every resource handle this class uses,
		/// so it has to finish before any getter, setter or helper here runs. Path-resolved
		/// resources are asserted to exist, while the handles taken from the root with
		/// GetChildResource are not checked here.
		/// </summary>
		public void OnPri2Init()
		{
			Dus.Trace2("Register as PersistServerI client");
			mPersistServer = PersistConnector.Connect();
			mPersistServerSession = mPersistServer.RegisterClient("ConfigCs");

			mRoot = mPersistServerSession.GetRoot();
			mCtlrsvc = mRoot.GetChildResource((int) Rem.RES_CTLRSVC_SETTINGS);
			mResourceSystemSettings = mRoot.GetChildResource((int) Rem.RES_PRODUCT_DEFINES);

			bool exists;
			// The exists flag is reused by each path lookup, so each assert checks only the lookup
			// just before it.
			mResSystemConfig = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG", out exists);
			Dus.Assert(exists, "RES_SYSTEMCONFIG not found");

			mResourceRemCtrlSettings = mRoot.GetChildResource((int) Rem.RES_CONNECTOR_CTRL_NAMES);
			mResourceServicesSettings = mRoot.GetChildResource((int) Rem.RES_SERVICES_SETTINGS);

			mResListModules = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_LIST_MODULES", out exists);
			Dus.Assert(exists, "RES_LIST_MODULES not found");
			mResListSoftwareOptions = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SOFTWARE_OPTIONS/RES_LIST_SOFTWARE_OPTIONS", out exists);
			Dus.Assert(exists, "RES_LIST_SOFTWARE_OPTIONS not found");
			mResSoftwareOptions = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SOFTWARE_OPTIONS", out exists);
			Dus.Assert(exists, "RES_SOFTWARE_OPTIONS not found");

			mUserList = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_AA/RES_LIST_USER_ACCOUNTS", out exists);
			Dus.Assert(exists, "RES_LIST_USER_ACCOUNTS not found");

			// The specific client is created and initialized only after all the handles above have
			// been cached.
			mPersistSpecificClient = CreatePersistSpecificClient();
			mPersistSpecificClient.initialize();

		}

		/// <summary>
		/// Casts the integer ATTR_PRODUCT_FAMILY_TYPE from the product defines to
		/// RemProductFamilyEnum and switches it onto FamilyType, one case per known value. A value
		/// with no case goes to Dus.Fatal; ret starts at 0 and is returned as 0 only if Dus.Fatal
		/// returns control.
		/// </summary>
		public FamilyType GetFamilyType()
		{
			Dus.Assert(mResourceSystemSettings.HasAttribute(Rem.ATTR_PRODUCT_FAMILY_TYPE), "ATTR_FAMILY_TYPE not found");

			FamilyType ret = 0;
			RemProductFamilyEnum remFamilyValue = (RemProductFamilyEnum)mResourceSystemSettings.GetIntAttribute(Rem.ATTR_PRODUCT_FAMILY_TYPE);
			Dus.Trace2("GetFamilyType: " + remFamilyValue);
			switch (remFamilyValue)
			{
				case RemProductFamilyEnum.PRODUCT_FAMILY_COL112:
					ret = FamilyType.FAMILYTYPE_IMAGEPRESS;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_OKI_7111:
					ret = FamilyType.FAMILYTYPE_VARIOPRINT;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_KACISA:
					ret = FamilyType.FAMILYTYPE_VARIOPRINT_I_SERIES;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_KACISA_4800:
					ret = FamilyType.FAMILYTYPE_VARIOPRINT_I_SERIES_4800;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_APOLLO:
					ret = FamilyType.FAMILYTYPE_VARIOPRINT_6000;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_POSEIDON_7100:
					ret = FamilyType.FAMILYTYPE_IMAGEPRESS_V;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_COL1065:
					ret = FamilyType.FAMILYTYPE_IMAGEPRESS_VP;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_POSEIDON_7200:
					ret = FamilyType.FAMILYTYPE_IMAGEPRESS_VPS;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_INKJET_TAIKAN_M:
					ret = FamilyType.FAMILYTYPE_COLORADO;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_COL11:
					ret = FamilyType.FAMILYTYPE_IMAGEPRESS42x;
					break;
				case RemProductFamilyEnum.PRODUCT_FAMILY_POSEIDON_7200_LITE:
					ret = FamilyType.FAMILYTYPE_IMAGEPRESS_VPC;
					break;
				default:
					Dus.Fatal("Unknown family type: {0}", remFamilyValue.ToString());
					break;
			}
			return ret;
		}

		/// <summary>
		/// Asserts that the attribute exists on the system config, then returns its string as
		/// stored and traces it before and after the read.
		/// </summary>
		public string GetKeyopPhoneNumber()
		{
			Dus.Assert(mResSystemConfig.HasAttribute(Rem.ATTR_KOS_PHONE_NUMBER), "ATTR_KOS_PHONE_NUMBER not found");
			Dus.Trace2("GetKeyopPhoneNumber ");
			string phone = mResSystemConfig.GetStringAttribute(Rem.ATTR_KOS_PHONE_NUMBER);
			Dus.Trace2("GetKeyopPhoneNumber: " + phone);
			
			return phone;
		}

		/// <summary>
		/// Same pattern as GetKeyopPhoneNumber, applied to the local support number attribute.
		/// </summary>
		public string GetLocalSupportPhoneNumber()
		{
			Dus.Trace2("GetLocalSupportPhoneNumber ");
			Dus.Assert(mResSystemConfig.HasAttribute(Rem.ATTR_IXVERA_PHONE_NUMBER), "ATTR_IXVERA_PHONE_NUMBER not found");
			string phone = mResSystemConfig.GetStringAttribute(Rem.ATTR_IXVERA_PHONE_NUMBER);
			Dus.Trace2("GetLocalSupportPhoneNumber: " + phone);
			
			return phone;
		}

		/// <summary>
		/// Same pattern again, applied to the system admin number attribute.
		/// </summary>
		public string GetSystemAdminPhoneNumber()
		{
			Dus.Trace2("GetSystemAdminPhoneNumber ");
			Dus.Assert(mResSystemConfig.HasAttribute(Rem.ATTR_SAS_PHONE_NUMBER), "ATTR_SAS_PHONE_NUMBER not found");
			string phone = mResSystemConfig.GetStringAttribute(Rem.ATTR_SAS_PHONE_NUMBER);
			Dus.Trace2("GetSystemAdminPhoneNumber: " + phone);

			return phone;
		}
	}
}
