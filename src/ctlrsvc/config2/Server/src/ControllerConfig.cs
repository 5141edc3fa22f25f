/*
 * Serves the controller configuration interface mostly by passing each getter and setter straight
 * to a persistence client taken from the config server singleton. After most setters it asks the
 * server to tell clients that the configuration changed. The constructor takes the persistence
 * client and running-days tracker, sets the shared power-saving device to Nip when the persistence
 * client reports one, then reconciles the stored controller version with the executable's file
 * version and writes a one-time syslog line. The power-saving device and the logged-once flag are
 * static, so every instance and the static RetrievePowerSavingDevice share the same values.
 * Volumepac calls go to the insurance manager singleton, and running-days observers are wrapped so
 * their notifications pass through this instance's active object.
 */
namespace Ixvera.Ctlrsvc.Config2 {
	using System;
	using System.Diagnostics;
	using Ixvera.IFace.Systemconfig;
	using Ixvera.Proglibs.Dus;
	using Ixvera.IFace.AO;
	using System.Net.Sockets;

	public class ControllerConfig: IControllerConfig {
		/// <summary>
		/// Order matters: RetrieveControllerVersion runs before LogSystemVersion, so the syslog
		/// line reports the stored controller version, including one just written from the file
		/// version.
		/// </summary>
		public ControllerConfig(string clientName) {
			Dus.Trace2("Constructor");
			mClientName = clientName;
			mPersistClient = ConfigServer.Instance.GetPersistClient();
			mRunningDays = ConfigServer.Instance.GetRunningDays();

			// The static device is only ever raised to Nip here, never reset. When HasNip is
			// false, the value left by an earlier instance or by SetPowersavingDevice stays in
			// place for every instance.
			if (mPersistClient.HasNip()) {
				smPowersavingDevice = PowersavingDevice.Nip;
			}

			RetrieveControllerVersion();
			LogSystemVersion();
		}

		/*
		 * This call is only here for PrintControl. In PrintControl IControllerConfig is created but the is no
		 * Real PrintControl nor any BST. The client can ask for the power saving device. Because in PrintControl
		 * there is just a empty shell of ConfigClient, it cannot get the power saving device(s) because there are none.
		 * For that reason we need to go to an upper layer, and that can't be done with an interface.
		 */
		public static PowersavingDevice RetrievePowerSavingDevice() {
			Dus.Trace2();
			// Returns the shared static value, that is, whatever the last constructor or
			// SetPowersavingDevice call left there.
			return smPowersavingDevice;
		}

		private void RetrieveControllerVersion() {
			// Updating to the latest ctrlVersion table entry after an upgrade.
			// If no value found in database, standard program version will be take. 
			int versionNumber = 0;
			int releaseNumber = 0;
			int levelNumber = 0;
			int patchNumber = 0;
			
			((IControllerConfig)this).GetControllerVersion(out versionNumber, out releaseNumber, out levelNumber, out patchNumber);
			if (versionNumber == 0 && releaseNumber == 0) {
				FileVersionInfo info = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
				// The four indexed reads expect the file version to have at least four non-empty
				// dot-separated parts.
				string[] vr = info.FileVersion.Split(new Char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
				// A failed parse leaves that part at 0, because TryParse sets its out value to
				// zero. The failure is only traced, and the zero is still persisted with the other
				// parts.
				if(!int.TryParse(vr[0], out versionNumber)){
					Dus.Trace2("Could not convert the version");
				}
				if(!int.TryParse(vr[1], out releaseNumber)){
					Dus.Trace2("Could not convert the release");
				}
				if(!int.TryParse(vr[2], out levelNumber)){
					Dus.Trace2("Could not convert the level");
				}
				if(!int.TryParse(vr[3], out patchNumber)){
					Dus.Trace2("Could not convert the patch");
				}
				mPersistClient.SetControllerVersion(versionNumber, releaseNumber, levelNumber, patchNumber);
			}
			Dus.Trace2("Controller version " + versionNumber + "." + releaseNumber + "." + levelNumber + "." + patchNumber);
			mControllerVersion = versionNumber;
			mControllerRelease = releaseNumber;
			mControllerLevel = levelNumber;
			mControllerPatch = patchNumber;
		}

		private void LogSystemVersion() {
			// The flag is static, so the syslog line is written only by the first instance whose
			// constructor gets this far; later instances skip it.
			if (notYetRetrievedSystem) {
				int majorNumber = 0;
				int minorNumber = 0;
				int buildNumber = 0;
				int revisionNumber = 0;

				int controllerMajorNumber = 0;
				int controllerMinorNumber = 0;
				int controllerBuildNumber = 0;
				int controllerRevisionNumber = 0;

				String presentationName = ((IControllerConfig)this).GetProductPresentationName();
				((IControllerConfig)this).GetVersion(out majorNumber, out minorNumber, out buildNumber, out revisionNumber);

				mPersistClient.GetControllerVersion(out controllerMajorNumber, out controllerMinorNumber, out controllerBuildNumber, out controllerRevisionNumber);
				Dus.SyslogMessage("PRISMAsync " + presentationName + " system version is " + majorNumber + "." + minorNumber + "." + buildNumber + "." + revisionNumber + " (build " + controllerMajorNumber + "." + controllerMinorNumber + "." + controllerBuildNumber + "." + controllerRevisionNumber + ")");
				// The flag is cleared only after the message is sent. If a call above throws, it
				// stays true and the next instance tries again.
				notYetRetrievedSystem = false;
			}
		}


		/* Attribute Order according to IDL-file:
		   1  enabledModification
		   2  brand
		   3  productName
		   4  autoconfigEnvironment
		   5  autoconfigurationNeeded 
		   6  configType
		   7  consoleType
		   8  continent
		   9  controllerSerialNumber
		   10 countDuplexAsSimplex
		   11 countLargeAsMedium
		   12 ddiInfo
		   13 editAdvancedMediaAdjustmentsAllowed
		   14 familyType
		   15 firstBoot
		   16 isDeviceSimulator
		   17 keyopPhoneNumber
		   18 mandlMode
		   19 measurementUnit
		   20 localSupportPhoneNumber
		   21 networkInitializationDone
		   22 powersavingDevice
		   23 printerLocation
		   24 productPresentationName
		   25 productPresentationNameExternalInterface
		   26 securityLevel
		   27 serialNumber
		   28 serialnumberInDigits
		   29 snmpReadCommunity
		   30 systemAdminPhoneNumber
		   31 systemLanguage
		   32 upgradingAllowed
		   33 vendorPresentationName
		   34 volumepac
		*/

		/* Attribute Order according to IDL-file:
		   1  enabledModification {out}
		   2  brand {get, set}
		   3  productName {get, set}
		   4  autoconfigEnvironment {get, set}
		   5  autoconfigurationNeeded {get, set}
		   6  configType {get, set}
		   7  consoleType {get, set}
		   8  continent {get, set}
		   9  controllerSerialNumber {get, set}
		   10 countDuplexAsSimplex {get, set}
		   11 countLargeAsMedium {get, set}
		   12 ddiInfo {get, set}
		   13 editAdvancedMediaAdjustmentsAllowed {get, set}
		   14 familyType {get}
		   15 firstBoot {get, set}
		   16 isDeviceSimulator {get, set}
		   17 keyopPhoneNumber {get, set}
		   18 mandlMode {in}
		   19 measurementUnit {get, set}
		   20 localSupportPhoneNumber {get, set}
		   21 networkInitializationDone {in only}
		   22 powersavingDevice {get, set}
		   23 printerLocation {get, set}
		   24 productPresentationName {get}
		   25 productPresentationNameExternalInterface {get}
		   26 securityLevel {get except NOT_YET_IMPLEMENTED}
		   27 serialNumber {in}
		   28 serialnumberInDigits {out}
		   29 snmpReadCommunity {get}
		   30 systemAdminPhoneNumber {get, set}
		   31 systemLanguage {get, set}
		   32 upgradingAllowed {in, out}
		   33 vendorPresentationName {get}
		   34 volumepac {get and set (in and out)}

		   VolumePac operations: (out via three separate calls)
		   isVolumepacActive {out}
		   verifyVolumepac {out}
		   setVolumepacActive {void}
		*/

		// === Attribute get methods ===
		AutoconfigEnvironment IControllerConfig.GetAutoconfigEnvironment() {
			// Getters here keep no cache, so each call reads the persistence client's current
			// value.
			return mPersistClient.GetAutoconfigEnvironment();
		}
		bool IControllerConfig.GetAutoconfigurationNeeded() {
			return mPersistClient.GetAutoconfigurationNeeded();
		}
		Brand IControllerConfig.GetBrand() {
			return mPersistClient.GetBrand();
		}
		string IControllerConfig.GetConfigType() {
			return mPersistClient.GetConfigType();
		}
		ConsoleType IControllerConfig.GetConsoleType() {
			return mPersistClient.GetConsoleType();
		}
		Continent IControllerConfig.GetContinent() {
			return mPersistClient.GetContinent();
		}
		string IControllerConfig.GetControllerSerialNumber() {
			return mPersistClient.GetControllerSerialNumber();
		}
		bool IControllerConfig.GetIsDeviceSimulator() {
			return mPersistClient.GetIsDeviceSimulator();
		}
		void IControllerConfig.GetControllerVersion(out int versionNumber, out int releaseNumber, out int levelNumber, out int patchNumber) {
			mPersistClient.GetControllerVersion(out versionNumber, out releaseNumber, out levelNumber, out patchNumber);
		}
		bool IControllerConfig.GetCountDuplexAsSimplex() {
			return mPersistClient.GetCountDuplexAsSimplex();
		}
		bool IControllerConfig.GetCountLargeAsMedium() {
			return mPersistClient.GetCountLargeAsMedium();
		}
		DdiInfo IControllerConfig.GetDdiInfo() {
			return mPersistClient.GetDdiInfo();
		}
		bool IControllerConfig.GetEnabledModification(out BstModification enabledBstModification) {
			// Fills the caller's modification from the persistence client and also returns its
			// Enabled flag, so callers can test the result directly.
			mPersistClient.GetEnabledBstModification(out enabledBstModification);
			return enabledBstModification.Enabled;
		}
		FamilyType IControllerConfig.GetFamilyType() {
			return mPersistClient.GetFamilyType();
		}
		string IControllerConfig.GetKeyopPhoneNumber() {
			return mPersistClient.GetKeyopPhoneNumber();
		}
		string IControllerConfig.GetLocalSupportPhoneNumber() {
			return mPersistClient.GetLocalSupportPhoneNumber();
		}
		MeasurementUnit IControllerConfig.GetMeasurementUnit() {
			return mPersistClient.GetMeasurementUnit();
		}
		PowersavingDevice IControllerConfig.GetPowersavingDevice() {
			// Read from the shared static field, not from persistence, so it reflects the
			// constructor's Nip check or the last SetPowersavingDevice call.
			Dus.Trace2("GetPowersavingDevice:" + smPowersavingDevice);
			return smPowersavingDevice;
		}
		string IControllerConfig.GetPrinterLocation() {
			return mPersistClient.GetPrinterLocation();
		}
		ProductName IControllerConfig.GetProductName() {
			return mPersistClient.GetProductName();
		}
		string IControllerConfig.GetProductPresentationName() {
			return mPersistClient.GetProductPresentationName();
		}
		string IControllerConfig.GetProductPresentationNameExternalInterface() {
			return mPersistClient.GetProductPresentationNameExternalInterface();
		}
		SecurityLevel IControllerConfig.GetSecurityLevel() {
			// Always returns Unknown and only traces.
			SecurityLevel securityLevel = SecurityLevel.Unknown;
			Dus.Trace3("getSecurityLevel NOT IMPLEMENTED");
			return securityLevel;
		}
		string IControllerConfig.GetSerialNumber() {
			return mPersistClient.GetSerialNumber();
		}
		int IControllerConfig.GetSerialnumberInDigits() {
			return mPersistClient.GetSerialnumberInDigits();
		}
		string IControllerConfig.GetSnmpReadCommunity() {
			return mPersistClient.GetSnmpReadCommunity();
		}
		string IControllerConfig.GetSystemAdminPhoneNumber() {
			return mPersistClient.GetSystemAdminPhoneNumber();
		}
		Language IControllerConfig.GetSystemLanguage() {
			return mPersistClient.GetSystemLanguage();
		}
		string IControllerConfig.GetVendorPresentationName() {
			return mPersistClient.GetVendorPresentationName();
		}

		void IControllerConfig.GetVersion(out int versionNumber, out int releaseNumber, out int levelNumber, out int patchNumber) {
			mPersistClient.GetVersion(out versionNumber, out releaseNumber, out levelNumber, out patchNumber);
		}

		// === The get operations. ===
		bool IControllerConfig.HasAutoOnCapability() {
			bool hasAutoOnCapability = false;
			// Auto-on is reported only when the shared device is Nip; None or any other device
			// gives false.
			if (smPowersavingDevice == PowersavingDevice.Nip) {
				hasAutoOnCapability = true;
			}
			Dus.Trace2("HasAutoOnCapability: " + hasAutoOnCapability);

			return hasAutoOnCapability;
		}

		bool IControllerConfig.HasDeepSleepCapability() {
			bool hasDeepSleepCapability = false;
			// Both conditions are needed: S3 mode must not be disabled and the device must be Nip.
			// Example: Nip with GetDisableS3Mode true gives false.
			if (mPersistClient.GetDisableS3Mode() == false && smPowersavingDevice == PowersavingDevice.Nip) {
				hasDeepSleepCapability = true;
			}
			Dus.Trace2("HasDeepSleepCapability: " + hasDeepSleepCapability);
			return hasDeepSleepCapability;
		}


		bool IControllerConfig.IsEditAdvancedMediaAdjustmentsAllowed() {
			// Always returns true, whatever SetEditAdvancedMediaAdjustmentsAllowed was given.
			bool isEditAdvanceMediaAdjustmentAllowed = true;
			Dus.Trace2("dummy IsEditAdvancedMediaAdjustmentsAllowed" + isEditAdvanceMediaAdjustmentAllowed);
			return isEditAdvanceMediaAdjustmentAllowed;
		}

		bool IControllerConfig.IsFirstBootAfterUpgrade() {
			// Read from the config server's first-boot cache rather than from the persistence
			// client that SetFirstBoot writes to.
			bool firstBoot = ConfigServer.Instance.GetFirstBootCache();
			Dus.Trace2("IsFirstBootAfterUpgrade: " + firstBoot);

			return firstBoot;
		}

		bool IControllerConfig.IsInRAndDMode() {
			return mPersistClient.IsInRAndDMode();
		}

		bool IControllerConfig.IsUpgradingAllowed() {
			return mPersistClient.IsUpgradingAllowed();
		}

		// === The set operations. ===
		void IControllerConfig.SetAutoconfigurationEnvironment(AutoconfigEnvironment environment) {
			// Setters persist first and broadcast afterwards, so a client that re-reads on the
			// notification gets the new value.
			mPersistClient.SetAutoconfigurationEnvironment(environment);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetAutoconfigurationNeeded(bool configurationNeeded) {
			mPersistClient.SetAutoconfigurationNeeded(configurationNeeded);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetBrand(Brand brand) {
			mPersistClient.SetBrand(brand);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetConfigType(string configType) {
			mPersistClient.SetConfigType(configType);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetConsoleType(ConsoleType consoleType) {
			mPersistClient.SetConsoleType(consoleType);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetContinent(Continent continent) {
			mPersistClient.SetContinent(continent);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetControllerSerialNumber(string serialNumber) {
			mPersistClient.SetControllerSerialNumber(serialNumber);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetIsDeviceSimulator(bool isDeviceSimulator) {
			mPersistClient.SetIsDeviceSimulator(isDeviceSimulator);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetCountDuplexAsSimplex(bool duplexAsSimplex) {
			mPersistClient.SetCountDuplexAsSimplex(duplexAsSimplex);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetCountLargeAsMedium(bool largeAsMedium) {
			mPersistClient.SetCountLargeAsMedium(largeAsMedium);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}


		void IControllerConfig.SetDdiInfo(DdiInfo ddiInfo) {
			// Unlike most setters, this only persists and sends no configuration-changed
			// notification.
			mPersistClient.SetDdiInfo(ddiInfo);
		}

		void IControllerConfig.SetEditAdvancedMediaAdjustmentsAllowed(bool getEditAdvancedMediaAdjustmentsAllowed) {
			// Does nothing but trace; the argument is ignored.
			Dus.Trace3("dummy SetEditAdvancedMediaAdjustmentsAllowed");
		}
		void IControllerConfig.SetEnabledModification(BstModification enabledModification) {
			mPersistClient.SetEnabledModification(enabledModification);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetFirstBoot(bool on) {
		    mPersistClient.SetFirstBoot(on);
		    ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetKeyopPhoneNumber(string phoneNumber) {
			mPersistClient.SetKeyopPhoneNumber(phoneNumber);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}


		void IControllerConfig.SetLocalSupportPhoneNumber(string phoneNumber) {
			mPersistClient.SetLocalSupportPhoneNumber(phoneNumber);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetMAndLMode(bool inMode) {
			// Handed to the config server directly, with no persistence write and no broadcast
			// here.
			ConfigServer.Instance.SetMAndLMode(inMode);
		}
		void IControllerConfig.NetworkInitializationDone() {
			ConfigServer.Instance.NetworkInitializationDone();
		}
		void IControllerConfig.SetMeasurementUnit(MeasurementUnit measurementUnit) {
			mPersistClient.SetMeasurementUnit(measurementUnit);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetPowersavingDevice(PowersavingDevice powersavingDevice) {
			// NOTE: Ignore power saving devices or they will not be used in the client.
			Dus.Trace2("SetPowersavingDevice to " + powersavingDevice);

			// Decision order: the persisted ignore flag wins, then the environment check, and only
			// otherwise is the requested device stored.
			bool ignorePowerDevice = mPersistClient.GetIgnorePowersaveDevice();

			//unit tests are also started without SIMULATE_ENGINE
			bool simulatorMode = System.Environment.GetEnvironmentVariable("SIMULATE_ENGINE") != "NONE";
			if (simulatorMode){
				// simulatorMode ends true only when SIMULATE_ENGINE is not "NONE" and
				// IGNORE_POWERDEVICE is exactly "1". Example: SIMULATE_ENGINE unset and
				// IGNORE_POWERDEVICE "1" force None; IGNORE_POWERDEVICE "0" keeps the requested
				// device.
				simulatorMode = System.Environment.GetEnvironmentVariable("IGNORE_POWERDEVICE") == "1";
			}

			if (ignorePowerDevice) {
				Dus.Trace2("NO POWER DEVICE: is overruled by ATTR_IGNORE_POWERDEVICE");
				smPowersavingDevice = PowersavingDevice.None;
			} else if (simulatorMode) {
				Dus.Trace2("NO POWER DEVICE: is overruled by IGNORE_POWERDEVICE environment variable");
				smPowersavingDevice = PowersavingDevice.None;
			} else { 
				// The device is kept only in the static field, not persisted, so it affects every
				// instance. The broadcast below runs in all three branches.
				smPowersavingDevice = powersavingDevice;
			}

			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetPrinterLocation(string location) {
			mPersistClient.SetPrinterLocation(location);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetProductName(ProductName productName) {
			mPersistClient.SetProductName(productName);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetSerialNumber(string serialNumber) {
			// Handed to the config server, which is responsible for any storage or notification;
			// no broadcast is sent here.
			ConfigServer.Instance.SetSerialNumber(serialNumber);
		}

		void IControllerConfig.SetSystemAdminPhoneNumber(string phoneNumber) {
			mPersistClient.SetSystemAdminPhoneNumber(phoneNumber);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetSystemLanguage(Language language) {
			mPersistClient.SetSystemLanguage(language);
			ConfigServer.Instance.SendControllerConfigurationChangedToClients();
		}

		void IControllerConfig.SetUpgradingAllowed(bool allowed) {
			mPersistClient.SetUpgradingAllowed(allowed);
			// Sends the dedicated upgrading-allowed notification instead of the general
			// configuration-changed one.
			ConfigServer.Instance.SendUpgradingAllowedChangedToClients();
		}

		// === Volume pac operations === The attribute get and set operations.
		bool IControllerConfig.IsVolumepacActive() {
			// Volumepac state is held by the insurance manager singleton, not by the persistence
			// client.
			return InsuranceManager.Instance.IsVolumepacActive();
		}

		bool IControllerConfig.VerifyVolumepac() {
			return InsuranceManager.Instance.VerifyVolumepac();
		}

		void IControllerConfig.SetVolumepacActive() {
			InsuranceManager.Instance.SetVolumepacActive();
		}

		string IControllerConfig.GetContactPersonForService() {
			return mPersistClient.GetContactPersonForService();
		}

		void IControllerConfig.SetContactPersonForService(string contactName) {
			// Contact setters only persist and send no configuration-changed notification.
			mPersistClient.SetContactPersonForService(contactName);
		}

		string IControllerConfig.GetContactWebsiteForService() {
			return mPersistClient.GetContactWebsiteForService();
		}

		void IControllerConfig.SetContactWebsiteForService(string contactWebsite) {
			mPersistClient.SetContactWebsiteForService(contactWebsite);
		}

		int IControllerConfig.GetRunningDays() {
		    return mPersistClient.GetRunningDays();
		}

		void IControllerConfig.GetSelfDestructInfo(out bool enabled, out int maxdays) {
			// Two separate persistence reads, so the pair is not read as one unit.
			enabled = mPersistClient.GetSelfDestructEnabled();
			maxdays = mPersistClient.GetMaxRunningDays();
		}

		void IControllerConfig.RegisterRunningDaysObserver(IRunningDaysNotifications observer) {
			Dus.Assert( observer != null, "Observer cannot be null" );
			// Each observer is wrapped with this instance's single active object, so all observers
			// registered through one instance share that object for their notifications.
			mRunningDays.RegisterRunningDaysObserver(new RunningDaysObserver(observer, mActiveObjectForNotifs));
		}

		private readonly string mClientName;
		private readonly PersistClient mPersistClient;
		private int mControllerVersion;
		private int mControllerRelease;
		private int mControllerLevel;
		private int mControllerPatch;

		readonly RunningDays mRunningDays;

		/// <summary>
		/// Created once per instance during field initialization, before the constructor body runs.
		/// </summary>
		private readonly IActiveObject mActiveObjectForNotifs = ActiveObjectFactory.CreateActiveObject();

		/// <summary>
		/// Static, so it is shared by all instances and makes the system-version syslog line a
		/// one-time event.
		/// </summary>
		private static bool notYetRetrievedSystem = true;
		/// <summary>
		/// Static and shared by all instances and by RetrievePowerSavingDevice. It starts as None
		/// until a constructor finds Nip or SetPowersavingDevice changes it.
		/// </summary>
		private static PowersavingDevice smPowersavingDevice = PowersavingDevice.None;
	}
}
