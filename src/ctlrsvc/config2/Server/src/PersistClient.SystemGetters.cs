/*
 * Reads controller and system settings from persisted resources and turns them into strings, flags
 * and enum values for callers of PersistClient. Each getter reads an attribute from a resource the
 * class already holds (mResSystemConfig, mResourceSystemSettings, mResourceServicesSettings,
 * mResourceRemCtrlSettings, mCtlrsvc) or from one it resolves by path through
 * mPersistServerSession. It traces the value with Dus.Trace2, maps persisted enum codes onto
 * configuration enums where needed, and returns the result. Many getters check that the attribute
 * exists with Dus.Assert before reading it, while a few return a default when it is absent. Apart
 * from setMicrPresent, every method here only reads. GetSerialnumberInDigits builds its result
 * with GetProductName, so the product attribute must be readable before it is called.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Systemconfig;
using Ixvera.IFace.Persisti;
using PersistTypes = Ixvera.ctlrsvc.Persist.Types;

namespace Ixvera.Ctlrsvc.Config2
{
	public partial class PersistClient
	{
		/// <summary>
		/// Reads an integer attribute straight from mCtlrsvc, with no presence check and no
		/// tracing.
		/// </summary>
		internal int GetMandLSpeed()
		{
			return this.mCtlrsvc.GetIntAttribute(1384);
		}
		/// <summary>
		/// The presence assert runs before the read, so a missing product-name attribute is
		/// reported through Dus before GetStringAttribute is called.
		/// </summary>
		public string GetProductPresentationName()
		{
			Dus.Trace2("GetProductPresentationName ");
			Dus.Assert(this.mResourceSystemSettings.HasAttribute(PersistTypes.Rem.ATTR_PRODUCT_NAME), "ATTR_PRODUCT_NAME not found");
			string presentationName = this.mResourceSystemSettings.GetStringAttribute(PersistTypes.Rem.ATTR_PRODUCT_NAME);
			Dus.Trace2("GetProductPresentationName: " + presentationName);
			return presentationName;
		}
		/// <summary>
		/// Same pattern as GetProductPresentationName, but reads the separate attribute meant for
		/// the external interface, so the two names can differ.
		/// </summary>
		public string GetProductPresentationNameExternalInterface()
		{
			Dus.Trace2("GetProductPresentationNameExternalInterface ");
			Dus.Assert(this.mResourceSystemSettings.HasAttribute(PersistTypes.Rem.ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE), "ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE not found");
			string presentationName = this.mResourceSystemSettings.GetStringAttribute(PersistTypes.Rem.ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE);
			Dus.Trace2("GetProductPresentationNameExternalInterface: " + presentationName);
			return presentationName;
		}
		/// <summary>
		/// Prefers attribute 872 and falls back to attribute 127 only when 872 is absent. The
		/// string is returned unchanged, so a stored "0" comes back as "0". GetSerialnumberInDigits
		/// uses the same two attributes in the same order.
		/// </summary>
		public string GetSerialNumber()
		{
			Dus.Trace2("GetSerialNumber ");
			string text;
			if (this.mResSystemConfig.HasAttribute(872))
			{
				text = this.mResSystemConfig.GetStringAttribute(872);
			}
			else
			{
				text = this.mResSystemConfig.GetStringAttribute(127);
			}
			Dus.Trace2("GetSerialNumber: " + text);
			return text;
		}
		/// <summary>
		/// Asserts that the attribute is present in the services settings resource, then returns it
		/// as stored.
		/// </summary>
		public string GetControllerHardwareHash()
		{
			Dus.Trace2("GetSerialNumber ");
			Dus.Assert(this.mResourceServicesSettings.HasAttribute(1378), "ATTR_CONTROLLER_HARDWARE_HASH missing");
			string stringAttribute = this.mResourceServicesSettings.GetStringAttribute(1378);
			Dus.Trace2("HW Hash: " + stringAttribute);
			return stringAttribute;
		}
		/// <summary>
		/// Converts the serial number to an int, and adds the product-specific SerialNumberPrefix
		/// only when attribute 872 holds a value other than "0".
		/// </summary>
		public int GetSerialnumberInDigits()
		{
			if (this.mResSystemConfig.HasAttribute(872))
			{
				string stringAttribute = this.mResSystemConfig.GetStringAttribute(872);
				// The comparison is an exact string match, so only the literal "0" skips the
				// prefix. A value such as "00" still goes through the prefixed branch.
				if (stringAttribute != "0")
				{
					// GetProductName runs here, so its assert and its Dus.Fatal on an unknown
					// product code can fire from this call.
					return PersistClient.SerialStringToNumber(stringAttribute) + this.SerialNumberPrefix(this.GetProductName());
				}
				Dus.Trace2("Serial number in string is 0, returning int version of it.");
				// A stored "0" is still passed through SerialStringToNumber rather than returned
				// as a literal 0, so the conversion alone decides the result.
				return PersistClient.SerialStringToNumber(stringAttribute);
			}
			else
			{
				Dus.Trace2("Serial number in string not set yet, returning int version.");
				// The fallback attribute is parsed with int.Parse, which throws FormatException
				// for non-numeric text and OverflowException for values outside the int range. No
				// prefix is added on this path.
				return int.Parse(this.mResSystemConfig.GetStringAttribute(127));
			}
		}
		/// <summary>
		/// Reads the controller serial number with no presence check, unlike GetSerialNumber, which
		/// has a fallback attribute.
		/// </summary>
		public string GetControllerSerialNumber()
		{
			Dus.Trace2("GetControllerSerialNumber: ");
			string controllerSerialNumber = this.mResSystemConfig.GetStringAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_CONTROLLER_SERIAL_NO);
			Dus.Trace2("GetControllerSerialNumber: " + controllerSerialNumber);
			return controllerSerialNumber;
		}
		/// <summary>
		/// Reads the simulator flag directly, with no presence check before the read.
		/// </summary>
		public bool GetIsDeviceSimulator()
		{
			Dus.Trace2("GetIsDeviceSimulator: ");
			bool isDeviceSimulator = this.mResSystemConfig.GetBooleanAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_IS_DEVICE_SIMULATOR);
			Dus.Trace2("GetIsDeviceSimulator: " + isDeviceSimulator.ToString());
			return isDeviceSimulator;
		}
		/// <summary>
		/// Maps the persisted product code (attribute 222 of the system settings) onto the
		/// ProductName enum used by configuration.
		/// </summary>
		public ProductName GetProductName()
		{
			Dus.Assert(this.mResourceSystemSettings.HasAttribute(222), "");
			// ARCHITECT_FRAME is the preset result, so it is returned if the default branch's
			// Dus.Fatal hands control back.
			ProductName result = ProductName.ARCHITECT_FRAME;
			PersistTypes.RemProductEnum intAttribute = (PersistTypes.RemProductEnum)this.mResourceSystemSettings.GetIntAttribute(222);
			switch (intAttribute)
			{
			case PersistTypes.RemProductEnum.ARCHITECT_FRAME:
				result = ProductName.ARCHITECT_FRAME;
				break;
			case PersistTypes.RemProductEnum.ARCHITECT_REPRO:
				result = ProductName.ARCHITECT_REPRO;
				break;
			case PersistTypes.RemProductEnum.ARCHITECT_INKJET_T_100:
				result = ProductName.ARCHITECT_INKJET_T_100;
				break;
			case PersistTypes.RemProductEnum.ARCHITECT_INKJET_T_200:
				result = ProductName.ARCHITECT_INKJET_T_200;
				break;
			case PersistTypes.RemProductEnum.ARCHITECT_INKJET_T_300:
				result = ProductName.ARCHITECT_INKJET_T_300;
				break;
			case PersistTypes.RemProductEnum.ARCHITECT_INKJET_T_400:
				result = ProductName.ARCHITECT_INKJET_T_400;
				break;
			// Several persisted codes map to the same ProductName value, and some map to a value
			// with a different name. Callers therefore cannot recover the persisted code from the
			// result.
			case PersistTypes.RemProductEnum.IXVERA_PLOTWAVE300:
				result = ProductName.IXVERA_PLOTWAVE300;
				break;
			case PersistTypes.RemProductEnum.IXVERA_PLOTWAVE350:
				result = ProductName.IXVERA_PLOTWAVE300;
				break;
			case PersistTypes.RemProductEnum.IXVERA_BIZ_HUB_5U:
				result = ProductName.IXVERA_PLOTWAVE300;
				break;
			case PersistTypes.RemProductEnum.ARCHITECT_INKJET_T_150:
				result = ProductName.INKJET_PLOTTER_150;
				break;
			case PersistTypes.RemProductEnum.LAB_SCAN_400:
				result = ProductName.LAB_SCAN_360;
				break;
			case PersistTypes.RemProductEnum.ARCHITECT_INKJET_T_500:
				result = ProductName.ARCHITECT_INKJET_T_500;
				break;
			case PersistTypes.RemProductEnum.IXVERA_PLOTWAVE_330:
				result = ProductName.IXVERA_PLOTWAVE_330;
				break;
			case PersistTypes.RemProductEnum.IXVERA_PLOTWAVE_360:
				result = ProductName.IXVERA_PLOTWAVE_360;
				break;
			case PersistTypes.RemProductEnum.COMBINED_PRINT_SCAN_SERVICE:
				result = ProductName.COMBINED_PRINT_SCAN_SERVICE;
				break;
			case PersistTypes.RemProductEnum.ScanRobot:
				result = ProductName.ScanRobot;
				break;
			case PersistTypes.RemProductEnum.LBS_350i:
				result = ProductName.LBS_350i;
				break;
			case PersistTypes.RemProductEnum.LBS_380i:
				result = ProductName.IXVERA_PW370;
				break;
			case PersistTypes.RemProductEnum.PW_W8400:
				result = ProductName.PW_W8400;
				break;
			case PersistTypes.RemProductEnum.PW_W8100:
				result = ProductName.PW_W8100;
				break;
			case PersistTypes.RemProductEnum.PW_W2400:
				result = ProductName.PW_W2400;
				break;
			case PersistTypes.RemProductEnum.PW_W2100:
				result = ProductName.PW_W2100;
				break;
			case PersistTypes.RemProductEnum.PW_W6400:
				result = ProductName.PW_W6400;
				break;
			case PersistTypes.RemProductEnum.PW_W6200:
				result = ProductName.PW_W6200;
				break;
			case PersistTypes.RemProductEnum.PW_TM350:
				result = ProductName.PW_TM350;
				break;
			case PersistTypes.RemProductEnum.PW_TM370:
				result = ProductName.PW_TM370;
				break;
			case PersistTypes.RemProductEnum.PW_TMLT25:
				result = ProductName.PW_TMLT25;
				break;
			case PersistTypes.RemProductEnum.PW_TMLT30:
				result = ProductName.PW_TMLT30;
				break;
			case PersistTypes.RemProductEnum.PW_TML350:
				result = ProductName.PW_TML350;
				break;
			case PersistTypes.RemProductEnum.PW_TML370:
				result = ProductName.PW_TML370;
				break;
			case PersistTypes.RemProductEnum.HERDUS:
				result = ProductName.HERDUS;
				break;
			case PersistTypes.RemProductEnum.LBS_3xx:
				result = ProductName.LBS_3xx;
				break;
			case PersistTypes.RemProductEnum.LBS_3_Entry:
				result = ProductName.LBS_3_Entry;
				break;
			case PersistTypes.RemProductEnum.LBS_380:
				result = ProductName.IXVERA_LBS380;
				break;
			case PersistTypes.RemProductEnum.PW_M450:
				result = ProductName.PW_M450;
				break;
			case PersistTypes.RemProductEnum.EM10:
				result = ProductName.EM10;
				break;
			// Any code with no case here, including a new code added to RemProductEnum, reaches
			// Dus.Fatal with the raw value in the message.
			default:
				Dus.Fatal("Unknown product name: " + intAttribute);
				break;
			}
			Dus.Trace2("product name: " + result);
			return result;
		}
		/// <summary>
		/// Asserts that the machine-type attribute is present, then returns it as the configuration
		/// type string.
		/// </summary>
		public string GetConfigType()
		{
			Dus.Trace2("GetConfigType: ");
			Dus.Assert(this.mResSystemConfig.HasAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_MACHINE_TYPE), "ATTR_CONFIG_TYPE not found");
			string configType = this.mResSystemConfig.GetStringAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_MACHINE_TYPE);
			Dus.Trace2("GetConfigType: " + configType);
			return configType;
		}
		/// <summary>
		/// Resolves the SNMP settings child resource of mResourceRemCtrlSettings by path, then
		/// reads its read-community string.
		/// </summary>
		public string GetSnmpReadCommunity()
		{
			Dus.Trace2("GetSnmpReadCommunity: ");
			bool found;
			IResource snmpSettings = this.mResourceRemCtrlSettings.GetChildResourceByPath("RES_SNMP_SETTINGS", out found);
			// The found flag is checked only by the assert. If Dus.Assert returns on failure, the
			// next line still uses snmpSettings.
			Dus.Assert(found, "RES_SNMP_SETTINGS not found");
			string readCommunity = snmpSettings.GetStringAttribute(368);
			Dus.Trace2("GetSnmpReadCommunity: " + readCommunity);
			return readCommunity;
		}
		/// <summary>
		/// Reads the persisted language code and converts it with the static table
		/// mRem2ConfigLanguage. A code must have an entry in that table for the lookup to succeed.
		/// </summary>
		public Language GetSystemLanguage()
		{
			Dus.Trace2("GetSystemLanguage: ");
			Dus.Assert(this.mResourceSystemSettings.HasAttribute((int)PersistTypes.RemSYSTEMSETTINGS_ATTR.ATTR_LANGUAGE), "ATTR_SYSTEM_LANGUAGE not found");
			PersistTypes.RemLanguageEnum remLanguage = (PersistTypes.RemLanguageEnum)this.mResourceSystemSettings.GetIntAttribute((int)PersistTypes.RemSYSTEMSETTINGS_ATTR.ATTR_LANGUAGE);
			Dus.Trace2("GetSystemLanguage: " + remLanguage);
			return PersistClient.mRem2ConfigLanguage[remLanguage];
		}
		/// <summary>
		/// Reads the vendor name attribute from the system config with no presence check.
		/// </summary>
		public string GetVendorPresentationName()
		{
			Dus.Trace2("GetVendorPresentationName: ");
			string vendorName = this.mResSystemConfig.GetStringAttribute(570);
			Dus.Trace2("GetVendorPresentationName: " + vendorName);
			return vendorName;
		}
		/// <summary>
		/// Asserts that the attribute is present, then returns the stored printer location
		/// unchanged.
		/// </summary>
		public string GetPrinterLocation()
		{
			Dus.Trace2("GetPrinterLocation ");
			Dus.Assert(this.mResSystemConfig.HasAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_PRINTER_LOCATION), "ATTR_PRINTER_LOCATION not found");
			string location = this.mResSystemConfig.GetStringAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_PRINTER_LOCATION);
			Dus.Trace2("GetPrinterLocation: " + location);
			return location;
		}
		/// <summary>
		/// Asserts that the attribute is present, then returns the stored flag that marks whether
		/// autoconfiguration still has to run.
		/// </summary>
		public bool GetAutoconfigurationNeeded()
		{
			Dus.Trace2("GetAutoconfigurationNeeded ");
			Dus.Assert(this.mResSystemConfig.HasAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_AUTOCONFIG_NEEDED), "ATTR_AUTOCONFIG_NEEDED not found");
			bool autoconfigNeeded = this.mResSystemConfig.GetBooleanAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_AUTOCONFIG_NEEDED);
			Dus.Trace2("GetAutoconfigurationNeeded: " + autoconfigNeeded.ToString());
			return autoconfigNeeded;
		}
		/// <summary>
		/// Resolves the system config resource through the session by path on every call, instead
		/// of using mResSystemConfig. A missing attribute yields false and is not traced.
		/// </summary>
		public bool GetColorGripPresent()
		{
			Dus.Trace2("GetColorGripPresent ");
			bool result = false;
			bool found;
			IResource resSystemConfig = this.mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG", out found);
			Dus.Assert(found, "RES_SYSTEMCONFIG not found");
			if (resSystemConfig.HasAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_COLOR_GRIP_PRESENT))
			{
				result = resSystemConfig.GetBooleanAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_COLOR_GRIP_PRESENT);
				Dus.Trace2("GetColorGripPresent: " + result.ToString());
			}
			return result;
		}
		/// <summary>
		/// Writes the flag only when attribute 809 already exists on the resource. Otherwise the
		/// call does nothing, so it cannot create the attribute.
		/// </summary>
		public void setMicrPresent(bool present)
		{
			bool found;
			IResource resSystemConfig = this.mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG", out found);
			Dus.Assert(found, "RES_SYSTEMCONFIG not found");
			if (resSystemConfig.HasAttribute(809))
			{
				Dus.Trace2("setMicrPresent: " + present.ToString());
				resSystemConfig.SetBooleanAttribute(809, present);
			}
		}
		/// <summary>
		/// Reads the flag that setMicrPresent writes, from the same path and attribute. It returns
		/// false when the attribute is absent, so a missing attribute and a stored false look the
		/// same to the caller.
		/// </summary>
		public bool getMicrPresent()
		{
			bool result = false;
			bool found;
			IResource resSystemConfig = this.mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG", out found);
			Dus.Assert(found, "RES_SYSTEMCONFIG not found");
			if (resSystemConfig.HasAttribute(809))
			{
				result = resSystemConfig.GetBooleanAttribute(809);
				Dus.Trace2("getMicrPresent: " + result.ToString());
			}
			return result;
		}
		/// <summary>
		/// Reads a billing-counter option from the device proxy settings by path. There is no
		/// attribute presence check, only an assert that the resource was found.
		/// </summary>
		public bool GetCountDuplexAsSimplex()
		{
			Dus.Trace2("GetCountDuplexAsSimplex ");
			bool result = false;
			bool found;
			IResource resListBillingCounters = this.mPersistServerSession.GetResourceByPath("RES_DVCPRX_SETTINGS/RES_LIST_BILLING_COUNTERS", out found);
			Dus.Assert(found, "RES_LIST_BILLING_COUNTERS not found");
			result = resListBillingCounters.GetBooleanAttribute((int)PersistTypes.RemDPRX_SYSTEMSETTINGS_ATTR.ATTR_COUNT_DUPLEX_AS_SIMPLEX);
			Dus.Trace2("GetCountDuplexAsSimplex: " + result.ToString());
			return result;
		}
		/// <summary>
		/// Same lookup as GetCountDuplexAsSimplex, but for a different counting option. The initial
		/// true is replaced by the value read.
		/// </summary>
		public bool GetCountLargeAsMedium()
		{
			Dus.Trace2("GetCountLargeAsMedium ");
			bool result = true;
			bool found;
			IResource resListBillingCounters = this.mPersistServerSession.GetResourceByPath("RES_DVCPRX_SETTINGS/RES_LIST_BILLING_COUNTERS", out found);
			Dus.Assert(found, "RES_LIST_BILLING_COUNTERS not found");
			result = resListBillingCounters.GetBooleanAttribute((int)PersistTypes.RemDPRX_SYSTEMSETTINGS_ATTR.ATTR_COUNT_LARGE_AS_MEDIUM);
			Dus.Trace2("GetCountLargeAsMedium: " + result.ToString());
			return result;
		}
		/// <summary>
		/// Unlike most getters here, a missing engine-generation attribute is not an error: the
		/// method returns UNDEFINED without asserting.
		/// </summary>
		public EngineGeneration GetEngineGenerationType()
		{
			Dus.Trace2("GetEngineGenerationType ");
			EngineGeneration result = EngineGeneration.UNDEFINED;
			if (this.mResSystemConfig.HasAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_ENGINE_GENERATION))
			{
				PersistTypes.RemEngineGenerationEnum remEngineGeneration = (PersistTypes.RemEngineGenerationEnum)this.mResSystemConfig.GetIntAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_ENGINE_GENERATION);
				switch (remEngineGeneration)
				{
				case PersistTypes.RemEngineGenerationEnum.ENGINE_UNDEFINED:
					result = EngineGeneration.UNDEFINED;
					break;
				case PersistTypes.RemEngineGenerationEnum.ENGINE_GEN_1:
					result = EngineGeneration.GEN_1;
					break;
				case PersistTypes.RemEngineGenerationEnum.ENGINE_GEN_2:
					result = EngineGeneration.GEN_2;
					break;
				case PersistTypes.RemEngineGenerationEnum.ENGINE_GEN_3:
					result = EngineGeneration.GEN_3;
					break;
				// An unrecognised code is reported through Dus.Fatal under the start-up debug
				// category. If Fatal returns, the result stays UNDEFINED.
				default:
					Dus.Fatal("Unknown RemEngineGenerationEnum value" + remEngineGeneration, Dus.SDSCat.SDSC_DEBUG_START_UP_CODE);
					break;
				}
			}
			Dus.Trace2("GetEngineGenerationType: " + result);
			return result;
		}
		/// <summary>
		/// Asserts that the attribute is present, then returns the stored software-upgrade
		/// permission flag.
		/// </summary>
		public bool IsUpgradingAllowed()
		{
			Dus.Trace2("IsUpgradingAllowed ");
			Dus.Assert(this.mResSystemConfig.HasAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_SW_UPGRADE_ALLOWED), "ATTR_UPGRADING_ALLOWED not found");
			bool upgradingAllowed = this.mResSystemConfig.GetBooleanAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_SW_UPGRADE_ALLOWED);
			Dus.Trace2("IsUpgradingAllowed: " + upgradingAllowed.ToString());
			return upgradingAllowed;
		}
		/// <summary>
		/// Reads the UI type code from the services settings and converts it with the static table
		/// mRem2ConfigConsole, in the same way GetSystemLanguage converts languages.
		/// </summary>
		public ConsoleType GetConsoleType()
		{
			Dus.Trace2("GetConsoleType");
			Dus.Assert(this.mResourceServicesSettings.HasAttribute((int)PersistTypes.RemSI_SERVICES_SETTINGS_ATTR.ATTR_UI_TYPE), "ATTR_CONSOLE_TYPE not found");
			PersistTypes.RemConsoleTypeEnum remConsoleType = (PersistTypes.RemConsoleTypeEnum)this.mResourceServicesSettings.GetIntAttribute((int)PersistTypes.RemSI_SERVICES_SETTINGS_ATTR.ATTR_UI_TYPE);
			Dus.Trace2("GetConsoleType: " + remConsoleType);
			return PersistClient.mRem2ConfigConsole[remConsoleType];
		}
		/// <summary>
		/// Only a stored integer of exactly 1 selects BETA. Any other value, such as 0 or 2, leaves
		/// the result at PROD.
		/// </summary>
		public AutoconfigEnvironment GetAutoconfigEnvironment()
		{
			Dus.Trace2("GetAutoconfigEnvironment ");
			Dus.Assert(this.mResSystemConfig.HasAttribute(PersistTypes.PersistConst.ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT), "ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT not found");
			AutoconfigEnvironment result = AutoconfigEnvironment.PROD;
			if (this.mResSystemConfig.GetIntAttribute(PersistTypes.PersistConst.ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT) == 1)
			{
				result = AutoconfigEnvironment.BETA;
			}
			Dus.Trace2("GetAutoconfigEnvironment: " + result);
			return result;
		}
		/// <summary>
		/// Maps the persisted brand code onto Brand after asserting that the attribute exists.
		/// </summary>
		public Brand GetBrand()
		{
			Dus.Trace2("GetBrand");
			Dus.Assert(this.mResSystemConfig.HasAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_BRAND), "ATTR_BRAND not found");
			// BETA is the preset result, so it is returned if Dus.Fatal in the default branch
			// hands control back.
			Brand result = Brand.BETA;
			PersistTypes.RemBrandEnum remBrand = (PersistTypes.RemBrandEnum)this.mResSystemConfig.GetIntAttribute((int)PersistTypes.RemSI_SYSTEMCONFIG_ATTR.ATTR_BRAND);
			switch (remBrand)
			{
			case PersistTypes.RemBrandEnum.BRAND_IXVERA:
				result = Brand.IXVERA;
				break;
			case PersistTypes.RemBrandEnum.BRAND_QUATENEX:
				result = Brand.QUATENEX;
				break;
			case PersistTypes.RemBrandEnum.BRAND_BETA:
				result = Brand.BETA;
				break;
			default:
				Dus.Fatal("Unknown RemBrandEnum value" + remBrand, Dus.SDSCat.SDSC_DEBUG_START_UP_CODE);
				break;
			}
			Dus.Trace2("GetBrand: " + result);
			return result;
		}
	}
}
