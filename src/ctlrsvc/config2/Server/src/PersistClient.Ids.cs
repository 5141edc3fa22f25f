/*
 * Declares the numeric ids by which PersistClient addresses persistence attributes and resources.
 * They are grouped by the data they belong to: software options and licences, point-of-care
 * actions, running days, modules, and printer and software versions. Some ids come from
 * persistence and interface enums and constants, and the rest are literal numbers. All are private
 * consts, so only PersistClient's own parts can use them.
 */
using Ixvera.IFace.Persisti;
using Ixvera.ctlrsvc.Persist.Types;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>
	/// Ids of the persistence attributes and resources that PersistClient reads and writes by their bare names.
	/// </summary>
	public partial class PersistClient
	{
		// software options, licences and features
		private const int ATTR_OPTION_TYPE = (int)TagIdEnum.OPTION_TYPE_TAG_Rsvc;
		private const int ATTR_NEEDS_RESTART = (int)TagIdEnum.OPTIONS_USER_USE_PERIODS_Rsvc;
		private const int RES_LIST_SOFTWARE_FEATURE_NAMES = (int)TagIdEnum.OPTION_ENABLED_FEATURES_TAG_Rsvc;
		private const int ATTR_FEATURE_NAME = (int)CtlrSvcResourceAttributeType.RESATT_NAME;
		private const int ATTR_PRODUCT_CODE = (int)CtlrSvcResourceAttributeType.RESATT_LICENSE_ID;
		/// <summary>
		/// The literal ids 504 to 516 and 520 to 532 each appear once in this file. Two constants
		/// with the same number would address the same attribute.
		/// </summary>
		private const int ATTR_PRODUCT_LICENSE_TYPE = 507;
		private const int ATTR_LICENSE_BINDING_TYPE = 508;
		private const int ATTR_SOFTWARE_LICENSE_NUMBER = 509;
		private const int ATTR_LICENSE_NAME = AttributeIdentifier.ATTR_LICENSE_NAME;
		private const int ATTR_EKOM_LICENSE_NUMBER = 514;
		private const int ATTR_EKOM_USER_NAME = 515;
		private const int ATTR_EKOM_USER_EMAIL = 516;

		// point-of-care actions
		private const int ATTR_ID = (int)eAttributes.Id;
		/// <summary>
		/// Because these are consts, a value taken from another assembly's constant or enum is
		/// copied in at compile time. It follows a change there only after this code is rebuilt.
		/// </summary>
		private const int ATTR_ENABLED = PersistConst.ATTR_ENABLED;
		private const int ATTR_DESCRIPTION_STRING = 504;
		private const int ATTR_CONFIGURABLE = 505;
		private const int ATTR_MRI_PATH = 506;

		// running days
		private const int ATTR_RUNNING_DAYS = 510;
		private const int ATTR_RUNNING_DAYS_NO_BACKUP = 511;
		private const int ATTR_MAX_RUNNING_DAYS = 512;
		private const int ATTR_SELFDESTRUCT_ENABLED = 513;

		// modules, their trays and finishers
		private const int ATTR_NAME = Rem.ATTR_MODULE_NAME;
		private const int ATTR_SERIAL = (int)ModulesAttrId.ATTR_SERIAL_NUMBER;
		private const int ATTR_OEM_TYPE = PersistConst.ATTR_TYPE_OEM;
		private const int ATTR_COMMENT = 520;
		private const int ATTR_SFD_TYPE = 521;
		private const int ATTR_RECOVERY_STRATEGY = 523;
		private const int ATTR_MODULE_ID = 524;
		private const int ATTR_AVAILABLE = 528;
		private const int ATTR_NEW = 529;
		private const int ATTR_PU_CI = 530;
		private const int ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET = 531;
		private const int ATTR_DOCUMENT_DEPOSITION = 532;

		// printer and software versions
		private const int ATTR_PRINT_HEAD_POSITION_MAINTENANCE_PRINT_COUNT = 522;
		private const int ATTR_ZFLSO_MIN_Z_SIZE = 525;
		private const int ATTR_EXPANDEDMEDIA_CAPABILITY = 526;
		private const int ATTR_LONGSHEET = 527;
		private const int ATTR_VERSION_NUMBER = Rem.ATTR_VERSION_NUMBER;
		private const int ATTR_RELEASE_NUMBER = Rem.ATTR_RELEASE_NUMBER;
		private const int ATTR_LATE_ISSUE_NR = Rem.ATTR_LEVEL_NUMBER;
		private const int ATTR_PATCH_VERSION_NUMBER = Rem.ATTR_PATCH_NUMBER;
	}
}
