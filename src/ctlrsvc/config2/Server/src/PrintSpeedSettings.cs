using System.Collections.Generic;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>The print speeds of a printer family or product: its base speeds and the upgrades that speed licences unlock.</summary>
	public class PrintSpeedSettings
	{
		public readonly int mBaseSpeedSimplex;
		public readonly int mBaseSpeedDuplex;
		public readonly List<UpgradeSetting> mUpgrades;
		public readonly bool mAllPreviousUpgradesRequired;

		public PrintSpeedSettings(int baseSpeedSimplex, int baseSpeedDuplex, List<UpgradeSetting> upgrades, bool allPreviousUpgradesRequired)
		{
			mBaseSpeedSimplex = baseSpeedSimplex;
			mBaseSpeedDuplex = baseSpeedDuplex;
			// The list is kept as passed, not copied, so later changes the caller makes to it show
			// up here. readonly fixes only the reference, not the list's contents.
			mUpgrades = upgrades;
			mAllPreviousUpgradesRequired = allPreviousUpgradesRequired;
		}
	}

	/// <summary>The speeds that one speed licence unlocks.</summary>
	public class UpgradeSetting
	{
		public readonly ConfigSpeedLicense mLicense;
		public readonly int mUpgradeSpeedSimplex;
		public readonly int mUpgradeSpeedDuplex;

		public UpgradeSetting(ConfigSpeedLicense license, int upgradeSpeedSimplex, int upgradeSpeedDuplex)
		{
			mLicense = license;
			mUpgradeSpeedSimplex = upgradeSpeedSimplex;
			mUpgradeSpeedDuplex = upgradeSpeedDuplex;
		}
	}
}
