// Stand-in for the maker's interface package Ixvera.IFace.Licenses: the licence names. Persistence
// stores the names of the second block; the spellings of the other generations are aliases.
namespace Ixvera.IFace.Licenses
{
	public enum LicenseName
	{
		Base, Scan2file, Eshredding, Dplink, FontJapanese, FontSimplifiedChinese, FontTraditionalChinese, FontKorean,
		KodakTicket, MultipleQueues, Docbox, PageProgramming, Schedule, Accounting, Streaming, BlackSheets, Micr,
		ColorScanning, RemoteServices, ConfigurablePoc, CanonServiceInteroperability, AdvancedColorManagement, TpIpdspdf,
		AppeTrapping, ExtendedKom, RegionCn, RegionKr, IntegrityCheck, RemoteManager, VolumePac, TunableProcess, Mo7Ink,
		RollPlanner, EncryptedDisk, PinCuring, EcoMode, RemoteMeterReading,
		INLINE_PS, INLINE_NATIVE_PDF, INLINE_PPML, INLINE_PCL, INLINE_XPS, TP_JETS, TP_PCL, RESET_BILLING_COUNTERS,
		BASE = Base, LicBase = Base, VOLUME_COUNT_LICENSE = VolumePac, AdvancedColor = AdvancedColorManagement,
		JapanesePsFonts = FontJapanese, KoreanPsFonts = FontKorean, SimpleChinesePsFonts = FontSimplifiedChinese,
		TraditionalChinesePsFonts = FontTraditionalChinese, ScanToFile = Scan2file, Mo7Accounting = Mo7Ink,
		DpPs = INLINE_PS, DpAppePdf = INLINE_NATIVE_PDF, DpPpml = INLINE_PPML, DpPcl = INLINE_PCL, DpXps = INLINE_XPS,
		TpIpds = TP_JETS, TpPcl = TP_PCL, ResetBillingCounter = RESET_BILLING_COUNTERS,
	}
}
