using System.Collections.Generic;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>A software option as persistence holds it: its licence features and whether a change needs a restart.</summary>
	public class OptionInfo
	{
		public bool RequiresReboot { get; set; }
		public List<FeatureInfo> featureInfo { get; set; }
	}

	/// <summary>A licence feature of a software option: its name and its (numeric) product code.</summary>
	public class FeatureInfo
	{
		public string FeatureName { get; set; }
		public string ProductCode { get; set; }
	}
}
