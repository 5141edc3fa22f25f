/*
 * Answers printer configuration queries from two sources: the ConfigServer singleton, which
 * supplies modules, trays, waste bins, the engine and the printer module description, and a
 * PersistClient fetched from it once at construction, which holds stored settings. Several queries
 * derive values from string attributes of the printer module, such as space-separated resolution
 * lists like "600x600 600x1200" and size limits filtered by printing mode and by the stored
 * long-sheet setting. Many setters write through the persist client and then call a ConfigServer
 * method that notifies clients. Others, such as SetLongSheetSupportEnabled, SetColorGripPresent
 * and SetVersion, only store the value. Two static dictionaries turn printing modes into the mode
 * strings used in the configuration, and resolution strings into PrintResolution values.
 */
using Ixvera.IFace.Systemconfig;

using Ixvera.IFace.AO;
using Ixvera.Proglibs.Dus;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System;


namespace Ixvera.Ctlrsvc.Config2
{			
	public class PrinterConfig : IPrinterConfig
	{
		/// <summary>
		/// Fallback name that both finisher-name getters return when the stored name is null or
		/// empty.
		/// </summary>
		private const string EXTERNAL_OUTPUT = "ExternalOutput"; // OPSPROGSL-11426

		/// <summary>
		/// Stores the client name and fetches the persist client a single time, so
		/// ConfigServer.Instance must already be set up before a PrinterConfig is built; every
		/// persist-backed method below uses this one instance.
		/// </summary>
		public PrinterConfig(IActiveObject activeObject, 
							string clientName) 
		{
			Dus.Trace2("");
			mClientName = clientName;
			persistClient = ConfigServer.Instance.GetPersistClient();
		}
		
		#region IPrinterConfig implementation
		List<IModule> IPrinterConfig.GetAllModules() 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAllModules();
		}
		
		List<IOutputTray> IPrinterConfig.GetAllOutputTrays() 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAllOutputTrays();
		}
		
		List<IInputTray> IPrinterConfig.GetAvailableInputTrays() 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAvailableInputTrays();
		}
		
		List<IInputTray> IPrinterConfig.GetAllInputTrays() 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAllInputTrays();
		}
		
		List<IModule> IPrinterConfig.GetAvailableModules() 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAvailableModules();
		}
		
		IOutputTray IPrinterConfig.GetAvailableOutputTrayByName(TrayNamesOptional name) 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAvailableOutputTrayByName(name);
		}
		
		List<IOutputTray> IPrinterConfig.GetAvailableOutputTrays() 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAvailableOutputTrays();
		}
		
		List<IWasteBin> IPrinterConfig.GetAvailableWasteBins() 
		{																			
			Dus.Trace3("");
			return ConfigServer.Instance.GetAvailableWasteBins();
		}
		
		int IPrinterConfig.GetBitmapAlignment()
		{
			Dus.Trace3("");
			return persistClient.GetBitmapAlignment();
		}
		
		BitmapFormat IPrinterConfig.GetBitmapFormat()
		{
			Dus.Trace3("");
			return persistClient.GetBitmapFormat();
		}
		
		bool IPrinterConfig.GetCcdStatus()
		{
			Dus.Trace3("");
			return persistClient.GetCcdStatus();
		}

		// Colorgrip present is also called: Standalone ICC translator
		bool IPrinterConfig.GetColorGripPresent() 
		{
			Dus.Trace3("");
			return persistClient.GetColorGripPresent();
		}

		//OPSPROGSL-11669
		void IPrinterConfig.SetMicrPresent(bool present )
		{			
			Dus.Trace3("");
			persistClient.setMicrPresent( present );
		}

		//OPSPROGSL-11669
		bool IPrinterConfig.GetMicrPresent()
		{			
			Dus.Trace3("");
			return persistClient.getMicrPresent();
		}
		
		IOutputTray IPrinterConfig.GetErrorBin() 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetErrorBin();
		}

		IOutputTray IPrinterConfig.GetErrorBinForJob( string jobDestination ) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetErrorBinForJob(jobDestination);
		}
		
		int IPrinterConfig.GetZflsoMinZSize() 
		{
			Dus.Trace3("");
			return persistClient.GetZflsoMinZSize();
		}
		
		bool IPrinterConfig.GetExpandedMediaCapabilityModeEnabled()
		{
			Dus.Trace3("");
			return persistClient.IsExpandedMediaCapabilityEnabled();
		}
		
		EngineGeneration IPrinterConfig.GetEngineGenerationType() 
		{
			Dus.Trace3("");			
			return persistClient.GetEngineGenerationType();
		}

		string IPrinterConfig.GetExternalFinisherName() 
		{
			Dus.Trace3("");
			// A null or empty stored name is replaced by EXTERNAL_OUTPUT only in the returned
			// value, so callers always get a non-empty name while the stored setting stays empty.
			String name = persistClient.GetExternalFinisherName();
			// OPSPROGSL-11426
			if( string.IsNullOrEmpty( name ))
			{
				Dus.Trace2("externalFinisherName modified to ExternalOutput");
				name = EXTERNAL_OUTPUT;
			}
			return name;
		}
		
		string IPrinterConfig.GetExternalSheetFinisherName() 
		{
			Dus.Trace3("");
			// Same fallback as the external finisher name: null or empty becomes EXTERNAL_OUTPUT
			// in the result only, and nothing is written back.
			String name = persistClient.GetExternalSheetFinisherName(); 
			// OPSPROGSL-11426
			if( string.IsNullOrEmpty( name ))
			{
				Dus.Trace2("externalSheetFinisherName modified to ExternalOutput");
				name = EXTERNAL_OUTPUT;
			}
			return name;
		}
		
		RecoveryStrategy IPrinterConfig.GetExternalFinisherRecoveryStrategy() 
		{
			Dus.Trace3("");
			return persistClient.GetExternalFinisherRecoveryStrategy();
		}
		
		RecoveryStrategy IPrinterConfig.GetExternalSheetFinisherRecoveryStrategy() 
		{
			Dus.Trace3("");
			return persistClient.GetExternalSheetFinisherRecoveryStrategy();
		}
		
		ExternalFinisherType IPrinterConfig.GetExternalFinisherType()
		{
			Dus.Trace3("");
			return persistClient.GetExternalFinisherType();	
		}
		
		ExternalSheetFinisherType IPrinterConfig.GetExternalSheetFinisherType()
		{
			Dus.Trace3("");
			return persistClient.GetExternalSheetFinisherType();	
		}
		
		bool IPrinterConfig.GetFillStackToMinLevel()
		{
			Dus.Trace3("");
			return persistClient.GetFillStackToMinLevel();
		}
		
		ImageCompression IPrinterConfig.GetImageCompression()
		{
			Dus.Trace3("");
			return persistClient.GetImageCompression();
		}
		
		IInputTray IPrinterConfig.GetInputTrayByMri(string mri) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetInputTrayByMri(mri);
		}
		
		/// <summary>
		/// Feed resolution is the number after the 'x' in each engine resolution token. For example
		/// "300x300 600x1200" gives 300 and 1200, so 1200 is returned. An empty list returns 0.
		/// </summary>
		int IPrinterConfig.GetMaxFeedResolution() 
		{
			Dus.Trace3("");
			string[] resolutions = ConfigServer.Instance.GetEngine().resolution.Split( new char[]{ ' ' }, StringSplitOptions.RemoveEmptyEntries );			
			
			int maxYResolution = 0;
			foreach( string resolution in resolutions ) 
			{
				int index = resolution.IndexOf( "x" );
				// If a token has no 'x', IndexOf gives -1 and Substring(0) parses the whole token.
				// A token with non-numeric text after the 'x' makes Int32.Parse throw.
				int yResolution = Int32.Parse( resolution.Substring( index + 1 ) );
				
				if( yResolution > maxYResolution ) 
				{
					maxYResolution = yResolution;
				}
			}

			return maxYResolution;
		}
		
		IFace.Systemconfig.TonerCoverage IPrinterConfig.GetMaxTonerCoverage()
		{
			Dus.Trace3("");
			// Combines three separately stored limits into one TonerCoverage value. The persist
			// client is read each time, so the result reflects the current stored settings.
			return new TonerCoverage() {
				Normal=persistClient.GetNormalMaxTonerCoverage(), 
				Graphics=persistClient.GetGraficsMaxTonerCoverage(), 
				Text=persistClient.GetTextMaxTonerCoverage()};
		}
		
		/// <summary>
		/// Cross-feed resolution is the number before the 'x' in each token. For example "300x300
		/// 600x1200" gives 300 and 600, so 600 is returned. Every token needs an 'x' here, because
		/// Substring(0, index) takes the text up to it.
		/// </summary>
		int IPrinterConfig.GetMaxXFeedResolution() 
		{
			Dus.Trace3("");
			string[] resolutions = ConfigServer.Instance.GetEngine().resolution.Split( new char[]{ ' ' }, StringSplitOptions.RemoveEmptyEntries );			
			
			int maxXResolution = 0;
			foreach( string resolution in resolutions ) 
			{
				int index = resolution.IndexOf( "x" );
				int xResolution = Int32.Parse( resolution.Substring( 0, index ) );
				
				if( xResolution > maxXResolution ) 
				{
					maxXResolution = xResolution;
				}
			}

			return maxXResolution;
		}

		IModule IPrinterConfig.GetModuleByMri(string mri) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetModuleByMri(mri);
		}
		
		IModule IPrinterConfig.GetModuleByName(string name) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetModuleByName(name);
		}
		
		int IPrinterConfig.GetNumberOfToners() 
		{
			Dus.Trace3("");
			// The toner count is taken from the number of engine markers stored by the persist
			// client.
			return persistClient.GetEngineMarkersCount();	
		}
		
		IOutputTray IPrinterConfig.GetOutputTrayByName(TrayNamesOptional name) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetOutputTrayByName(name);
		}
		
		Printer IPrinterConfig.GetPrinter() 
		{
			// Only checked for B&W or Color.
			Dus.Trace3("");
			// Only the exact, case-sensitive string "true" yields Color. Null or any other value,
			// "True" included, yields BlackWhite, unlike hardPowerSwitch and duplexTabs, which
			// ignore case.
			if (ConfigServer.Instance.GetPrinterModule().color == "true")
			{
				return Printer.Color;				
			}
			return Printer.BlackWhite;							
		}
		
		PrintSharpness IPrinterConfig.GetPrintSharpness() 
		{
			Dus.Trace3("");
			return persistClient.GetPrintSharpness();
		}
		
		string IPrinterConfig.GetPunchKit(string puncher) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetPunchKitRegionType(puncher);
		}
		
		Sizes IPrinterConfig.GetSizesForMediaRegistration() 
		{
			Dus.Trace3("");
			Sizes sizes = new Sizes();
			
			// Each registration bound that is missing from the module is reported as -1 rather
			// than 0, so callers can tell an absent limit from a zero one.
			RegistrationSize_Type regSize = ConfigServer.Instance.GetPrinterModule().RegistrationSize;
			sizes.MinX = regSize.minX != null ? int.Parse( regSize.minX ) : -1;
			sizes.MaxX = regSize.maxX != null ? int.Parse( regSize.maxX ) : -1;
			sizes.MinZ = regSize.minZ != null ? int.Parse( regSize.minZ ) : -1;
			sizes.MaxZ = regSize.maxZ != null ? int.Parse( regSize.maxZ ) : -1;

			return sizes;
		}
		
		SmoothingTargetText IPrinterConfig.GetSmoothingTargetText() 
		{
			Dus.Trace3("");
			return persistClient.GetSmoothingTargetText();
		}
		
		int IPrinterConfig.GetSpiralCleanerWarningThreshold()
		{
			Dus.Trace3("");
			return persistClient.GetSpiralCleanerWarningThreshold();
		}
		
		/// <summary>
		/// Keeps imageable sizes whose mode matches the requested printing mode, or all of them for
		/// PrintingMode.ALL, and whose longSheets flag equals the stored long-sheet setting. A
		/// missing flag counts as false, and "true" is matched ignoring case. For example, SIMPLEX
		/// with long sheets off keeps "dp" entries with no flag or a non-"true" flag.
		/// </summary>
		List<SizesPerResolution> IPrinterConfig.GetSupportedBitmapSize(PrintingMode printingMode)
		{
			Dus.Trace3("");
			Module_Type printerModule = ConfigServer.Instance.GetPrinterModule();
			bool longSheetsEnabled = persistClient.GetLongSheetSupportEnabled();
			var filteredImageableSizes = printerModule.ImageableSizes.Select( imsize => new
			{
				imsize,
				imsizelongsheets = imsize.longSheets != null ? imsize.longSheets.Equals("true", StringComparison.OrdinalIgnoreCase) : false
			})
			.Where( e => (( printingMode == PrintingMode.ALL || e.imsize.mode == mPrintingMode2String[printingMode] ) 
				&& longSheetsEnabled == e.imsizelongsheets))
			.Select( e => e.imsize );
			
			List<SizesPerResolution> sizesPerResolutions = new List<SizesPerResolution>();
			// The filter is a lazy LINQ query, so it runs here, after the long-sheet setting has
			// already been read.
			foreach( ImageableSize_Type supportedSize in filteredImageableSizes ) 
			{
				SizesPerResolution sizesPerResolution = new SizesPerResolution();
							
				// The resolution string must be a key of mString2configPrintResolution, otherwise
				// the lookup throws KeyNotFoundException. minX and maxX must be present and
				// numeric, while a missing minZ or maxZ becomes -1.
				sizesPerResolution.Resolution = mString2configPrintResolution[ supportedSize.resolution ];
				sizesPerResolution.Sizes.MinX = int.Parse( supportedSize.minX );
				sizesPerResolution.Sizes.MaxX = int.Parse( supportedSize.maxX );
				sizesPerResolution.Sizes.MinZ = supportedSize.minZ != null ? int.Parse( supportedSize.minZ ): -1;
				sizesPerResolution.Sizes.MaxZ = supportedSize.maxZ != null ? int.Parse( supportedSize.maxZ ): -1;
				sizesPerResolutions.Add( sizesPerResolution );
			}
		
			return sizesPerResolutions;		
		}
		
		/// <summary>
		/// Converts each token of the engine resolution list through mString2configPrintResolution,
		/// keeping the tokens' order. A token missing from the map raises KeyNotFoundException,
		/// which is handed to Dus.FatalException instead of leaving the loop directly.
		/// </summary>
		List<PrintResolution> IPrinterConfig.GetSupportedPrintResolutions() 
		{
			List<PrintResolution> resolutions = new List<PrintResolution>();
			string[] resolutionStrings = ConfigServer.Instance.GetEngine().resolution.Split( new char[]{ ' ' }, StringSplitOptions.RemoveEmptyEntries );
		
			foreach(string resolutionString in resolutionStrings)
			{
				try
				{
					resolutions.Add( mString2configPrintResolution[ resolutionString ] );
				}
				catch( Exception e )
				{
					Dus.FatalException(e);
				}
			}
			
			return resolutions;		
		}
		
		/// <summary>
		/// Uses the same mode and long-sheet filter as GetSupportedBitmapSize, but over PrintSizes,
		/// and reduces the matches to a single Sizes. With no matches, all four bounds stay 0.
		/// </summary>
		Sizes IPrinterConfig.GetSupportedPrintSize(PrintingMode printingMode) 
		{
			Dus.Trace3("");
			Module_Type printerModule = ConfigServer.Instance.GetPrinterModule();	
			bool longSheetsEnabled = persistClient.GetLongSheetSupportEnabled();		
			var filteredPrintSizes = printerModule.PrintSizes.Select( printSize => new
			{
				printSize,
				psizelongsheets = printSize.longSheets != null ? printSize.longSheets.Equals("true", StringComparison.OrdinalIgnoreCase) : false
			})
			.Where( e => (( printingMode == PrintingMode.ALL || e.printSize.mode == mPrintingMode2String[printingMode] )) 
				&& longSheetsEnabled == e.psizelongsheets )
			.Select( e => e.printSize );
			
			Sizes sizes = new Sizes();
			sizes.MinX = 0;
			sizes.MaxX = 0;
			sizes.MinZ = 0;
			sizes.MaxZ = 0;
			
			// Count() and the First() calls below each run the lazy query again over PrintSizes.
			if( filteredPrintSizes.Count() > 0 ) 
			{
				if( printingMode == PrintingMode.ALL ) 
				{
					// Merges all matching entries: maxima take the largest value, and minima treat
					// 0 as "not yet set", so the first entry always sets them. For example, minX
					// 100 and 200 with maxX 400 and 500 give MinX 100 and MaxX 500. A missing minZ
					// parses as -1 and then stays the minimum. If every maxZ is missing, -1 never
					// beats 0, so MaxZ stays 0.
					foreach( PrintSize_Type printsize in filteredPrintSizes ) 
					{
						int minX = int.Parse( printsize.minX );
						int maxX = int.Parse( printsize.maxX );
						int minZ = printsize.minZ != null ? int.Parse( printsize.minZ ) : -1;
						int maxZ = printsize.maxZ != null ? int.Parse( printsize.maxZ ) : -1;
						
						if( minX < sizes.MinX || sizes.MinX == 0 ) 
						{
							sizes.MinX = minX;
						}
						if( maxX > sizes.MaxX ) 
						{
							sizes.MaxX = maxX;
						}
						if( minZ < sizes.MinZ || sizes.MinZ == 0 ) 
						{
							sizes.MinZ = minZ;
						}
						if( maxZ > sizes.MaxZ ) 
						{
							sizes.MaxZ = maxZ;
						}					
					}
				}
				else 
				{
					// For a specific mode, the configuration is expected to hold exactly one
					// matching entry. The values are taken from the first match whatever the
					// assert reports.
					Dus.Assert( filteredPrintSizes.Count() == 1, 
						"unexpected number of matches(" + filteredPrintSizes.Count() 
						+ ") for supported print size found[printing mode = " + printingMode + "and longsheets = " 
						+ longSheetsEnabled + "]" );
					
					sizes.MinX = int.Parse( filteredPrintSizes.First().minX );
					sizes.MaxX = int.Parse( filteredPrintSizes.First().maxX );
					sizes.MinZ = filteredPrintSizes.First().minZ != null ? int.Parse( filteredPrintSizes.First().minZ ) : -1;
					sizes.MaxZ = filteredPrintSizes.First().maxZ != null ? int.Parse( filteredPrintSizes.First().maxZ ) : -1;
				}
			}
			
			return sizes;
		}
		
		ThinLineControl IPrinterConfig.GetThinLineControl() 
		{
			Dus.Trace3("");
			return persistClient.GetThinLineControl();
		}
		
		/// <summary>
		/// Fills the four out parameters with the stored software version written by SetVersion.
		/// </summary>
		void IPrinterConfig.GetVersion(out int versionNumber, out int releaseNumber, out int levelNumber, out int patchNumber) 
		{
			Dus.Trace3("");
			persistClient.GetEswSoftwareVersion(out versionNumber, out releaseNumber, out levelNumber, out patchNumber);
		}
		
		IWasteBin IPrinterConfig.GetWasteBinByMri(string mri) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetWasteBinByMri(mri);
		}
		
		IWasteBin IPrinterConfig.GetWasteBinByName(string name) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.GetWasteBinByName(name);
		}	
		
		bool IPrinterConfig.HasAvailableOutputTrayByName(TrayNamesOptional name) 
		{
			Dus.Trace3("");
			return ConfigServer.Instance.HasAvailableOutputTrayByName(name);
		}	
		
		bool IPrinterConfig.HasHardPowerSwitch() 
		{
			Dus.Trace3("");
			// True only when the attribute is present and equals "true" ignoring case. A missing
			// attribute or any other text gives false.
			string hardPowerSwitch = ConfigServer.Instance.GetPrinterModule().hardPowerSwitch;
			if (hardPowerSwitch != null && hardPowerSwitch.Equals("true",StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
			return false;
		}
		
		bool IPrinterConfig.IsDuplexTabPrintingSupported() 
		{
			Dus.Trace3("");			
			// Same rule as the power switch: a missing attribute or anything other than a
			// case-insensitive "true" means duplex tab printing is unsupported.
			string duplexTabs = ConfigServer.Instance.GetPrinterModule().duplexTabs;
			if (duplexTabs != null && duplexTabs.Equals("true",StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
			return false;
		}
		
		bool IPrinterConfig.IsOfflineStaplerPresent() 
		{
			Dus.Trace3("");			
			// always FALSE because we are on a lime system ...
			return false;
		}

		void IPrinterConfig.SetCcdStatus(bool enabled )
		{
			Dus.Trace3("");			
			// The value is stored before clients are notified, so the notification follows the
			// stored state.
			persistClient.SetCcdStatus(enabled);
			ConfigServer.Instance.SendCcdChangedToClients();
		}
		
		// Colorgrip present is also called: Standalone ICC translator
		void IPrinterConfig.SetColorGripPresent(bool enabled) 
		{
			Dus.Trace3("");
			persistClient.SetColorGripPresent(enabled);
		}
		
		void IPrinterConfig.SetEngineGenerationType(EngineGeneration type) 
		{
			Dus.Trace3("");
			persistClient.SetEngineGenerationType(type);
		}
		
		void IPrinterConfig.SetExpandedMediaCapabilityModeEnabled(bool enabled)
		{
			Dus.Trace3("");
			// The change is announced as an engine configuration change rather than a dedicated
			// event.
			persistClient.SetExpandedMediaCapabilityModeEnabled(enabled);			
			ConfigServer.Instance.SendEngineConfigurationChangedToClients();
		}
		
		void IPrinterConfig.SetExternalFinisherName(string name) 
		{
			Dus.Trace3("");
			// An empty name may be stored here. GetExternalFinisherName then reports
			// EXTERNAL_OUTPUT instead.
			persistClient.SetExternalFinisherName(name);
			ConfigServer.Instance.SendExternalFinisherNameChangedToClients();
		}
		
		void IPrinterConfig.SetExternalSheetFinisherName(string name) 
		{
			Dus.Trace3("");
			// As with the finisher name, an empty stored value is later read back as
			// EXTERNAL_OUTPUT.
			persistClient.SetExternalSheetFinisherName(name);
			ConfigServer.Instance.SendExternalSheetFinisherNameChangedToClients();
		}
		
		void IPrinterConfig.SetExternalFinisherRecoveryStrategy(RecoveryStrategy preferredValue) 
		{
			Dus.Trace3("");
			persistClient.SetExternalFinisherRecoveryStrategy(preferredValue);
			ConfigServer.Instance.SendExternalFinisherRecoveryStrategyChangedToClients();
		}
		
		void IPrinterConfig.SetExternalSheetFinisherRecoveryStrategy(RecoveryStrategy preferredValue) 
		{
			Dus.Trace3("");
			persistClient.SetExternalSheetFinisherRecoveryStrategy(preferredValue);
			ConfigServer.Instance.SendExternalSheetFinisherRecoveryStrategyChangedToClients();
		}
		
		void IPrinterConfig.SetExternalFinisherType(ExternalFinisherType name)
		{
			Dus.Trace3("name: " + name);
			persistClient.SetExternalFinisherType(name);
			ConfigServer.Instance.SendExternalFinisherTypeChangedToClients();
		}
		
		void IPrinterConfig.SetExternalSheetFinisherType(ExternalSheetFinisherType name)
		{
			Dus.Trace3("name: " + name);
			persistClient.SetExternalSheetFinisherType(name);
			ConfigServer.Instance.SendExternalSheetFinisherTypeChangedToClients();
		}
		
		void IPrinterConfig.SetFillStackToMinLevel(bool enabled)
		{
			Dus.Trace3("");
			persistClient.SetFillStackToMinLevel(enabled);
			ConfigServer.Instance.SendFillStackToMinLevelChangedToClients();
		}
		
		void IPrinterConfig.SetLongSheetSupportEnabled(bool enabled)
		{
			Dus.Trace3("");
			// No clients are notified here. GetSupportedBitmapSize and GetSupportedPrintSize read
			// this setting on every call, so it changes which size entries they select from then
			// on.
			persistClient.SetLongSheetSupportEnabled(enabled);
		}
		
		void IPrinterConfig.SetPunchKit(string puncher, string type) 
		{
			Dus.Trace3("");
			// The punch kit region is kept by ConfigServer, not by the persist client, and is read
			// back through GetPunchKitRegionType.
			ConfigServer.Instance.SetPunchKitRegionType(puncher,type);
			ConfigServer.Instance.SendPunchKitChangedToClients();
		}
		
		void IPrinterConfig.SetSpiralCleanerWarningThreshold( int warningThreshold )
		{
			Dus.Trace3("");
			persistClient.SetSpiralCleanerWarningThreshold(warningThreshold);
			// Unlike the other notifications, this one carries the new threshold value to clients.
			ConfigServer.Instance.SendSpiralCleanerWarningThresholdChangedToClients(warningThreshold);
		}
		
		void IPrinterConfig.SetVersion(int versionNumber, int releaseNumber, int levelNumber, int patchNumber) 
		{
			Dus.Trace3("");
			// Stores the version that GetVersion later returns through its out parameters.
			persistClient.SetEswVersion(versionNumber, releaseNumber, levelNumber, patchNumber);
		}

		#endregion

		/// <summary>
		/// Logs each configured print mode at trace level 3 and then converts it. The resolution
		/// must be a key of mString2configPrintResolution, and bitsPerChannel must parse as an int,
		/// otherwise the call throws. The other fields are copied as given, in configuration order.
		/// </summary>
		public List<PrintMode> GetSupportedPrintModes()
		{
			Dus.Trace3("");
			var printModes = ConfigServer.Instance.GetPrinterModule ().PrintModes;
			var modes = new List<PrintMode>();

			Dus.Trace3 ("Print modes:");
			foreach (var mode in printModes) {
				Dus.Trace3 ("   resolution: " + mode.resolution);
				Dus.Trace3 ("   resolutionX: " + mode.resolutionX);
				Dus.Trace3 ("   resolutionY: " + mode.resolutionY);
				Dus.Trace3 ("   bits per channel: " + mode.bitsPerChannel);
				Dus.Trace3 ("   cslId: " + mode.cslId);
				Dus.Trace3 ("   ecId: " + mode.ecId);
				Dus.Trace3 ("   presentationName: " + mode.presentationName);

				var printMode = new PrintMode
				{
					Resolution = mString2configPrintResolution[mode.resolution],
					ResolutionX = mode.resolutionX,
					ResolutionY = mode.resolutionY,
					BitsPerChannel = int.Parse(mode.bitsPerChannel),
					CslId = mode.cslId,
					EcId = mode.ecId,
					PresentationName = mode.presentationName,
				};

				modes.Add (printMode);			
			}

			return modes;
		}

		/// <summary>
		/// A missing tolerance attribute is reported as 0. Otherwise the attribute is parsed as an
		/// int, which throws on non-numeric text.
		/// </summary>
		public int GetTolerance()
		{
			Dus.Trace3("");
			Module_Type printerModule = ConfigServer.Instance.GetPrinterModule();
			if (printerModule.tolerance == null) 
			{
				return 0;
			}
			return int.Parse(printerModule.tolerance);			
		}

		#region private membervariables

		private readonly string mClientName = null;
		/// <summary>
		/// Set once in the constructor from ConfigServer and used for every stored-setting read and
		/// write in this class.
		/// </summary>
		private PersistClient persistClient;
		
		#endregion

		#region private static variables

		//Create dictionary for printing mode string to enum type conversion
		private static readonly IDictionary<PrintingMode, string> mPrintingMode2String = 
			new Dictionary<PrintingMode, string>()
		{
				{ PrintingMode.ALL, "all" },
				{ PrintingMode.SIMPLEX, "dp" },
				{ PrintingMode.DUPLEX, "tp" }
		};
		
		//Create dictionary for string to PrintResolution conversion
		private static readonly IDictionary<string, PrintResolution> mString2configPrintResolution = 
			new Dictionary<string, PrintResolution>()
			{
				{ "300x300", PrintResolution.R300x300DPI},
				{ "302x300", PrintResolution.R302x300DPI},
				{ "445x300", PrintResolution.R445x300DPI},
				{ "450x300", PrintResolution.R450x300DPI},
				{ "445x600", PrintResolution.R445x600DPI},
				{ "450x600", PrintResolution.R450x600DPI},				
				{ "564x600", PrintResolution.R564x600DPI},
				{ "600x600", PrintResolution.R600x600DPI},
				{ "604x600", PrintResolution.R604x600DPI},
				{ "1200x1200", PrintResolution.R1200x1200DPI},
				{ "600x1200", PrintResolution.R600x1200DPI},	
				{ "600x2400", PrintResolution.R600x2400DPI}	
			};
		#endregion
	}
}
