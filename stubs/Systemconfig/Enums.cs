// Stand-in for the enums of the maker's interface package Ixvera.IFace.Systemconfig (the config
// service's client interface). The service spells several of them in more than one way; where
// one file sets a value under one spelling and another reads it under another, the second spelling
// is written as an alias of the first.
namespace Ixvera.IFace.Systemconfig
{
	public enum ProductName
	{
		PRODUCTNAME_IMAGEPRESS_C8000VP, PRODUCTNAME_IMAGEPRESS_C10000VP, PRODUCTNAME_VARIOPRINT_120_HS, PRODUCTNAME_VARIOPRINT_135,
		PRODUCTNAME_VARIOPRINT_130_HS, PRODUCTNAME_VARIOPRINT_140, PRODUCTNAME_VARIOPRINT_115_HS, PRODUCTNAME_VARIOPRINT_110,
		PRODUCTNAME_VARIOPRINT_6160, PRODUCTNAME_VARIOPRINT_6200, PRODUCTNAME_VARIOPRINT_6250, PRODUCTNAME_VARIOPRINT_6320,
		PRODUCTNAME_VARIOPRINT_6180, PRODUCTNAME_VARIOPRINT_6220, PRODUCTNAME_VARIOPRINT_6270, PRODUCTNAME_VARIOPRINT_6330,
		PRODUCTNAME_IMAGEPRESS_C600, PRODUCTNAME_IMAGEPRESS_C700, PRODUCTNAME_IMAGEPRESS_C800, PRODUCTNAME_IMAGEPRESS_C650,
		PRODUCTNAME_IMAGEPRESS_C750, PRODUCTNAME_IMAGEPRESS_C850, PRODUCTNAME_IMAGEPRESS_C702, PRODUCTNAME_IMAGEPRESS_C802,
		PRODUCTNAME_IMAGEPRESS_C902, PRODUCTNAME_VARIOPRINT_I200, PRODUCTNAME_VARIOPRINT_I300, PRODUCTNAME_COLORADO_1640,
		PRODUCTNAME_COLORADO_3250, PRODUCTNAME_IMAGEPRESS_C8010VP, PRODUCTNAME_IMAGEPRESS_C10010VPS, PRODUCTNAME_IMAGEPRESS_C6010VPS,
		PRODUCTNAME_IMAGEPRESS_C7010VPS, PRODUCTNAME_IMAGEPRESS_C6010S,
		ARCHITECT_REPRO, ARCHITECT_INKJET_T_100, ARCHITECT_INKJET_T_200, ARCHITECT_INKJET_T_300, ARCHITECT_INKJET_T_400,
		ARCHITECT_INKJET_T_500, IXVERA_PLOTWAVE300, INKJET_PLOTTER_150, LAB_SCAN_360, IXVERA_PLOTWAVE_330, IXVERA_PLOTWAVE_360,
		COMBINED_PRINT_SCAN_SERVICE, ScanRobot, LBS_350i, IXVERA_PW370, PW_W8400, PW_W8100, PW_W2400, PW_W2100, PW_W6400, PW_W6200,
		PW_TM350, PW_TM370, PW_TMLT25, PW_TMLT30, PW_TML350, PW_TML370, HERDUS, LBS_3xx, LBS_3_Entry, IXVERA_LBS380, PW_M450, EM10,
		GreenDolphin, CarmineDolphin, RedDolphin, WhiteDolphin, BlueDolphin, BlackDolphin24, GreenDolphin24, CarmineDolphin24,
		RedDolphin24, WhiteDolphin24, BlueDolphin24, Dolphin31Saturn, Dolphin31Copiroute, Dolphin31, Dolphin32, Dolphin32Saturn,
		Dolphin32Copiroute, Dolphin42, Dolphin42Saturn, Dolphin42Copiroute, Dolphin52Ext, Dolphin62Ext, Dolphin42Ext,
		Dolphin42Avalon, Dolphin52Avalon, Dolphin62Avalon, Dolphin53, Dolphin63, Dolphin43, Dolphin43Hybrid, Dolphin63Hybrid,
		Dolphin53Hybrid, PinkDolphin,
		Seneca, SenecaPro, Seneca120, SenecaPro120, Seneca130, SenecaPro130, Seneca140, SenecaPro140,
		Device120, SenecaSpeed120, Encore120, SenecaSpeed130, Encore130, PrimeLink130, PrimeLink155,
		CPWG1K, CPWG1KC, CPWG1KM, CPWG1KY, CPWG2K, CPWG2K_PLUS, CPWG2KC, GEMINI2141, GEMINI2151,
		SW1F, SW1FC, SW1FM, SW2F, SW2FC, SW2FM, SW3F, SW3FC, SW3FM, SW6F, SW6FC, SW9KF, SW9KFC,
		// the shipped printer's product (a speed-type Seneca below 115 ppm), as each file spells it
		SenecaSpeed110 = PRODUCTNAME_VARIOPRINT_110,
		BlackDolphin = PRODUCTNAME_VARIOPRINT_110,
		ARCHITECT_FRAME = PRODUCTNAME_VARIOPRINT_110,
	}

	public enum FamilyType
	{
		FAMILYTYPE_IMAGEPRESS, FAMILYTYPE_VARIOPRINT, FAMILYTYPE_VARIOPRINT_I_SERIES, FAMILYTYPE_VARIOPRINT_I_SERIES_4800,
		FAMILYTYPE_VARIOPRINT_6000, FAMILYTYPE_IMAGEPRESS_V, FAMILYTYPE_IMAGEPRESS_VP, FAMILYTYPE_IMAGEPRESS_VPS,
		FAMILYTYPE_COLORADO, FAMILYTYPE_IMAGEPRESS42x, FAMILYTYPE_IMAGEPRESS_VPC,
		typeA, typeBX008, typeBX015, typeBXYZ, typeIPRC, typeIPRCxxxxx01, typeIPRCxxxxxxFF, typeIPRCxxxxxxGG, typeIPRCxxxxxxHH,
		FamilyTypeSeneca2, FamilyTypeLegacy, FamilyTypeColoRado, FamilyTypeLisblon, FamilyTypeLions, FamilyTypeTracerotti,
		FamilyTypePulp, FamilyTypeElvis, FamilyTypeMontblanc, IDPro, NASA,
		// the shipped printer's family (the VarioPrint speed family, VPxxxE engines, Everest speeds 110-140), as each file spells it
		typeE = FAMILYTYPE_VARIOPRINT,
		FamilyTypeSeneca = FAMILYTYPE_VARIOPRINT,
		Everest = FAMILYTYPE_VARIOPRINT,
	}

	public enum Brand { IXVERA, QUATENEX, BETA, Ixvera = IXVERA, Dalnevo = QUATENEX, Dalnevo_Canada = BETA }

	public enum EngineGeneration
	{
		UNDEFINED, GEN_1, GEN_2, GEN_3,
		Unknown = UNDEFINED, NoServices2 = GEN_1, Services2 = GEN_2, Dm276 = GEN_3,
		UNKNOWN = UNDEFINED, VPI = GEN_1, VPI2 = GEN_2, VPI3 = GEN_3,
	}

	public enum AutoconfigEnvironment { PROD, BETA, ProductionEnvironment = PROD, TestEnvironment = BETA }

	// values 0-24; only the first and the last two are named
	public enum ExternalFinisherType { ExFinisherPostPress = 0, FreeForUse_DFE = 23, FreeForUse_OLF = 24 }

	// values 0-4; persistence's "none" (0) maps to 4
	public enum ExternalSheetFinisherType { NONE = 4 }

	public enum RecoveryStrategy { OFF = 0 }

	// Used by number only.
	public enum Language { }
	public enum ConsoleType { }
	public enum BitmapFormat { }
	public enum SmoothingTargetText { }
	public enum PrintSharpness { }
	public enum ThinLineControl { }
	public enum ImageCompression { }
	public enum MeasurementUnit { Metric, Imperial }
	public enum Continent { NorthAmerica, Europe, Other }

	// The persistence client reads an unset preference as FACE_UNDEFINED, FeedLeadingShortEdgeFirst,
	// ImageTopRight and FaceDown: those are the *Undefined values that ConfigServer tests for. The config
	// service's own names come first: they are the names that ToString gives and the settings parse.
	public enum FaceDirection
	{
		FaceDirectionFaceUp, FaceDirectionFaceDown, FaceDirectionUndefined, invalid,
		FACE_UP = FaceDirectionFaceUp, FACE_DOWN = FaceDirectionFaceDown, FACE_UNDEFINED = FaceDirectionUndefined,
	}

	public enum FeedDirection
	{
		FeedDirectionUndefined, FeedDirectionLef, FeedDirectionSef,
		FeedLeadingShortEdgeFirst = FeedDirectionUndefined, FeedLeadingLongEdgeFirst = FeedDirectionLef,
		FeedLeadingStackerSideEdgeFirst = FeedDirectionSef, shortEdge = FeedDirectionSef,
	}

	public enum HeaderDirection
	{
		HeaderDirectionUndefined, HeaderDirectionHeaderUp, HeaderDirectionHeaderDown, invalid,
		ImageTopRight = HeaderDirectionUndefined, ImageTopLeft = HeaderDirectionHeaderUp, ImageBottomLeft = HeaderDirectionHeaderDown,
	}

	public enum SheetOrder
	{
		SheetOrderUndefined, SheetOrderNormal, SheetOrderReverse,
		FaceDown = SheetOrderUndefined, FaceUp = SheetOrderNormal, LastFaceDown = SheetOrderReverse, ascending = SheetOrderNormal,
	}
}

namespace Ixvera.IFace.Systemconfig
{
	public enum MriInfo
	{
		Available, Module, InputTray, OutputTray, WasteBin, Controller, Unavailable, MriInfoEngine,
		MriInfoModule = Module, MriInfoInputTray = InputTray, MriInfoOutputTray = OutputTray, MriInfoWasteBin = WasteBin,
		MriInfoController = Controller, MriInfoUnknown = Unavailable,
	}

	public enum ModulePosition { undefined, ModulePositionImposition }

	// One member per moduletype of system_capabilities.xml.
	public enum ModuleType { undefined, stackerStapler, printer, input, output, scanner, puncher, punchkit }

	public enum WasteType { undefined, toner }

	public enum MediaKind { NORMAL, INSERT, NORMAL_NON_TAB, COATED, TAB, TRANSPARENT }
	public enum MediaFeedDirection { Undefined, SEF, LEF }

	public enum Consumable
	{
		Toner_c, Toner_m, Toner_y, Toner_k1, Toner_k2, Staple_1, Staple_2, Glue, Ink_c, Ink_m, Ink_y, Ink_k, Ink_micr,
		Colorgrip, Ink_optional1, Ink_optional2, Pml, Conditioning_water, Tissues_left, Tissues_right, Relative_humidity,
		Cleanweb, Wire,
	}

	public enum FinishingActionType { Punch, Crease }
	public enum FinishingActionValue { CreaseOn, CreaseOff, Custom, Unprunched, TwoHole, ThreeHole, FourHole, Mixed }
	public enum StopBoundaryWhenFull { no, yes }

	public enum PrintResolution
	{
		R300x300DPI, R302x300DPI, R445x300DPI, R450x300DPI, R445x600DPI, R450x600DPI, R564x600DPI, R600x600DPI, R604x600DPI,
		R1200x1200DPI, R600x1200DPI, R600x2400DPI,
	}

	public enum PrintingMode { ALL, SIMPLEX, DUPLEX }
	public enum Printer { Color, BlackWhite }
	public enum Scanner { ModuleScannerColor, ModuleScannerBw }
	public enum CommitResult { cfg_not_changed, cfg_rejected, cfg_changed }
	public enum PowersavingDevice { None, Nip, Thm }
	public enum SecurityLevel { Unknown }

	// Codemeter is the licence type that the insurance (VolumePac) start-up waits for.
	public enum LicenseType { WIBU, CODEMETER, CODEMETER_LICENSING = CODEMETER, LicenseTypeInsurance = CODEMETER }

	public enum ActivationState { None, Inactive, Active, Disabled, Enabled = Active, UserDisabled = Inactive }
	public enum LicenseNotice { NFR, Demonstration, Resale }

	public enum LicenseInstallResult
	{
		applicable, error_io, invalid, internal_error, success, unknown, validation_error, invalid_format,
		LicenseInstallResult_SUCCESS = success, OperationResultOk = success, OperationResultInternalFailure = internal_error,
	}

	public enum LicenseSummaryFileCreationResult
	{
		Success, Unknown, BaseLicenseRequired, DongleNotFound, GenerationFailure, EKomUserDataMissingFailure, Ok = Success,
	}

	public enum SummaryFileType { WIBU, EKOM, ContextLicense }
}
