// Stand-in for the interfaces of the maker's interface package Ixvera.IFace.Systemconfig (the config
// service's client interface), written from the classes of this project that implement them, and the
// in-process connector through which the service is published and its clients reach it.
using System.Collections.Generic;
using Ixvera.Ctlrsvc.Dril;

namespace Ixvera.IFace.Systemconfig
{
	public interface ISystemConfig
	{
		IServerSession RegisterClient(string clientName);
		ISettings GetSettingsServer(string name);
	}

	public interface IEngineConfigSpec
	{
		void SetResource(string mri, bool present);
		void SetDuotray(string mri, bool duotray);
		void SetScannerType(Scanner scannerType);
		CommitResult Commit();
	}

	public interface ISettings
	{
		PossibleValues GetPossibleValues(string key);
		List<SettingItem> GetSetting(List<string> keys);
		void SetSetting(List<SettingItem> items);
	}

	/// <summary>A client's session with the config service (ISystemConfig.RegisterClient).</summary>
	public interface IServerSession
	{
		IControllerConfig GetControllerConfiguration();
		ILicenseConfig GetLicenseConfiguration();
		MriInfo GetMriInfo(string mri);
		IPocConfig GetPocConfiguration();
		IPrinterConfig GetPrinterConfiguration();
		IScannerConfig GetScannerConfiguration();
		bool IsSystemVirtual();
		void SubscribeToControllerChanges(IControllerConfigClient client);
		void SubscribeToEngineChanges(IEngineConfigClient client);
		void UnregisterClient();
		IEngineConfigSpec UpdateEngineConfiguration();
	}

	/// <summary>The printer's modules, trays and print settings.</summary>
	public interface IPrinterConfig
	{
		List<IModule> GetAllModules();
		List<IOutputTray> GetAllOutputTrays();
		List<IInputTray> GetAvailableInputTrays();
		List<IInputTray> GetAllInputTrays();
		List<IModule> GetAvailableModules();
		IOutputTray GetAvailableOutputTrayByName(TrayNamesOptional name);
		List<IOutputTray> GetAvailableOutputTrays();
		List<IWasteBin> GetAvailableWasteBins();
		int GetBitmapAlignment();
		BitmapFormat GetBitmapFormat();
		bool GetCcdStatus();
		bool GetColorGripPresent();
		void SetMicrPresent(bool present);
		bool GetMicrPresent();
		IOutputTray GetErrorBin();
		IOutputTray GetErrorBinForJob(string jobDestination);
		int GetZflsoMinZSize();
		bool GetExpandedMediaCapabilityModeEnabled();
		EngineGeneration GetEngineGenerationType();
		string GetExternalFinisherName();
		string GetExternalSheetFinisherName();
		RecoveryStrategy GetExternalFinisherRecoveryStrategy();
		RecoveryStrategy GetExternalSheetFinisherRecoveryStrategy();
		ExternalFinisherType GetExternalFinisherType();
		ExternalSheetFinisherType GetExternalSheetFinisherType();
		bool GetFillStackToMinLevel();
		ImageCompression GetImageCompression();
		IInputTray GetInputTrayByMri(string mri);
		int GetMaxFeedResolution();
		TonerCoverage GetMaxTonerCoverage();
		int GetMaxXFeedResolution();
		IModule GetModuleByMri(string mri);
		IModule GetModuleByName(string name);
		int GetNumberOfToners();
		IOutputTray GetOutputTrayByName(TrayNamesOptional name);
		Printer GetPrinter();
		PrintSharpness GetPrintSharpness();
		string GetPunchKit(string puncher);
		Sizes GetSizesForMediaRegistration();
		SmoothingTargetText GetSmoothingTargetText();
		int GetSpiralCleanerWarningThreshold();
		List<SizesPerResolution> GetSupportedBitmapSize(PrintingMode printingMode);
		List<PrintResolution> GetSupportedPrintResolutions();
		Sizes GetSupportedPrintSize(PrintingMode printingMode);
		ThinLineControl GetThinLineControl();
		void GetVersion(out int versionNumber, out int releaseNumber, out int levelNumber, out int patchNumber);
		IWasteBin GetWasteBinByMri(string mri);
		IWasteBin GetWasteBinByName(string name);
		bool HasAvailableOutputTrayByName(TrayNamesOptional name);
		bool HasHardPowerSwitch();
		bool IsDuplexTabPrintingSupported();
		bool IsOfflineStaplerPresent();
		void SetCcdStatus(bool enabled);
		void SetColorGripPresent(bool enabled);
		void SetEngineGenerationType(EngineGeneration type);
		void SetExpandedMediaCapabilityModeEnabled(bool enabled);
		void SetExternalFinisherName(string name);
		void SetExternalSheetFinisherName(string name);
		void SetExternalFinisherRecoveryStrategy(RecoveryStrategy preferredValue);
		void SetExternalSheetFinisherRecoveryStrategy(RecoveryStrategy preferredValue);
		void SetExternalFinisherType(ExternalFinisherType name);
		void SetExternalSheetFinisherType(ExternalSheetFinisherType name);
		void SetFillStackToMinLevel(bool enabled);
		void SetLongSheetSupportEnabled(bool enabled);
		void SetPunchKit(string puncher, string type);
		void SetSpiralCleanerWarningThreshold(int warningThreshold);
		void SetVersion(int versionNumber, int releaseNumber, int levelNumber, int patchNumber);
		List<PrintMode> GetSupportedPrintModes();
		int GetTolerance();
	}

	/// <summary>The controller's settings.</summary>
	public interface IControllerConfig
	{
		AutoconfigEnvironment GetAutoconfigEnvironment();
		bool GetAutoconfigurationNeeded();
		Brand GetBrand();
		string GetConfigType();
		ConsoleType GetConsoleType();
		Continent GetContinent();
		string GetControllerSerialNumber();
		bool GetIsDeviceSimulator();
		void GetControllerVersion(out int versionNumber, out int releaseNumber, out int levelNumber, out int patchNumber);
		bool GetCountDuplexAsSimplex();
		bool GetCountLargeAsMedium();
		DdiInfo GetDdiInfo();
		bool GetEnabledModification(out BstModification enabledBstModification);
		FamilyType GetFamilyType();
		string GetKeyopPhoneNumber();
		string GetLocalSupportPhoneNumber();
		MeasurementUnit GetMeasurementUnit();
		PowersavingDevice GetPowersavingDevice();
		string GetPrinterLocation();
		ProductName GetProductName();
		string GetProductPresentationName();
		string GetProductPresentationNameExternalInterface();
		SecurityLevel GetSecurityLevel();
		string GetSerialNumber();
		int GetSerialnumberInDigits();
		string GetSnmpReadCommunity();
		string GetSystemAdminPhoneNumber();
		Language GetSystemLanguage();
		string GetVendorPresentationName();
		void GetVersion(out int versionNumber, out int releaseNumber, out int levelNumber, out int patchNumber);
		bool HasAutoOnCapability();
		bool HasDeepSleepCapability();
		bool IsEditAdvancedMediaAdjustmentsAllowed();
		bool IsFirstBootAfterUpgrade();
		bool IsInRAndDMode();
		bool IsUpgradingAllowed();
		void SetAutoconfigurationEnvironment(AutoconfigEnvironment environment);
		void SetAutoconfigurationNeeded(bool configurationNeeded);
		void SetBrand(Brand brand);
		void SetConfigType(string configType);
		void SetConsoleType(ConsoleType consoleType);
		void SetContinent(Continent continent);
		void SetControllerSerialNumber(string serialNumber);
		void SetIsDeviceSimulator(bool isDeviceSimulator);
		void SetCountDuplexAsSimplex(bool duplexAsSimplex);
		void SetCountLargeAsMedium(bool largeAsMedium);
		void SetDdiInfo(DdiInfo ddiInfo);
		void SetEditAdvancedMediaAdjustmentsAllowed(bool getEditAdvancedMediaAdjustmentsAllowed);
		void SetEnabledModification(BstModification enabledModification);
		void SetFirstBoot(bool on);
		void SetKeyopPhoneNumber(string phoneNumber);
		void SetLocalSupportPhoneNumber(string phoneNumber);
		void SetMAndLMode(bool inMode);
		void NetworkInitializationDone();
		void SetMeasurementUnit(MeasurementUnit measurementUnit);
		void SetPowersavingDevice(PowersavingDevice powersavingDevice);
		void SetPrinterLocation(string location);
		void SetProductName(ProductName productName);
		void SetSerialNumber(string serialNumber);
		void SetSystemAdminPhoneNumber(string phoneNumber);
		void SetSystemLanguage(Language language);
		void SetUpgradingAllowed(bool allowed);
		bool IsVolumepacActive();
		bool VerifyVolumepac();
		void SetVolumepacActive();
		string GetContactPersonForService();
		void SetContactPersonForService(string contactName);
		string GetContactWebsiteForService();
		void SetContactWebsiteForService(string contactWebsite);
		int GetRunningDays();
		void GetSelfDestructInfo(out bool enabled, out int maxdays);
		void RegisterRunningDaysObserver(IRunningDaysNotifications observer);
	}

	/// <summary>The scanner.</summary>
	public interface IScannerConfig
	{
		Scanner GetScanner();
		bool IsScannerPresent();
		bool IsAdfPresent();
		Sizes GetSupportedScanSizeGlassplaten();
		Sizes GetSupportedScanSizeAdf();
	}

	/// <summary>The licences.</summary>
	public interface ILicenseConfig
	{
		int GetLicensedSpeedDuplexPpm();
		int GetLicensedSpeedSimplexPpm();
		List<LicenseInfo> GetLicenseOverview();
		bool IsAccountingLicensed();
		bool IsAdvancedColorLicensed();
		bool IsAppeTrappingLicensed();
		bool IsBaseLicensed();
		bool IsBlackSheetsLicensed();
		bool IsCanonServiceInteroperabilityLicensed();
		bool IsColorScanningLicensed();
		bool IsConfigurablePocLicensed();
		bool IsDocboxLicensed();
		bool IsDpAppePdfLicensed();
		bool IsDpPclLicensed();
		bool IsDpPpmlLicensed();
		bool IsDpPsLicensed();
		bool IsDpXpsLicensed();
		bool IsTpIpdsLicensed();
		bool IsTpPclLicensed();
		bool IsDplinkLicensed();
		bool IsEcoModeLicensed();
		bool IsEshreddingLicensed();
		bool IsExtendedKomLicensed();
		bool IsIntegrityCheckLicensed();
		bool IsTunableProcessLicensed();
		bool IsJapanesePsFontsLicensed();
		bool IsKodakTicketLicensed();
		bool IsKoreanPsFontsLicensed();
		bool IsMicrLicensed();
		bool IsMultipleQueuesLicensed();
		bool IsPageProgrammingLicensed();
		bool IsRegionCnLicensed();
		bool IsRegionKrLicensed();
		bool IsRemoteManagerLicensed();
		bool IsRemoteMeterReadingLicensed();
		bool IsRemoteServicesLicensed();
		bool IsResetBillingCounterLicensed();
		bool IsScanToFileLicensed();
		bool IsScheduleLicensed();
		bool IsSimpleChinesePsFontsLicensed();
		bool IsStreamingLicensed();
		bool IsTpIpdspdfLicensed();
		bool IsTraditionalChinesePsFontsLicensed();
		LicenseInstallResult SetLicenseFile(string licenseFile);
		int GetVolumePacCounter();
		bool IsVolumePacLicensed();
		bool IsRollPlannerLicensed();
		bool IsEncryptedDiskLicensed();
		bool IsPinCuringLicensed();
		string GetVolumePacProductCode();
		string GetLicenseContainerId();
		void CreateContainerContextFiles(string folder, ICreateContainerContextFilesClient client);
		LicenseType GetLicenseType();
		void RegisterLicenseObserver(ILicenseNotifications observer);
		List<string> GetAllFeatures();
		bool EnableLicenseForFeature(string featureName);
		bool DisableLicenseForFeature(string featureName);
		void RegisterSpeedObserver(ISpeedNotifications observer);
		void CreateContainerSummaryFile(string folder, SummaryFileType type, ICreateContainerContextFilesClient client, OptionalString productCode, bool enforceUserInformationPresence);
		bool IsMo7Licensed();
		string GetContainerId(string productCode);
		bool IsFeatureLicensed(string featureName);
	}

	/// <summary>The point-of-care actions.</summary>
	public interface IPocConfig
	{
		List<PocAction> GetAvailableActions(bool enabledOnly);
		PocAction GetPocAction(int id);
		void SetPocAction(int id, bool enable);
	}

	/// <summary>A module of the printer.</summary>
	public interface IModule
	{
		int GetCiNumber();
		List<Consumable> GetConsumables();
		List<FinishingAction> GetFinishingActions();
		List<IInputTray> GetInputTrays();
		string GetModuleName();
		ModulePosition GetModulePosition();
		ModuleType GetModuleType();
		string GetMri();
		List<IOutputTray> GetOutputTrays();
		string GetPresentationName();
		IModule GetReferenceModule();
		int GetSerialNumber();
		string GetShortPresentationName();
		List<IWasteBin> GetWasteBins();
		bool HasConfigurableName();
		bool HasHighVolumeModeCapability();
		bool IsPresent();
		void SetCiNumber(int ci);
		void SetSerialNumber(int serial);
		int GetMinX();
		int GetMaxX();
		int GetMinZ();
		int GetMaxZ();
	}

	/// <summary>An output tray.</summary>
	public interface IOutputTray
	{
		string GetName();
		int GetMaxSheets();
		IModule GetModule();
		TrayNames GetNames();
		int GetNumberOfStacks();
		FaceDirection GetPreferredFaceDirection();
		FeedDirection GetPreferredFeedDirection();
		HeaderDirection GetPreferredHeaderDirection();
		int GetPreferredMaxSheetsInStapledSet();
		SheetOrder GetPreferredSheetOrder();
		StopBoundaryWhenFull GetPreferredStopBoundaryWhenFull();
		void GetStackDetails(int stackNr, out int maxHeight);
		StackLimits GetStackLimits(int stackNr);
		Sizes GetSupportedPaperDimensions();
		TrayLimits GetTrayLimits();
		bool HasEmptySensor();
		bool HasFullSensor();
		bool HasHeightSensor();
		bool IsEnabled();
		bool IsOffsetStackingSupported();
		bool IsPresent();
		void SetPreferredFaceDirection(FaceDirection preferredValue);
		void SetPreferredFeedDirection(FeedDirection preferredValue);
		void SetPreferredHeaderDirection(HeaderDirection preferredValue);
		void SetPreferredSheetOrder(SheetOrder preferredValue);
	}

	/// <summary>An input tray.</summary>
	public interface IInputTray
	{
		bool CanBeOpenedViaSoftware();
		string GetJdfName();
		int GetMaxSheets();
		List<InputTrayMediaCapability> GetMediaCapabilities();
		IModule GetModule();
		string GetMri();
		string GetName();
		string GetPresentationName();
		string GetPsName();
		List<MediaKind> GetSupportedInputs();
		void GetSupportedPaperWeights(out int minWeight, out int maxWeight);
		void GetSupportedSheetDimensions(out int minX, out int maxX, out int minZ, out int maxZ);
		int GetTrayNumber();
		int GetTrayPresentationNumber();
		bool HasEmptySensor();
		bool HasHeightSensor();
		bool IsAlwaysOpenTray();
		bool IsDuoTray();
		bool IsEnabled();
		bool IsInsertTray();
		bool IsPresent();
	}

	/// <summary>A waste bin.</summary>
	public interface IWasteBin
	{
		IModule GetModule();
		string GetMri();
		string GetName();
		WasteType GetWasteType();
	}

	public interface IControllerConfigClient
	{
		void ControllerConfigurationChanged();
		void MAndLModeChanged(bool inMAndLMode);
		void UpgradingAllowedChanged();
	}

	public interface IEngineConfigClient
	{
		void EngineConfigurationChanged();
		void CcdChanged();
		void FillStackToMinLevelChanged();
		void PunchKitChanged();
		void ExternalFinisherTypeChanged();
		void ExternalSheetFinisherTypeChanged();
		void ExternalFinisherRecoveryStrategyChanged();
		void ExternalSheetFinisherRecoveryStrategyChanged();
		void ExternalFinisherNameChanged();
		void ExternalSheetFinisherNameChanged();
		void SpiralCleanerWarningThresholdChanged(int warningThreshold);
	}

	public interface IRunningDaysNotifications
	{
		void RunningDaysUpdated(int runningDays);
	}

	public interface ILicenseNotifications
	{
		void LicensesUpdated(List<LicenseInfo> licenses);
	}

	public interface ISpeedNotifications
	{
		void SpeedsUpdated(int simplexSpeed, int duplexSpeed);
	}

	public interface ICreateContainerContextFilesClient
	{
		void ContainerContextFilesCreated(List<string> files);
		void ContainerContextFilesFailed(LicenseSummaryFileCreationResult result);
	}

	/// <summary>Publishes the config service in this process; its clients get it back from Connect.</summary>
	public static class SystemConfigConnector
	{
		private static ISystemConfig smServer;

		public static void RegisterServer(ISystemConfig server)
		{
			smServer = server;
		}

		public static ISystemConfig Connect()
		{
			return smServer;
		}
	}
}
