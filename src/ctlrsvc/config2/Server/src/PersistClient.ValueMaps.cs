/*
 * Holds static lookup tables that translate enum values between the Rem* types and the matching
 * configuration types. It also has a product-to-number table, option-to-license tables and a small
 * binding-type enum. Each table is a plain dictionary built once with the class. Nothing in this
 * part looks values up, so what happens on a missing key depends on how callers query the maps.
 * Several tables are not one-to-one, so translating one way and then through the opposite table
 * does not always give back the starting value.
 */
using System.Collections.Generic;
using Ixvera.ctlrsvc.Persist.Types;
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Ctlrsvc.Config2
{
    public partial class PersistClient
    {
        /// <summary>
        /// Maps each of the 19 values 0 through 18 to itself. Entries are listed out of numeric
        /// order (14 follows 5, 17 and 18 follow 7), which has no effect on dictionary lookup. Any
        /// Language value outside 0–18 has no entry.
        /// </summary>
        private static readonly IDictionary<Language, RemLanguageEnum> mConfig2RemLanguage = new Dictionary<Language, RemLanguageEnum>()
        {
            { (Language)0, (RemLanguageEnum)0 },
            { (Language)1, (RemLanguageEnum)1 },
            { (Language)2, (RemLanguageEnum)2 },
            { (Language)3, (RemLanguageEnum)3 },
            { (Language)4, (RemLanguageEnum)4 },
            { (Language)5, (RemLanguageEnum)5 },
            { (Language)14, (RemLanguageEnum)14 },
            { (Language)6, (RemLanguageEnum)6 },
            { (Language)8, (RemLanguageEnum)8 },
            { (Language)7, (RemLanguageEnum)7 },
            { (Language)17, (RemLanguageEnum)17 },
            { (Language)18, (RemLanguageEnum)18 },
            { (Language)9, (RemLanguageEnum)9 },
            { (Language)10, (RemLanguageEnum)10 },
            { (Language)11, (RemLanguageEnum)11 },
            { (Language)12, (RemLanguageEnum)12 },
            { (Language)13, (RemLanguageEnum)13 },
            { (Language)15, (RemLanguageEnum)15 },
            { (Language)16, (RemLanguageEnum)16 }
        };

        /// <summary>
        /// Exact inverse of the map above with the same 19 keys, so going from Language to
        /// RemLanguageEnum and back returns the starting value for every key 0–18.
        /// </summary>
        private static readonly IDictionary<RemLanguageEnum, Language> mRem2ConfigLanguage = new Dictionary<RemLanguageEnum, Language>()
        {
            { (RemLanguageEnum)0, (Language)0 },
            { (RemLanguageEnum)1, (Language)1 },
            { (RemLanguageEnum)2, (Language)2 },
            { (RemLanguageEnum)3, (Language)3 },
            { (RemLanguageEnum)4, (Language)4 },
            { (RemLanguageEnum)5, (Language)5 },
            { (RemLanguageEnum)14, (Language)14 },
            { (RemLanguageEnum)6, (Language)6 },
            { (RemLanguageEnum)8, (Language)8 },
            { (RemLanguageEnum)7, (Language)7 },
            { (RemLanguageEnum)17, (Language)17 },
            { (RemLanguageEnum)18, (Language)18 },
            { (RemLanguageEnum)9, (Language)9 },
            { (RemLanguageEnum)10, (Language)10 },
            { (RemLanguageEnum)11, (Language)11 },
            { (RemLanguageEnum)12, (Language)12 },
            { (RemLanguageEnum)13, (Language)13 },
            { (RemLanguageEnum)15, (Language)15 },
            { (RemLanguageEnum)16, (Language)16 }
        };

        /// <summary>
        /// Twelve ProductName keys map to six distinct numbers. Products 26/33/37, 27/32/36 and
        /// 28/31/35 each share a value, so the number alone cannot identify the product. All values
        /// fit in a 32-bit int.
        /// </summary>
        private static readonly IDictionary<ProductName, int> mSerialNumberPrefix = new Dictionary<ProductName, int>()
        {
            { (ProductName)26, 388100000 },
            { (ProductName)27, 388200000 },
            { (ProductName)28, 388300000 },
            { (ProductName)33, 388100000 },
            { (ProductName)32, 388200000 },
            { (ProductName)31, 388300000 },
            { (ProductName)37, 388100000 },
            { (ProductName)36, 388200000 },
            { (ProductName)35, 388300000 },
            { (ProductName)18, 601100000 },
            { (ProductName)19, 601000000 },
            { (ProductName)20, 701000000 }
        };

        /// <summary>
        /// Many-to-one: RemConsoleTypeEnum 1 and 4 both give ConsoleType 1. The reverse map below
        /// sends ConsoleType 1 back to Rem 1, so Rem 4 → Config 1 → Rem 1 does not round-trip.
        /// </summary>
        private static readonly IDictionary<RemConsoleTypeEnum, ConsoleType> mRem2ConfigConsole = new Dictionary<RemConsoleTypeEnum, ConsoleType>()
        {
            { (RemConsoleTypeEnum)1, (ConsoleType)1 },
            { (RemConsoleTypeEnum)4, (ConsoleType)1 },
            { (RemConsoleTypeEnum)3, (ConsoleType)2 },
            { (RemConsoleTypeEnum)0, (ConsoleType)3 },
            { (RemConsoleTypeEnum)2, (ConsoleType)0 }
        };

        /// <summary>
        /// Inverse of the map above for the four ConsoleType values 0–3. Each ConsoleType has
        /// exactly one Rem value here, and RemConsoleTypeEnum 4 is never produced.
        /// </summary>
        private static readonly IDictionary<ConsoleType, RemConsoleTypeEnum> mConfig2RemConsole = new Dictionary<ConsoleType, RemConsoleTypeEnum>()
        {
            { (ConsoleType)1, (RemConsoleTypeEnum)1 },
            { (ConsoleType)2, (RemConsoleTypeEnum)3 },
            { (ConsoleType)3, (RemConsoleTypeEnum)0 },
            { (ConsoleType)0, (RemConsoleTypeEnum)2 }
        };

        /// <summary>
        /// Only the Rem-to-config direction is defined. Rem keys 1, 2, 3 and 5 map to BitmapFormat
        /// 0, 1, 3 and 4. Rem 0 and 4 have no entry, and BitmapFormat 2 is never produced.
        /// </summary>
        private static readonly IDictionary<RemBitmapCompressionTypeEnum, BitmapFormat> mRem2ConfigBitmapCompressionType = new Dictionary<RemBitmapCompressionTypeEnum, BitmapFormat>()
        {
            { (RemBitmapCompressionTypeEnum)1, (BitmapFormat)0 },
            { (RemBitmapCompressionTypeEnum)2, (BitmapFormat)1 },
            { (RemBitmapCompressionTypeEnum)3, (BitmapFormat)3 },
            { (RemBitmapCompressionTypeEnum)5, (BitmapFormat)4 }
        };

        /// <summary>
        /// Values rotate rather than match: Rem 0 → 1, Rem 1 → 2, Rem 2 → 0.
        /// </summary>
        private static readonly IDictionary<RemSmoothingTargetTextEnum, SmoothingTargetText> mRem2ConfigSmoothingTargetText = new Dictionary<RemSmoothingTargetTextEnum, SmoothingTargetText>()
        {
            { (RemSmoothingTargetTextEnum)0, (SmoothingTargetText)1 },
            { (RemSmoothingTargetTextEnum)1, (SmoothingTargetText)2 },
            { (RemSmoothingTargetTextEnum)2, (SmoothingTargetText)0 }
        };

        /// <summary>
        /// Rem 0–3 map to PrintSharpness in reverse order (0 → 3, 3 → 0), and 4–6 map to
        /// themselves. Rem 7 also gives 0, so PrintSharpness 0 has two sources and no single
        /// inverse.
        /// </summary>
        private static readonly IDictionary<RemPrintSharpnessEnum, PrintSharpness> mRem2ConfigPrintSharpness = new Dictionary<RemPrintSharpnessEnum, PrintSharpness>()
        {
            { (RemPrintSharpnessEnum)0, (PrintSharpness)3 },
            { (RemPrintSharpnessEnum)1, (PrintSharpness)2 },
            { (RemPrintSharpnessEnum)2, (PrintSharpness)1 },
            { (RemPrintSharpnessEnum)3, (PrintSharpness)0 },
            { (RemPrintSharpnessEnum)4, (PrintSharpness)4 },
            { (RemPrintSharpnessEnum)5, (PrintSharpness)5 },
            { (RemPrintSharpnessEnum)6, (PrintSharpness)6 },
            { (RemPrintSharpnessEnum)7, (PrintSharpness)0 }
        };

        /// <summary>
        /// Rem 0 and 2 swap (0 → 2, 2 → 0), Rem 3 also gives 0, and 1 and 4 are unchanged.
        /// ThinLineControl 3 is never produced.
        /// </summary>
        private static readonly IDictionary<RemThinLineControlEnum, ThinLineControl> mRem2ConfigThinLineControl = new Dictionary<RemThinLineControlEnum, ThinLineControl>()
        {
            { (RemThinLineControlEnum)0, (ThinLineControl)2 },
            { (RemThinLineControlEnum)1, (ThinLineControl)1 },
            { (RemThinLineControlEnum)2, (ThinLineControl)0 },
            { (RemThinLineControlEnum)3, (ThinLineControl)0 },
            { (RemThinLineControlEnum)4, (ThinLineControl)4 }
        };

        /// <summary>
        /// Rem 0 and 1 swap; Rem 2 maps to itself.
        /// </summary>
        private static readonly IDictionary<RemImageCompressionRateEnum, ImageCompression> mRem2ConfigImageCompression = new Dictionary<RemImageCompressionRateEnum, ImageCompression>()
        {
            { (RemImageCompressionRateEnum)0, (ImageCompression)1 },
            { (RemImageCompressionRateEnum)1, (ImageCompression)0 },
            { (RemImageCompressionRateEnum)2, (ImageCompression)2 }
        };

        /// <summary>
        /// Rem 3 maps to RecoveryStrategy 0, while 1 and 2 keep their numbers. Rem 0 has no entry.
        /// </summary>
        private static readonly IDictionary<RemErrorRecoveryStrategyEnum, RecoveryStrategy> mRem2ConfigRecoveryStrategy = new Dictionary<RemErrorRecoveryStrategyEnum, RecoveryStrategy>()
        {
            { (RemErrorRecoveryStrategyEnum)3, (RecoveryStrategy)0 },
            { (RemErrorRecoveryStrategyEnum)1, (RecoveryStrategy)1 },
            { (RemErrorRecoveryStrategyEnum)2, (RecoveryStrategy)2 }
        };

        /// <summary>
        /// Exact inverse of the map above: RecoveryStrategy 0 goes back to Rem 3. A round trip
        /// through both maps returns the starting value for all three keys.
        /// </summary>
        private static readonly IDictionary<RecoveryStrategy, RemErrorRecoveryStrategyEnum> mConfig2RemRecoveryStrategy = new Dictionary<RecoveryStrategy, RemErrorRecoveryStrategyEnum>()
        {
            { (RecoveryStrategy)2, (RemErrorRecoveryStrategyEnum)2 },
            { (RecoveryStrategy)0, (RemErrorRecoveryStrategyEnum)3 },
            { (RecoveryStrategy)1, (RemErrorRecoveryStrategyEnum)1 }
        };

        /// <summary>
        /// Covers 25 keys, 0–24. Rem 0–9 and 16–24 keep their numbers, but the block 10–15 is
        /// permuted: 10 → 12, 11 → 13, 12 → 14, 13 → 15, 14 → 10, 15 → 11. An edit must not assume
        /// equal numbers inside that block.
        /// </summary>
        private static readonly IDictionary<RemTypeOEMEnum, ExternalFinisherType> mRem2ConfigExternalFinisherType = new Dictionary<RemTypeOEMEnum, ExternalFinisherType>()
        {
            { (RemTypeOEMEnum)3, (ExternalFinisherType)3 },
            { (RemTypeOEMEnum)8, (ExternalFinisherType)8 },
            { (RemTypeOEMEnum)16, (ExternalFinisherType)16 },
            { (RemTypeOEMEnum)17, (ExternalFinisherType)17 },
            { (RemTypeOEMEnum)9, (ExternalFinisherType)9 },
            { (RemTypeOEMEnum)14, (ExternalFinisherType)10 },
            { (RemTypeOEMEnum)15, (ExternalFinisherType)11 },
            { (RemTypeOEMEnum)11, (ExternalFinisherType)13 },
            { (RemTypeOEMEnum)0, (ExternalFinisherType)0 },
            { (RemTypeOEMEnum)2, (ExternalFinisherType)2 },
            { (RemTypeOEMEnum)12, (ExternalFinisherType)14 },
            { (RemTypeOEMEnum)13, (ExternalFinisherType)15 },
            { (RemTypeOEMEnum)5, (ExternalFinisherType)5 },
            { (RemTypeOEMEnum)4, (ExternalFinisherType)4 },
            { (RemTypeOEMEnum)10, (ExternalFinisherType)12 },
            { (RemTypeOEMEnum)1, (ExternalFinisherType)1 },
            { (RemTypeOEMEnum)18, (ExternalFinisherType)18 },
            { (RemTypeOEMEnum)7, (ExternalFinisherType)7 },
            { (RemTypeOEMEnum)6, (ExternalFinisherType)6 },
            { (RemTypeOEMEnum)19, (ExternalFinisherType)19 },
            { (RemTypeOEMEnum)20, (ExternalFinisherType)20 },
            { (RemTypeOEMEnum)21, (ExternalFinisherType)21 },
            { (RemTypeOEMEnum)22, (ExternalFinisherType)22 },
            { (RemTypeOEMEnum)23, (ExternalFinisherType)23 },
            { (RemTypeOEMEnum)24, (ExternalFinisherType)24 }
        };

        /// <summary>
        /// Rem 1–4 shift down by one to 0–3, and Rem 0 wraps to 4, so each of the five
        /// sheet-finisher values is reached exactly once.
        /// </summary>
        private static readonly IDictionary<RemTypeSfdEnum, ExternalSheetFinisherType> mRem2ConfigExternalSheetFinisherType = new Dictionary<RemTypeSfdEnum, ExternalSheetFinisherType>()
        {
            { (RemTypeSfdEnum)0, (ExternalSheetFinisherType)4 },
            { (RemTypeSfdEnum)1, (ExternalSheetFinisherType)0 },
            { (RemTypeSfdEnum)2, (ExternalSheetFinisherType)1 },
            { (RemTypeSfdEnum)3, (ExternalSheetFinisherType)2 },
            { (RemTypeSfdEnum)4, (ExternalSheetFinisherType)3 }
        };

        /// <summary>
        /// Unlike the tables above, these three option maps are declared without readonly and as
        /// concrete Dictionary, so the field itself can be reassigned. Here option values 23–30 map
        /// in order to perf1–perf8; for example, 26 gives perf4.
        /// </summary>
        private static Dictionary<RemOptionTypeEnum, ConfigSpeedLicense> mRem2ConfigSpeedMap = new Dictionary<RemOptionTypeEnum, ConfigSpeedLicense>()
        {
            { (RemOptionTypeEnum)23, ConfigSpeedLicense.perf1 },
            { (RemOptionTypeEnum)24, ConfigSpeedLicense.perf2 },
            { (RemOptionTypeEnum)25, ConfigSpeedLicense.perf3 },
            { (RemOptionTypeEnum)26, ConfigSpeedLicense.perf4 },
            { (RemOptionTypeEnum)27, ConfigSpeedLicense.perf5 },
            { (RemOptionTypeEnum)28, ConfigSpeedLicense.perf6 },
            { (RemOptionTypeEnum)29, ConfigSpeedLicense.perf7 },
            { (RemOptionTypeEnum)30, ConfigSpeedLicense.perf8 }
        };

        /// <summary>
        /// Option values 31–40 map in order to MULTI_1_0 through MULTI_1_9. Value n gives the
        /// member ending in n − 31; for example, 35 gives MULTI_1_4.
        /// </summary>
        private static Dictionary<RemOptionTypeEnum, ConfigTotalCounterLicense> mRem2ConfigTotalCounterMap = new Dictionary<RemOptionTypeEnum, ConfigTotalCounterLicense>()
        {
            { (RemOptionTypeEnum)31, ConfigTotalCounterLicense.MULTI_1_0 },
            { (RemOptionTypeEnum)32, ConfigTotalCounterLicense.MULTI_1_1 },
            { (RemOptionTypeEnum)33, ConfigTotalCounterLicense.MULTI_1_2 },
            { (RemOptionTypeEnum)34, ConfigTotalCounterLicense.MULTI_1_3 },
            { (RemOptionTypeEnum)35, ConfigTotalCounterLicense.MULTI_1_4 },
            { (RemOptionTypeEnum)36, ConfigTotalCounterLicense.MULTI_1_5 },
            { (RemOptionTypeEnum)37, ConfigTotalCounterLicense.MULTI_1_6 },
            { (RemOptionTypeEnum)38, ConfigTotalCounterLicense.MULTI_1_7 },
            { (RemOptionTypeEnum)39, ConfigTotalCounterLicense.MULTI_1_8 },
            { (RemOptionTypeEnum)40, ConfigTotalCounterLicense.MULTI_1_9 }
        };

        /// <summary>
        /// Keys are 15–22 plus 55 and 60. Across the three license maps the key sets 15–22, 23–30,
        /// 31–40, 55 and 60 are disjoint, so an option value appears in at most one of them.
        /// </summary>
        private static Dictionary<RemOptionTypeEnum, ConfigPDLLicense> mRem2ConfigPDLMap = new Dictionary<RemOptionTypeEnum, ConfigPDLLicense>()
        {
            { (RemOptionTypeEnum)15, ConfigPDLLicense.DP_PS_LOW_SPEED },
            { (RemOptionTypeEnum)16, ConfigPDLLicense.DP_PS_HIGH_SPEED },
            { (RemOptionTypeEnum)55, ConfigPDLLicense.DP_APPE_PDF },
            { (RemOptionTypeEnum)60, ConfigPDLLicense.DP_PPML },
            { (RemOptionTypeEnum)17, ConfigPDLLicense.DP_PCL_LOW_SPEED },
            { (RemOptionTypeEnum)18, ConfigPDLLicense.DP_PCL_HIGH_SPEED },
            { (RemOptionTypeEnum)19, ConfigPDLLicense.DP_XPS_LOW_SPEED },
            { (RemOptionTypeEnum)20, ConfigPDLLicense.DP_XPS_HIGH_SPEED },
            { (RemOptionTypeEnum)21, ConfigPDLLicense.TP_IPDS_ALL_SPEED },
            { (RemOptionTypeEnum)22, ConfigPDLLicense.TP_PCL_ALL_SPEED }
        };

        /// <summary>
        /// Members start at 1, so the default value 0, as in an unassigned field, matches no named
        /// member.
        /// </summary>
        public enum LicenseBindingType : int
        {
            SerialNumber = 1,
            None = 2,
            HardwareHash = 3,
        }
    }
}
