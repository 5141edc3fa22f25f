using Ixvera.IFace.Licenses;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using System.Collections.Generic;

namespace Ixvera.Ctlrsvc.Config2
{
	internal static class Constants
	{
		public const int LICENSE_PERMANENT = 365000;
		public const uint MAX_VERSION_LEN = 128;
		public const int WRAPPER_BASE = -1000000; // wrap around integers for the low end - to be used only for purposes of argument validation - not add/sub/mul/div operations
		/// <summary>
		/// Polling interval per license backend: Codemeter every 90 s, Flexlm every 10800 s (3 h).
		/// Looking up any other type through the indexer throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<ConfigLicenseType, uint> MONITOR_FREQ_IN_SEC = new Dictionary<ConfigLicenseType, uint> { { ConfigLicenseType.Codemeter, 90 }, { ConfigLicenseType.Flexlm, 10800 } };
	}
}
