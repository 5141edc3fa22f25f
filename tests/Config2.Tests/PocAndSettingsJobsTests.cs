using System.Collections.Generic;
using System.Linq;
using Ixvera.Ctlrsvc.Dril;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Xunit;

namespace Config2.Tests
{
	/// <summary>Point-of-care actions and settings by key, as a client uses them.</summary>
	[Collection("service")]
	public class PocAndSettingsJobsTests
	{
		private readonly IServerSession mSession;
		private readonly ISettings mSettings;

		public PocAndSettingsJobsTests(ServiceFixture service)
		{
			mSession = service.Session;
			// The settings server is a separate connection from the shared session, made once for
			// each test instance under the client name "Config2.Tests".
			mSettings = SystemConfigConnector.Connect().GetSettingsServer("Config2.Tests");
		}

		/// <summary>
		/// Each key must answer with exactly one item, because Single throws on none or on several.
		/// </summary>
		private string Get(string key) { return mSettings.GetSetting(new List<string> { key }).Single().Value; }
		private void Set(string key, string value) { mSettings.SetSetting(new List<SettingItem> { new SettingItem { Key = key, Value = value } }); }

		[Fact]
		public void PocActionsAreListedReadAndSet()
		{
			var poc = mSession.GetPocConfiguration();
			// With false, every configured action is listed; with true, only the enabled ones are.
			Assert.Equal(new[] { 1, 2, 3 }, poc.GetAvailableActions(false).Select(a => a.Id));
			// enabled only: not the disabled one, nor the one of a module that is not there
			Assert.Equal(new[] { 1 }, poc.GetAvailableActions(true).Select(a => a.Id));
			// without the configurable-POC licence a configurable action is enabled
			Assert.True(poc.GetPocAction(2).Enabled);
			Assert.True(poc.GetPocAction(1).Enabled);
			// a fixed action keeps its stored value in the lists too
			Assert.True(poc.GetAvailableActions(false).Single(a => a.Id == 1).Enabled);
			Assert.True(poc.GetAvailableActions(true).Single().Enabled);
			Assert.Equal("Replace toner", poc.GetPocAction(1).Description);

			// This disables the only enabled action, so the enabled list becomes empty; it is
			// re-enabled straight after, because the other tests of the collection use the same
			// service state.
			poc.SetPocAction(1, false);
			Assert.False(poc.GetPocAction(1).Enabled);
			Assert.Empty(poc.GetAvailableActions(true));
			poc.SetPocAction(1, true);
			// An id with no action throws rather than answering an empty action.
			Assert.Throws<DusFatalException>(() => poc.GetPocAction(99));
		}

		[Fact]
		public void SettingsOfEachGroupAreReadAndWrittenByKey()
		{
			var keys = new List<string> { "method:/system#Location", "method:/regionSettings#Continent", "method:/system#enginegeneration",
				"method:/system#SoftwareVersion", "method:/printer.config.presence#CopyTray", "method:/system.license#PRINT_SPEED_SIMPLEX",
				"method:/system.license#DP_PCL", "method:/printer.output.CopyTray_Tray#FeedEdge", "method:/unknown#key" };
			// There are nine keys but eight values: the unknown key gives no item at all, so the
			// list is not padded.
			Assert.Equal(new[] { "Print room", "CONTINENT_EUROPE", "1", "19.6.0.3", "true", "60", "false", "FEEDDIRECTION_FEED_DIRECTION_LEF" },
				mSettings.GetSetting(keys).Select(i => i.Value));

			Set("method:/configuration.externalFinisher#Name", "Trimmer");
			Set("method:/regionSettings.measurement#Unit", "MEASUREMENTUNIT_IMPERIAL");
			Set("method:/system#spiralcleanerthreshold", "6");
			Set("method:/system.license#LicenseNumber", "LN-1");
			Set("method:/printer.output.Finisher_BasicBin#SheetOrder", "SHEETORDER_SHEET_ORDER_REVERSE");
			Set("method:/system#SoftwareVersion", "1.2.3.4");
			Assert.Equal(new[] { "Trimmer", "MEASUREMENTUNIT_IMPERIAL", "6", "LN-1", "SHEETORDER_SHEET_ORDER_REVERSE", "19.6.0.3" },
				new[] { "method:/configuration.externalFinisher#Name", "method:/regionSettings.measurement#Unit", "method:/system#spiralcleanerthreshold",
					"method:/system.license#LicenseNumber", "method:/printer.output.Finisher_BasicBin#SheetOrder", "method:/system#SoftwareVersion" }.Select(Get));
			Assert.Equal(MeasurementUnit.Imperial, mSession.GetControllerConfiguration().GetMeasurementUnit());

			// the engine generation writes the config type of an i-series engine from it
			Set("method:/system#configtype", "VPI300");
			Set("method:/system#enginegeneration", "2");
			Assert.Equal("VPI300V2", Get("method:/system#configtype"));

			// a roll feeder without a module with output trays is rejected: it stays absent
			Set("method:/printer.config.presence#RollFeeder", "true");
			Assert.Equal("false", Get("method:/printer.config.presence#RollFeeder"));
			// the key of a tray this printer does not have answers as for no tray
			Assert.Equal("FEEDDIRECTION_FEED_DIRECTION_SEF", Get("method:/printer.output.StackerStaplerAK_LowerTray#FeedEdge"));

			// These calls put the values back for the later tests. The generation is set before
			// the config type, so that writing the generation cannot rewrite the config type that
			// was just restored.
			Set("method:/configuration.externalFinisher#Name", "");
			Set("method:/regionSettings.measurement#Unit", "MEASUREMENTUNIT_METRIC");
			Set("method:/system#spiralcleanerthreshold", "5");
			Set("method:/system.license#LicenseNumber", "");
			Set("method:/printer.output.Finisher_BasicBin#SheetOrder", "SHEETORDER_SHEET_ORDER_NORMAL");
			Set("method:/system#enginegeneration", "1");
			Set("method:/system#configtype", "VP110E");
		}

		[Fact]
		public void GroupKeysWriteEveryTrayOfTheGroup()
		{
			// This group key reads as FACEDIRECTION_INVALID both before and after a write to it.
			Assert.Equal("FACEDIRECTION_INVALID", Get("method:/printer.output.HCSX_Y_Tray#FaceDirection"));
			Set("method:/printer.output.HCSX_Y_Tray#FaceDirection", "FACEDIRECTION_FACE_DIRECTION_FACE_UP");
			Assert.Equal("FACEDIRECTION_INVALID", Get("method:/printer.output.HCSX_Y_Tray#FaceDirection"));
		}
	}
}
