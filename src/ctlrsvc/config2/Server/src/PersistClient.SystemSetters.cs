/*
 * Translates between the service's own setting types and the integer, boolean and string
 * attributes of persisted resources, with one accessor per setting. Most methods work on three
 * resources kept in fields of the partial class: system config, system settings and services
 * settings. Those fields are used directly, so they must be assigned before any of these methods
 * runs. A few methods instead look up a resource by path through the persist server session on
 * each call. Enum settings pass through a switch that maps each known value to its stored
 * counterpart and hands anything else to Dus.Fatal, while strings and flags are written as given.
 */
using Ixvera.IFace.Persisti;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.ctlrsvc.Persist.Types;

namespace Ixvera.Ctlrsvc.Config2 {
    public partial class PersistClient {

        /// <summary>
        /// Reads the flag straight from the system-config resource with no presence assert and no
        /// trace, unlike most getters here.
        /// </summary>
        public bool HasNip() {
            return mResSystemConfig.GetBooleanAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_HAS_NIP);
        }

        public MeasurementUnit GetMeasurementUnit() {
            Dus.Trace();
            // Presence is asserted first so that a missing attribute is reported by name before
            // any read is attempted.
            Dus.Assert(mResSystemConfig.HasAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_MEASUREMENT_UNIT),
                "ATTR_MEASUREMENT_UNIT not found");
            // Both known stored values assign explicitly, so this Imperial starting value is
            // returned only if Dus.Fatal returns for an unknown value.
            MeasurementUnit measurementUnit = MeasurementUnit.Imperial;

            // The stored int is cast without a range check. C# lets any int sit in an enum, so an
            // out-of-range value such as 7 reaches the default branch instead of failing at the
            // cast.
            RemMeasurementUnitEnum remMeasurementUnit =
                (RemMeasurementUnitEnum)
                mResSystemConfig.GetIntAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_MEASUREMENT_UNIT);
            switch (remMeasurementUnit) {
                case RemMeasurementUnitEnum.REM_UNIT_METRIC:
                    measurementUnit = MeasurementUnit.Metric;
                    break;
                case RemMeasurementUnitEnum.REM_UNIT_IMPERIAL:
                    measurementUnit = MeasurementUnit.Imperial;
                    break;
                default:
                    Dus.Fatal("Unknown RemMeasurementUnitEnum value" + remMeasurementUnit);
                    break;
            }

            Dus.Trace("GetMeasurementUnit: " + measurementUnit);
            return measurementUnit;
        }


        public Continent GetContinent() {
            Dus.Trace();
            Dus.Assert(mResourceSystemSettings.HasAttribute((int) RemSYSTEMSETTINGS_ATTR.ATTR_CONTINENT),
                "ATTR_CONTINENT not found");
            // As in GetMeasurementUnit, Europe is only the value left in place should Dus.Fatal
            // return for an unlisted stored value.
            Continent config2Continent = Continent.Europe;
            RemContinentEnum remContinent =
                (RemContinentEnum) mResourceSystemSettings.GetIntAttribute(
                    (int) RemSYSTEMSETTINGS_ATTR.ATTR_CONTINENT);
            // Four stored continents map onto three config values: the stored Asia value reads
            // back as Europe, and Central/South America reads back as Other. SetContinent never
            // writes Asia, so reading a stored Asia and writing the result back stores Europe.
            switch (remContinent) {
                case RemContinentEnum.REM_CONTINENT_NORTH_AMERICA:
                    config2Continent = Continent.NorthAmerica;
                    break;
                case RemContinentEnum.REM_CONTINENT_EUROPE:
                    config2Continent = Continent.Europe;
                    break;
                case RemContinentEnum.REM_CONTINENT_ASIA:
                    config2Continent = Continent.Europe;
                    break;
                case RemContinentEnum.REM_CONTINENT_CENTRAL_SOUTH_AMER:
                    config2Continent = Continent.Other;
                    break;
                default:
                    Dus.Fatal("Unknown RemContinentEnum value" + remContinent);
                    break;
            }

            return config2Continent;
        }

        public bool GetDisableS3Mode() {
            Dus.Trace();
            // The attribute is read as an integer and counts as set only when it equals exactly 1,
            // so stored values such as 0, 2 or -1 all give false.
            bool enabled = mResourceServicesSettings.GetIntAttribute(
                               (int) RemSI_SERVICES_SETTINGS_ATTR.ATTR_RMCCS_DISABLE_S3_MODE) == 1;
            Dus.Trace("GetDisableS3Mode: " + enabled);
            return enabled;
        }

        /// <summary>
        /// Writes the services-settings attribute that GetDisableS3Mode reads.
        /// </summary>
        public void SetDisableS3Mode(bool enabled) {
            Dus.Trace("SetDisableS3Mode: " + enabled);
            mResourceServicesSettings.SetBooleanAttribute(
                (int) RemSI_SERVICES_SETTINGS_ATTR.ATTR_RMCCS_DISABLE_S3_MODE, enabled);
        }

        public void SetBrand(Brand brand) {
            Dus.Trace("SetBrand: " + brand);
            // The write after the switch runs unconditionally, so this starting value is what gets
            // stored if Dus.Fatal returns for an unlisted Brand.
            RemBrandEnum remBrand = RemBrandEnum.REM_BRAND_IXVERA;
            switch (brand) {
                case Brand.Ixvera:
                    remBrand = RemBrandEnum.REM_BRAND_IXVERA;
                    break;
                case Brand.Dalnevo:
                    remBrand = RemBrandEnum.REM_BRAND_DALNEVO;
                    break;
                case Brand.Dalnevo_Canada:
                    remBrand = RemBrandEnum.REM_BRAND_DALNEVO_CANADA;
                    break;
                default:
                    Dus.Fatal("Unknown Brand value" + brand);
                    break;
            }

            // The remote enum is stored as its underlying int.
            mResSystemConfig.SetIntAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_BRAND, (int) remBrand);
        }


        /// <summary>
        /// The string is stored unchanged and unvalidated under the attribute that the persisted
        /// layer keys as the machine type.
        /// </summary>
        public void SetConfigType(string configType) {
            Dus.Trace("SetConfigType: " + configType);
            mResSystemConfig.SetStringAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_MACHINE_TYPE, configType);
        }

        public void SetConsoleType(ConsoleType consoleType) {
            Dus.Trace("SetConsoleType: " + consoleType);
            // The console type is translated through the mConfig2RemConsole table rather than a
            // switch. A value missing from that table is therefore handled by the table's indexer,
            // not by Dus.Fatal.
            mResourceServicesSettings.SetIntAttribute((int) RemSI_SERVICES_SETTINGS_ATTR.ATTR_UI_TYPE,
                (int) mConfig2RemConsole[consoleType]);
        }

        public void SetContinent(Continent continent) {
            Dus.Trace("SetContinent: " + continent);
            // The starting value matters only if Dus.Fatal returns. Of the four stored continents,
            // this mapping can produce three and never produces Asia.
            RemContinentEnum remContinent = RemContinentEnum.REM_CONTINENT_EUROPE;
            switch (continent) {
                case Continent.NorthAmerica:
                    remContinent = RemContinentEnum.REM_CONTINENT_NORTH_AMERICA;
                    break;
                case Continent.Europe:
                    remContinent = RemContinentEnum.REM_CONTINENT_EUROPE;
                    break;
                case Continent.Other:
                    remContinent = RemContinentEnum.REM_CONTINENT_CENTRAL_SOUTH_AMER;
                    break;
                default:
                    Dus.Fatal("Unknown continent value" + continent);
                    break;
            }

            mResourceSystemSettings.SetIntAttribute((int) RemSYSTEMSETTINGS_ATTR.ATTR_CONTINENT, (int) remContinent);
        }


        public void SetControllerSerialNumber(string serialNumber) {
            Dus.Trace("SetControllerSerialNumber: " + serialNumber);
            // The string is turned into an int by SerialStringToNumber and stored as is. Unlike
            // SetSerialNumber, no product-dependent prefix is added.
            int serialNumberEnum = SerialStringToNumber(serialNumber);
            mResSystemConfig.SetIntAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_CONTROLLER_SERIAL_NO, serialNumberEnum);
        }

        public void SetIsDeviceSimulator(bool isDeviceSimulator) {
            Dus.Trace("SetIsDeviceSimulator: " + isDeviceSimulator);
            mResSystemConfig.SetBooleanAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_IS_DEVICE_SIMULATOR,
                isDeviceSimulator);
        }


        /// <summary>
        /// The billing-counter options live in a resource under another settings tree that no field
        /// caches. It is found by path on every call, and Dus.Assert checks the lookup flag before
        /// the resource is used.
        /// </summary>
        public void SetCountDuplexAsSimplex(bool duplexAsSimplex) {
            Dus.Trace("SetCountDuplexAsSimplex: " + duplexAsSimplex);
            bool ok;
            IResource resListOfCounters =
                mPersistServerSession.GetResourceByPath("RES_DVCPRX_SETTINGS/RES_LIST_BILLING_COUNTERS", out ok);
            Dus.Assert(ok, "RES_LIST_BILLING_COUNTERS not found");
            resListOfCounters.SetBooleanAttribute((int) RemDPRX_SYSTEMSETTINGS_ATTR.ATTR_COUNT_DUPLEX_AS_SIMPLEX,
                duplexAsSimplex);
        }


        /// <summary>
        /// Looks up the system-config resource by path instead of using mResSystemConfig. When the
        /// attribute is absent, the method does nothing, not even trace, so configurations without
        /// the attribute accept the call silently.
        /// </summary>
        public void SetColorGripPresent(bool present) {
            bool ok;
            IResource resSystemConfig =
                mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG", out ok);
            Dus.Assert(ok, "RES_SYSTEMCONFIG not found");
            if (resSystemConfig.HasAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_COLOR_GRIP_PRESENT)) {
                Dus.Trace("SetColorGripPresent: " + present);
                resSystemConfig.SetBooleanAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_COLOR_GRIP_PRESENT, present);
            }
        }

        /// <summary>
        /// Same path lookup and assert as SetCountDuplexAsSimplex; only the attribute on the
        /// billing-counter resource differs.
        /// </summary>
        public void SetCountLargeAsMedium(bool largeAsMedium) {
            Dus.Trace("SetCountLargeAsMedium: " + largeAsMedium);
            bool ok;
            IResource resListOfCounters =
                mPersistServerSession.GetResourceByPath("RES_DVCPRX_SETTINGS/RES_LIST_BILLING_COUNTERS", out ok);
            Dus.Assert(ok, "RES_LIST_BILLING_COUNTERS not found");
            resListOfCounters.SetBooleanAttribute((int) RemDPRX_SYSTEMSETTINGS_ATTR.ATTR_COUNT_LARGE_AS_MEDIUM,
                largeAsMedium);
        }

        public void SetEngineGenerationType(EngineGeneration type) {
            Dus.Trace("SetEngineGeneration: " + type);
            bool ok;
            // Assigns a fresh path lookup to the shared mResSystemConfig field. Every later method
            // in this class that uses that field then works on the resource returned here.
            mResSystemConfig =
                mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG", out ok);
            // Unknown is both a real mapped case and the value stored if Dus.Fatal returns for an
            // unlisted generation.
            RemEngineGenerationEnum generationValue = RemEngineGenerationEnum.ENGINE_GENERATION_UNKNOWN;
            switch (type) {
                case EngineGeneration.Unknown:
                    generationValue = RemEngineGenerationEnum.ENGINE_GENERATION_UNKNOWN;
                    break;
                case EngineGeneration.NoServices2:
                    generationValue = RemEngineGenerationEnum.NO_SERVICES2;
                    break;
                case EngineGeneration.Services2:
                    generationValue = RemEngineGenerationEnum.SERVICES2;
                    break;
                case EngineGeneration.Dm276:
                    generationValue = RemEngineGenerationEnum.DM276;
                    break;
                default:
                    Dus.Fatal("Unknown Engine Generation type" + type);
                    break;
            }

            // Goes to the resource just reassigned above, not to whatever mResSystemConfig held
            // before the call.
            mResSystemConfig.SetIntAttribute(
                (int) RemSI_SYSTEMCONFIG_ATTR.ATTR_ENGINE_GENERATION,
                (int) generationValue);
        }

        public void SetFirstBoot(bool on) {
            Dus.Trace("SetFirstBoot: " + on);
            mResSystemConfig.SetBooleanAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_FIRST_BOOT, on);
        }


        /// <summary>
        /// This and the two phone-number setters below store their strings verbatim, with no format
        /// check, each under its own system-config attribute.
        /// </summary>
        public void SetKeyopPhoneNumber(string phoneNumber) {
            Dus.Trace("SetKeyopPhoneNumber: " + phoneNumber);
            mResSystemConfig.SetStringAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_CONTACT_PERSON_NO, phoneNumber);
        }

        public void SetLocalSupportPhoneNumber(string phoneNumber) {
            Dus.Trace("SetLocalSupportPhoneNumber: " + phoneNumber);
            mResSystemConfig.SetStringAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_LOCAL_SUPPORT_TELEPHONE_NO,
                phoneNumber);
        }

        public void SetSystemAdminPhoneNumber(string phoneNumber) {
            Dus.Trace("SetSystemAdminPhoneNumber: " + phoneNumber);
            mResSystemConfig.SetStringAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_SYSTEM_ADMIN_PHONE_NO, phoneNumber);
        }

        public void SetMeasurementUnit(MeasurementUnit measurementUnit) {
            Dus.Trace("SetMeasurementUnit: " + measurementUnit);
            // This starting value is Metric, whereas GetMeasurementUnit starts from Imperial.
            // Either default only matters if Dus.Fatal returns for an unlisted value.
            RemMeasurementUnitEnum remMeasurementUnit = RemMeasurementUnitEnum.REM_UNIT_METRIC;
            switch (measurementUnit) {
                case MeasurementUnit.Metric:
                    remMeasurementUnit = RemMeasurementUnitEnum.REM_UNIT_METRIC;
                    break;
                case MeasurementUnit.Imperial:
                    remMeasurementUnit = RemMeasurementUnitEnum.REM_UNIT_IMPERIAL;
                    break;
                default:
                    Dus.Fatal("Unknown measurement unit value" + measurementUnit);
                    break;
            }

            mResSystemConfig.SetIntAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_MEASUREMENT_UNIT,
                (int) remMeasurementUnit);
        }

        /// <summary>
        /// The location string is stored as given.
        /// </summary>
        public void SetPrinterLocation(string location) {
            Dus.Trace("SetPrinterLocation" + location);
            mResSystemConfig.SetStringAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_PRINTER_LOCATION, location);
        }

        public void SetProductName(ProductName productName) {
            Dus.Trace("SetProductName: " + productName);
            // Unknown is what gets stored if Dus.Fatal returns. The mapping is one-to-one by name,
            // so a new ProductName member needs a matching case here or it falls to the default
            // branch.
            RemProductEnum remProduct = RemProductEnum.REM_PRODUCT_UNKNOWN;
            switch (productName) {
                case ProductName.BlackDolphin:
                    remProduct = RemProductEnum.REM_PRODUCT_BLACK_DOLPHIN;
                    break;
                case ProductName.GreenDolphin:
                    remProduct = RemProductEnum.REM_PRODUCT_GREEN_DOLPHIN;
                    break;
                case ProductName.CarmineDolphin:
                    remProduct = RemProductEnum.REM_PRODUCT_CARMINE_DOLPHIN;
                    break;
                case ProductName.RedDolphin:
                    remProduct = RemProductEnum.REM_PRODUCT_RED_DOLPHIN;
                    break;
                case ProductName.WhiteDolphin:
                    remProduct = RemProductEnum.REM_PRODUCT_WHITE_DOLPHIN;
                    break;
                case ProductName.BlueDolphin:
                    remProduct = RemProductEnum.REM_PRODUCT_BLUE_DOLPHIN;
                    break;
                case ProductName.BlackDolphin24:
                    remProduct = RemProductEnum.REM_PRODUCT_BLACK_DOLPHIN24;
                    break;
                case ProductName.GreenDolphin24:
                    remProduct = RemProductEnum.REM_PRODUCT_GREEN_DOLPHIN24;
                    break;
                case ProductName.CarmineDolphin24:
                    remProduct = RemProductEnum.REM_PRODUCT_CARMINE_DOLPHIN24;
                    break;
                case ProductName.RedDolphin24:
                    remProduct = RemProductEnum.REM_PRODUCT_RED_DOLPHIN24;
                    break;
                case ProductName.WhiteDolphin24:
                    remProduct = RemProductEnum.REM_PRODUCT_WHITE_DOLPHIN24;
                    break;
                case ProductName.BlueDolphin24:
                    remProduct = RemProductEnum.REM_PRODUCT_BLUE_DOLPHIN24;
                    break;
                case ProductName.Dolphin31Saturn:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN31_SATURN;
                    break;
                case ProductName.Dolphin31Copiroute:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN31_COPIROUTE;
                    break;
                case ProductName.Dolphin31:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN31;
                    break;
                case ProductName.Dolphin32:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN32;
                    break;
                case ProductName.Dolphin32Saturn:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN32_SATURN;
                    break;
                case ProductName.Dolphin32Copiroute:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN32_COPIROUTE;
                    break;
                case ProductName.Dolphin42:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN42;
                    break;
                case ProductName.Dolphin42Saturn:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN42_SATURN;
                    break;
                case ProductName.Dolphin42Copiroute:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN42_COPIROUTE;
                    break;
                case ProductName.Dolphin52Ext:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN52_EXT;
                    break;
                case ProductName.Dolphin62Ext:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN62_EXT;
                    break;
                case ProductName.Dolphin42Ext:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN42_EXT;
                    break;
                case ProductName.Dolphin42Avalon:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN42_AVALON;
                    break;
                case ProductName.Dolphin52Avalon:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN52_AVALON;
                    break;
                case ProductName.Dolphin62Avalon:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN62_AVALON;
                    break;
                case ProductName.Dolphin53:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN53;
                    break;
                case ProductName.Dolphin63:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN63;
                    break;
                case ProductName.Dolphin43:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN43;
                    break;
                case ProductName.Dolphin43Hybrid:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN43_HYBRID;
                    break;
                case ProductName.Dolphin63Hybrid:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN63_HYBRID;
                    break;
                case ProductName.Dolphin53Hybrid:
                    remProduct = RemProductEnum.REM_PRODUCT_DOLPHIN53_HYBRID;
                    break;
                case ProductName.PinkDolphin:
                    remProduct = RemProductEnum.REM_PRODUCT_PINK_DOLPHIN;
                    break;
                default:
                    Dus.Fatal("Unknown product name:" + productName);
                    break;
            }

            // The product goes to the system-settings resource rather than system config.
            // OverwriteProductPresentationName runs after the write and receives the caller's
            // ProductName, not the stored remote value.
            mResourceSystemSettings.SetIntAttribute((int) RemSYSTEMSETTINGS_ATTR.ATTR_PRODUCT_NAME, (int) remProduct);
            OverwriteProductPresentationName(productName);
        }


        public void SetSerialNumber(string serialNumber) {
            Dus.Trace("SetSerialNumber " + serialNumber);
            // The raw string is kept only on resources that carry the attribute, while the numeric
            // device serial below is written in every case.
            if (mResSystemConfig.HasAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_SERIAL_NUMBER)) {
                mResSystemConfig.SetStringAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_SERIAL_NUMBER, serialNumber);
            }

            // The stored number is SerialStringToNumber's result plus a prefix chosen from
            // GetProductName() at call time, so calling this before or after SetProductName can
            // store different values. For example, a converted 1234 with a prefix of 10000 stores
            // 11234. The sum is an int added in C#'s default unchecked context, so it wraps on
            // overflow.
            int serialNumberEnum =
                SerialStringToNumber(serialNumber) + SerialNumberPrefix(GetProductName());
            mResSystemConfig.SetIntAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_DEVICE_SERIAL_NUMBER, serialNumberEnum);
        }

        public void SetSystemLanguage(Language language) {
            Dus.Trace("SetSystemLanguage: " + language);
            // Like the console type, the language goes through a lookup table rather than a
            // switch, and the result is written to system settings as an int.
            RemLanguageEnum remLanguage = mConfig2RemLanguage[language];
            mResourceSystemSettings.SetIntAttribute((int) RemSYSTEMSETTINGS_ATTR.ATTR_LANGUAGE, (int) remLanguage);
        }


        public void SetUpgradingAllowed(bool allowed) {
            Dus.Trace("SetUpgradingAllowed: " + allowed);
            // Stored as a plain boolean on system config, with no presence check.
            mResSystemConfig.SetBooleanAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_SW_UPGRADE_ALLOWED, allowed);
        }


        /// <summary>
        /// Fills all four parts from the RES_SI_SOFTWARE_INFO child of services settings.
        /// GetVersion reads the same four attributes from the different RES_SOFTWARE_INFO child, so
        /// the two results can differ.
        /// </summary>
        public void GetControllerVersion(out int versionNumber, out int releaseNumber, out int levelNumber,
            out int patchNumber) {
            Dus.Trace("GetControllerVersion: ");
            Dus.Assert(
                mResourceServicesSettings.HasChildResource((int) RemSERVICES_SETTINGS_FLD.RES_SI_SOFTWARE_INFO),
                "RES_SI_SOFTWARE_INFO not found");
            IResource softwareInfo =
                mResourceServicesSettings.GetChildResource((int) RemSERVICES_SETTINGS_FLD.RES_SI_SOFTWARE_INFO);
            // The parts are read in version, release, level, patch order, and the trace below
            // joins them with dots, e.g. 3.1.0.12.
            versionNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_VERSION_NUMBER);
            releaseNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_RELEASE_NUMBER);
            levelNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_LEVEL_NUMBER);
            patchNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_PATCH_NUMBER);
            Dus.Trace(
                "GetControllerVersion: " + versionNumber + "." + releaseNumber + "." + levelNumber + "." + patchNumber);
        }


        /// <summary>
        /// Mirrors GetControllerVersion attribute for attribute, but on the RES_SOFTWARE_INFO
        /// child. The assert names that child, so a missing resource can be told apart from the
        /// other one.
        /// </summary>
        public void GetVersion(out int versionNumber, out int releaseNumber, out int levelNumber, out int patchNumber) {
            Dus.Trace("GetVersion: ");
            Dus.Assert(mResourceServicesSettings.HasChildResource((int) RemSERVICES_SETTINGS_FLD.RES_SOFTWARE_INFO),
                "RES_SOFTWARE_INFO not found");
            IResource softwareInfo =
                mResourceServicesSettings.GetChildResource((int) RemSERVICES_SETTINGS_FLD.RES_SOFTWARE_INFO);
            versionNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_VERSION_NUMBER);
            releaseNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_RELEASE_NUMBER);
            levelNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_LEVEL_NUMBER);
            patchNumber = softwareInfo.GetIntAttribute((int) RemSOFTWARE_ATTR.ATTR_PATCH_NUMBER);
            Dus.Trace("GetVersion: " + versionNumber + "." + releaseNumber + "." + levelNumber + "." + patchNumber);
        }

        /// <summary>
        /// Writes to the same RES_SI_SOFTWARE_INFO child that GetControllerVersion reads, leaving
        /// the attribute writes to WriteRemVersion. The child's presence is asserted first, as in
        /// the getter.
        /// </summary>
        public void SetControllerVersion(int version_number, int release_number, int level_number, int patch_number) {
            Dus.Trace("SetControllerVersion: ");
            Dus.Assert(
                mResourceServicesSettings.HasChildResource((int) RemSERVICES_SETTINGS_FLD.RES_SI_SOFTWARE_INFO),
                "RES_SI_SOFTWARE_INFO not found");
            IResource softwareInfo =
                mResourceServicesSettings.GetChildResource((int) RemSERVICES_SETTINGS_FLD.RES_SI_SOFTWARE_INFO);
            WriteRemVersion(softwareInfo, version_number, release_number, level_number, patch_number);
        }

        public void SetAutoconfigurationNeeded(bool configurationNeeded) {
            Dus.Trace("SetAutoconfigurationNeeded: " + configurationNeeded);
            // Unlike most system-config setters here, this one asserts that the attribute exists
            // before writing it.
            Dus.Assert(
                mResSystemConfig.HasAttribute((int) RemSI_SYSTEMCONFIG_ATTR.ATTR_AUTOCONFIG_NEEDED),
                "ATTR_AUTOCONFIG_NEEDED not found");
            mResSystemConfig.SetBooleanAttribute(
                (int) RemSI_SYSTEMCONFIG_ATTR.ATTR_AUTOCONFIG_NEEDED, configurationNeeded);
        }

        /// <summary>
        /// Asserts the attribute is present on services settings, then reads it through the boolean
        /// getter.
        /// </summary>
        public bool GetIgnorePowersaveDevice() {
            Dus.Trace();
            Dus.Assert(mResourceServicesSettings.HasAttribute((int) RemSI_SERVICES_SETTINGS_ATTR.
                    ATTR_IGNORE_POWERDEVICE),
                "ATTR_IGNORE_POWERDEVICE not found");
            bool enabled = mResourceServicesSettings.GetBooleanAttribute((int) RemSI_SERVICES_SETTINGS_ATTR
                .ATTR_IGNORE_POWERDEVICE);
            Dus.Trace("GetIgnorePowersaveDevice " + enabled);
            return enabled;
        }
    }
}
