// Stand-in for the maker's persistence schema Ixvera.ctlrsvc.Persist.Types and Ixvera.ctlrsvc.Persist.Core:
// the ids of resources and attributes and the enums of their values. Numbers that the service
// writes as literals keep those values; an attribute that one file writes under one name and another
// reads under another name has one id.
using Ixvera.IFace.Persisti;

namespace Ixvera.ctlrsvc.Persist.Types
{
	public static class Rem
	{
		// resources
		public const int RES_CTLRSVC_SETTINGS = 1;
		public const int RES_PRODUCT_DEFINES = 2;
		public const int RES_CONNECTOR_CTRL_NAMES = 3;
		public const int RES_SERVICES_SETTINGS = 4;
		public const int RES_MODULE = 10;
		public const int RES_LIST_OUTPUT_OPTIONS = 11;
		public const int RES_OUTPUT_DEVICE = 12;
		public const int RES_LIST_INPUTS = 13;
		public const int RES_INPUTTRAY = 14;
		// attributes
		public const int ATTR_PRODUCT_NAME = 220;
		public const int ATTR_PRODUCT_NAME_EXTERNAL_INTERFACE = 221;
		public const int ATTR_PRODUCT_DEFINE_ADDITIONAL_NAME = 223;
		public const int ATTR_PRODUCT_FAMILY_TYPE = 224;
		public const int ATTR_VERSION_NUMBER = 300;
		public const int ATTR_RELEASE_NUMBER = 301;
		public const int ATTR_LEVEL_NUMBER = 302;
		public const int ATTR_PATCH_NUMBER = 303;
		public const int ATTR_MODULE_NAME = 310;
		public const int ATTR_REM_MODULE_VERSION_TYPE = 311;
		public const int ATTR_OUTPUT_DEVICE_NAME = 312;
		public const int ATTR_KOS_PHONE_NUMBER = 320;
		public const int ATTR_IXVERA_PHONE_NUMBER = 321;
		public const int ATTR_SAS_PHONE_NUMBER = 322;
	}

	public static class PersistConst
	{
		public const string SEPARATOR = "/";
		public const string RES_CTLRSVC_SETTINGS = "RES_CTLRSVC_SETTINGS";
		public const string RES_DDI_INFO = "RES_DDI_INFO";
		public const string RES_DLL_VERION = "RES_DLL_VERION";
		public const string RES_FW_VERION = "RES_FW_VERION";
		public const int RES_ENGINE_INDEPENDENT = 20;
		public const int RES_IMAGE_PROCESSING = 21;
		public const int RES_MARKER_REGISTRY = 22;
		public const int RES_PAPER_PATH_CONTROL = 23;
		public const int RES_FILL_STACK_TO_MIN = 24;
		public const int RES_COPY_COUNT_DEVICE = 25;
		public const int ATTR_ENABLED = (int)eAttributes.Enabled;
		public const int ATTR_MODULE_NAME = Rem.ATTR_MODULE_NAME;
		public const int ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT = 706;
		public const int ATTR_HAS_HAD_BASE_LICENSE = 400;
		public const int ATTR_M_AND_L_MODE = 401;
		public const int ATTR_R_AND_D_MODE = 402;
		public const int ATTR_FIRST_BOOT = 403;
		public const int ATTR_TYPE_INDEX = 404;
		public const int ATTR_COMPATIBILITY_NAME = 405;
		public const int ATTR_IXVERA_MARKETING_NAME = 406;
		public const int ATTR_IXVERA_MAJOR_VERSION = 407;
		public const int ATTR_IXVERA_MINOR_VERSION = 408;
		public const int ATTR_IXVERA_SVN_VERSION = 409;
		public const int ATTR_MEMORY_SIZE = 410;
		public const int ATTR_IXVERA_CONTACT_PERSON_FOR_SERVICE = 411;
		public const int ATTR_IXVERA_CONTACT_WEBSITE_FOR_SERVICE = 412;
		public const int ATTR_COMPUTER_TYPE = 413;
		public const int ATTR_BITMAP_COMPRESSION_TYPE = 414;
		public const int ATTR_BITMAP_ALIGNMENT = 415;
		public const int ATTR_NORMAL_MAX_TONER_COVERAGE = 416;
		public const int ATTR_GRAPHICS_MAX_TONER_COVERAGE = 417;
		public const int ATTR_TEXT_MAX_TONER_COVERAGE = 418;
		public const int ATTR_SMOOTHING_TARGET_TEXT = 419;
		public const int ATTR_PRINT_SHARPNESS = 420;
		public const int ATTR_THIN_LINE_CONTROL = 421;
		public const int ATTR_IMAGE_COMPRESSION_RATE = 422;
		public const int ATTR_TYPE_OEM = 423;
	}

	public static class ResType
	{
		public const int RESTYPE_MODULE = Rem.RES_MODULE;
		public const int RESTYPE_SOFTWARE_CONFIG = 30;
		public const int RESTYPE_CONFIG_ROOT = 31;
		public const int RESTYPE_MODULE_LIST = 32;
		public const int RESTYPE_SYSTEM_SHARED_DATA = 33;
	}

	public static class ResourceIdentifier
	{
		public const int RES_DEVICE_LICENSE_TYPE = 60;
	}

	public static class AttributeIdentifier
	{
		public const int ATTR_LICENSE_NAME = 550;
	}

	// The software-option tree: its option type, restart flag and feature list under both spellings.
	public enum TagIdEnum { OPTION_TYPE_TAG_Rsvc = 500, OPTIONS_USER_USE_PERIODS_Rsvc = 501, OPTION_ENABLED_FEATURES_TAG_Rsvc = 40 }
	public enum CtlrSvcResourceAttributeType { RESATT_TYPE = TagIdEnum.OPTION_TYPE_TAG_Rsvc, RESATT_NAME = 502, RESATT_LICENSE_ID = 503 }
	public enum CtlrSvcResourceType { RESTYP_CTLRSVC_ENABLED_SW_OPT_FEATURES = TagIdEnum.OPTION_ENABLED_FEATURES_TAG_Rsvc, RESTYP_CTLRSVC_SOFTWARE_OPTION_FEATURE = 41 }

	public enum RemSI_SYSTEMCONFIG_ATTR
	{
		ATTR_SERIAL_NUMBER = 872, ATTR_DEVICE_SERIAL_NUMBER = 127, ATTR_CONTROLLER_SERIAL_NO = 875, ATTR_IS_DEVICE_SIMULATOR = 1388,
		ATTR_MACHINE_TYPE = 429, ATTR_PRINTER_LOCATION = 216, ATTR_AUTOCONFIG_NEEDED = 670, ATTR_BRAND = 671,
		ATTR_COLOR_GRIP_PRESENT = 808, ATTR_ENGINE_GENERATION = 810, ATTR_SW_UPGRADE_ALLOWED = 1181,
		ATTR_FIRST_BOOT = PersistConst.ATTR_FIRST_BOOT, ATTR_CONTACT_PERSON_NO = Rem.ATTR_KOS_PHONE_NUMBER,
		ATTR_LOCAL_SUPPORT_TELEPHONE_NO = Rem.ATTR_IXVERA_PHONE_NUMBER, ATTR_SYSTEM_ADMIN_PHONE_NO = Rem.ATTR_SAS_PHONE_NUMBER,
		ATTR_MEASUREMENT_UNIT = 430, ATTR_HAS_NIP = 432,
	}

	public enum RemSYSTEMSETTINGS_ATTR { ATTR_PRODUCT_NAME = 222, ATTR_LANGUAGE = 94, ATTR_CONTINENT = 95 }
	public enum RemSI_SERVICES_SETTINGS_ATTR { ATTR_UI_TYPE = 431, ATTR_RMCCS_DISABLE_S3_MODE = 433, ATTR_IGNORE_POWERDEVICE = 434 }
	public enum RemDPRX_SYSTEMSETTINGS_ATTR { ATTR_COUNT_DUPLEX_AS_SIMPLEX = 467, ATTR_COUNT_LARGE_AS_MEDIUM = 466 }
	public enum RemSERVICES_SETTINGS_FLD { RES_SI_SOFTWARE_INFO = 34, RES_SOFTWARE_INFO = 35 }

	public enum RemSOFTWARE_ATTR
	{
		ATTR_VERSION_NUMBER = Rem.ATTR_VERSION_NUMBER, ATTR_RELEASE_NUMBER = Rem.ATTR_RELEASE_NUMBER,
		ATTR_LEVEL_NUMBER = Rem.ATTR_LEVEL_NUMBER, ATTR_PATCH_NUMBER = Rem.ATTR_PATCH_NUMBER,
	}

	public enum RemProductFamilyEnum
	{
		PRODUCT_FAMILY_COL112, PRODUCT_FAMILY_OKI_7111, PRODUCT_FAMILY_KACISA, PRODUCT_FAMILY_KACISA_4800, PRODUCT_FAMILY_APOLLO,
		PRODUCT_FAMILY_POSEIDON_7100, PRODUCT_FAMILY_COL1065, PRODUCT_FAMILY_POSEIDON_7200, PRODUCT_FAMILY_INKJET_TAIKAN_M,
		PRODUCT_FAMILY_COL11, PRODUCT_FAMILY_POSEIDON_7200_LITE,
	}

	public enum RemProductEnum
	{
		ARCHITECT_FRAME, ARCHITECT_REPRO, ARCHITECT_INKJET_T_100, ARCHITECT_INKJET_T_150, ARCHITECT_INKJET_T_200,
		ARCHITECT_INKJET_T_300, ARCHITECT_INKJET_T_400, ARCHITECT_INKJET_T_500, IXVERA_PLOTWAVE300, IXVERA_PLOTWAVE350,
		IXVERA_BIZ_HUB_5U, LAB_SCAN_400, IXVERA_PLOTWAVE_330, IXVERA_PLOTWAVE_360, COMBINED_PRINT_SCAN_SERVICE, ScanRobot,
		LBS_350i, LBS_380i, PW_W8400, PW_W8100, PW_W2400, PW_W2100, PW_W6400, PW_W6200, PW_TM350, PW_TM370, PW_TMLT25,
		PW_TMLT30, PW_TML350, PW_TML370, HERDUS, LBS_3xx, LBS_3_Entry, LBS_380, PW_M450, EM10,
		REM_PRODUCT_UNKNOWN, REM_PRODUCT_GREEN_DOLPHIN, REM_PRODUCT_CARMINE_DOLPHIN, REM_PRODUCT_RED_DOLPHIN,
		REM_PRODUCT_WHITE_DOLPHIN, REM_PRODUCT_BLUE_DOLPHIN, REM_PRODUCT_BLACK_DOLPHIN24, REM_PRODUCT_GREEN_DOLPHIN24,
		REM_PRODUCT_CARMINE_DOLPHIN24, REM_PRODUCT_RED_DOLPHIN24, REM_PRODUCT_WHITE_DOLPHIN24, REM_PRODUCT_BLUE_DOLPHIN24,
		REM_PRODUCT_DOLPHIN31_SATURN, REM_PRODUCT_DOLPHIN31_COPIROUTE, REM_PRODUCT_DOLPHIN31, REM_PRODUCT_DOLPHIN32,
		REM_PRODUCT_DOLPHIN32_SATURN, REM_PRODUCT_DOLPHIN32_COPIROUTE, REM_PRODUCT_DOLPHIN42, REM_PRODUCT_DOLPHIN42_SATURN,
		REM_PRODUCT_DOLPHIN42_COPIROUTE, REM_PRODUCT_DOLPHIN52_EXT, REM_PRODUCT_DOLPHIN62_EXT, REM_PRODUCT_DOLPHIN42_EXT,
		REM_PRODUCT_DOLPHIN42_AVALON, REM_PRODUCT_DOLPHIN52_AVALON, REM_PRODUCT_DOLPHIN62_AVALON, REM_PRODUCT_DOLPHIN53,
		REM_PRODUCT_DOLPHIN63, REM_PRODUCT_DOLPHIN43, REM_PRODUCT_DOLPHIN43_HYBRID, REM_PRODUCT_DOLPHIN63_HYBRID,
		REM_PRODUCT_DOLPHIN53_HYBRID, REM_PRODUCT_PINK_DOLPHIN,
		// the shipped printer's product: SetProductName writes it under this name, GetProductName reads ARCHITECT_FRAME
		REM_PRODUCT_BLACK_DOLPHIN = ARCHITECT_FRAME,
	}

	public enum RemBrandEnum
	{
		BRAND_IXVERA, BRAND_QUATENEX, BRAND_BETA,
		REM_BRAND_IXVERA = BRAND_IXVERA, REM_BRAND_DALNEVO = BRAND_QUATENEX, REM_BRAND_DALNEVO_CANADA = BRAND_BETA,
	}

	public enum RemEngineGenerationEnum
	{
		ENGINE_UNDEFINED, ENGINE_GEN_1, ENGINE_GEN_2, ENGINE_GEN_3,
		ENGINE_GENERATION_UNKNOWN = ENGINE_UNDEFINED, NO_SERVICES2 = ENGINE_GEN_1, SERVICES2 = ENGINE_GEN_2, DM276 = ENGINE_GEN_3,
	}

	public enum RemLicenseBindingTypeEnum
	{
		None, Hardware, Hash, SerialNumberAndHardwareHashBinding,
		NoneBinding = None, SerialNumberBinding = Hardware, HardwareHashBinding = Hash,
	}

	// Options 15-40, 55 and 60 are read by number (speed, total counter and PDL licences).
	public enum RemOptionTypeEnum
	{
		OPTION_TYPE_BASE_ENABLED_Rsvc = 100, OPTION_TYPE_SCAN2FILE_ENABLED_Rsvc, OPTION_TYPE_E_SHREDDING_ENABLED_Rsvc,
		OPTION_TYPE_DPLINK_ENABLED_Rsvc, OPTION_TYPE_FONT_JAPANESE_ENABLED_Rsvc, OPTION_TYPE_FONT_CHN_SIMPLIFIED_ENABLED_Rsvc,
		OPTION_TYPE_FONT_CHN_TRADITIONAL_ENABLED_Rsvc, OPTION_TYPE_FONT_KOREAN_ENABLED_Rsvc, OPTION_TYPE_KODAK_TICKET_ENABLED_Rsvc,
		OPTION_TYPE_MULTIPLE_QUEUES_ENABLED_Rsvc, OPTION_TYPE_DOCBOX_ENABLED_Rsvc, OPTION_TYPE_PAGEPROGRAMMING_ENABLED_Rsvc,
		OPTION_TYPE_SCHEDULE_ENABLED_Rsvc, OPTION_TYPE_ACCOUNTING_ENABLED_Rsvc, OPTION_TYPE_STREAMING_ENABLED_Rsvc,
		OPTION_TYPE_BLACK_SHEETS_ENABLED_Rsvc, OPTION_TYPE_MICR_ENABLED_Rsvc, OPTION_TYPE_COLORSCAN_ENABLED_Rsvc,
		OPTION_TYPE_REMOTE_SERVICES_ENABLED_Rsvc, OPTION_TYPE_CONFIGURABLE_POC_ENABLED_Rsvc,
		OPTION_TYPE_CANON_SERVICE_INTEROPERABILITY_ENABLED_Rsvc, OPTION_TYPE_ADVANCED_COLOR_MANAGEMENT_ENABLED_Rsvc,
		OPTION_TYPE_TP_IPDSPDF_ENABLED_Rsvc, OPTION_TYPE_APPE_PRT_PROCESSING_ENABLED_Rsvc, OPTION_TYPE_EXTENDED_KOM_ENABLED_Rsvc,
		OPTION_TYPE_REGION_CN_ENABLED_Rsvc, OPTION_TYPE_REGION_KR_ENABLED_Rsvc, OPTION_TYPE_INTEGRITY_CHECK_ENABLED_Rsvc,
		OPTION_TYPE_MC_REMOTE_MANAGER_ENABLED_Rsvc, OPTION_TYPE_VPAC_ENABLED_Rsvc, OPTION_TYPE_TUNABLE_PROCESS_ENABLED_Rsvc,
		OPTION_TYPE_MO7INK_ENABLED_Rsvc, OPTION_TYPE_ROLLPLANNER_ENABLED_Rsvc, OPTION_TYPE_EDK_ENABLED_Rsvc,
		OPTION_TYPE_PIN_CURING_ENABLED_Rsvc, ROT_OTHER_PRODUCT_OPTIONS_RESET_BILLING_COUNTERS,
	}

	public enum RemContinentEnum { REM_CONTINENT_NORTH_AMERICA, REM_CONTINENT_EUROPE, REM_CONTINENT_ASIA, REM_CONTINENT_CENTRAL_SOUTH_AMER }
	public enum RemMeasurementUnitEnum { REM_UNIT_METRIC, REM_UNIT_IMPERIAL }
	public enum RemDepositionEnum { REM_DEPOSITION_FACEDOWN, REM_DEPOSITION_FACEUP, REM_DEPOSITION_DEVICE_DEPENDENT }
	public enum RemSheetFeedEdgeEnum { RemSheetFeedLongEdge, RemSheetFeedShortEdge, RemStackerSideFeedEdge, RemSheetFeedAppend }
	public enum RemProcessingOrderEnum { RemProcessFaceDown, RemProcessFaceUp, RemProcessLastFaceDown }

	public enum RemOrientationEnum
	{
		RemOrientationPortrait, RemOrientationPortraitRotated180, RemOrientationLandscape, RemOrientationLandscapeRotated90,
		RemOrientationLandscapeRotated270, RemOrientationDefault,
	}

	public enum RemProductLicenseTypeEnum { FlexLM, Codemeter }
	public enum RemUserNameEnum { Custom }

	// Used by number only.
	public enum RemLanguageEnum { }
	public enum RemConsoleTypeEnum { }
	public enum RemBitmapCompressionTypeEnum { }
	public enum RemSmoothingTargetTextEnum { }
	public enum RemPrintSharpnessEnum { }
	public enum RemThinLineControlEnum { }
	public enum RemImageCompressionRateEnum { }
	public enum RemErrorRecoveryStrategyEnum { }
	public enum RemTypeOEMEnum { }
	public enum RemTypeSfdEnum { }
}

namespace Ixvera.ctlrsvc.Persist.Core
{
	public static class PersistProperties
	{
		public static AttributeProperties CreateDefaultAttributeProperties(AccessType access, BackupType backup, bool temporary, bool dynamicList)
		{
			return new AttributeProperties { Access = access, Backup = backup };
		}

		public static ResourceProperties CreateDefaultResourceProperties(bool temporary, bool dynamicList)
		{
			return new ResourceProperties { Temporary = temporary, DynamicList = dynamicList };
		}
	}
}
