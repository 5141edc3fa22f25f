using Ixvera.IFace.Licenses;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Persist;
using Ixvera.Proglibs.SsmProperty;
using Ixvera.Proglibs.Systemconfig.License;
using Ixvera.Csharp.License.CodeMeter;
using Ixvera.Csharp.License.Generic;
using System.Collections.Generic;
using Ixvera.Csharp.License.FLEXlm;

namespace Ixvera.Ctlrsvc.Config2
{
	internal static class Constants
	{
		public const int LICENSE_PERMANENT = 365000;
		public const uint MAX_VERSION_LEN = 128;
		public const int WRAPPER_BASE = -1000000; // wrap around integers for the low end - to be used only for purposes of argument validation - not add/sub/mul/div operations
		public static readonly Dictionary<ConfigLicenseType, uint> MONITOR_FREQ_IN_SEC = new Dictionary<ConfigLicenseType, uint> { { ConfigLicenseType.Codemeter, 90 }, { ConfigLicenseType.Flexlm, 10800 } };
	}
}
