/*
 * Each test parses the shipped system_capabilities.xml into its own ConfigMain and checks it
 * directly, without the shared service. The tests cover three things: the modules, trays,
 * reference modules and name arrays it holds; which modules and trays become available as presence
 * flags change once the constraints are built; and how an MriTrie holding two modules answers
 * exact lookups, configured-ancestor lookups and a duplicate mri.
 */
using System.IO;
using System.Linq;
using Ixvera.Ctlrsvc.Config2;
using Ixvera.Ctlrsvc.syscapi;
using Ixvera.IFace.Systemconfig;
using Xunit;

namespace Config2.Tests
{
	/// <summary>The shipped system_capabilities.xml through ConfigMain, and the MriTrie that indexes it.</summary>
	public class CapabilitiesTests
	{
		private static ConfigMain Parse()
		{
			// SetEnvironment runs before the path is built because the path is read from OCEROOT;
			// Path.Combine throws ArgumentNullException if that variable is unset.
			Ixvera.Pri2Host.Program.SetEnvironment();
			var configMain = new ConfigMain();
			configMain.ParseFile(Path.Combine(System.Environment.GetEnvironmentVariable("OCEROOT"), "bin", "system_capabilities.xml"));
			return configMain;
		}

		private static void SetPresent(ConfigMain configMain, string moduleName, bool present)
		{
			var module = configMain.GetModuleByName(moduleName);
			module.present = present;
			foreach (var tray in module.OutputTrays)
			{
				tray.present = present;
				tray.moduleName = moduleName;
			}
		}

		[Fact]
		public void ParsesEveryModuleWithItsTraysAndReferences()
		{
			var configMain = Parse();
			Assert.Equal("Engine", configMain.GetEngine().name);
			Assert.Equal(11, configMain.GetAllModules().Count);
			Assert.Same(configMain.GetModuleByName("Puncher"), configMain.GetModuleByName("Puncher_Punchkit_US").referenceModule);
			Assert.Equal(ModulePosition.ModulePositionImposition, configMain.GetModuleByName("Puncher_Punchkit_US").position);
			Assert.Empty(configMain.GetEngine().OutputTrays);
			Assert.True(configMain.HasOutputTray("Seneca_ErrorBin"));
			Assert.False(configMain.HasModule("HCS1_1"));
			Assert.Null(configMain.GetOutputTray("HCS1_1_Tray"));

			var names = configMain.GetOutputTray("Finisher_UpperOutputBin").Names;
			// Names keeps two parallel arrays: ItemsElementName[i] tells what kind of name
			// Items[i] is, so the mri is found at the index of ItemsChoiceType.mri. The upper bin
			// also carries two Jdf names.
			Assert.Equal("/printer/finisher/upperBin", names.Items[System.Array.IndexOf(names.ItemsElementName, ItemsChoiceType.mri)].name);
			Assert.Equal(2, names.ItemsElementName.Count(n => n == ItemsChoiceType.Jdf));

			configMain.Clear();
			Assert.Empty(configMain.GetAllModules());
		}

		[Fact]
		public void AvailableFollowsPresenceAndTheConstraints()
		{
			var configMain = Parse();
			SetPresent(configMain, "Finisher", true);
			SetPresent(configMain, "Puncher_Punchkit_ROW", true);
			configMain.BuildConstraints(true, true);
			Assert.Equal(new[] { "Finisher_UpperOutputBin", "Finisher_BasicBin" }, configMain.GetAvailableOutputTrays().Select(t => t.name));
			// a punch kit is available only with its puncher
			Assert.Equal(new[] { "Finisher" }, configMain.GetAvailableModules().Select(m => m.name));

			// BuildConstraints is not called again, yet the queries below follow the new flags.
			// Once its puncher is present the ROW kit becomes available, and with the Finisher
			// absent no output tray is.
			SetPresent(configMain, "Puncher", true);
			SetPresent(configMain, "Finisher", false);
			Assert.Empty(configMain.GetAvailableOutputTrays());
			Assert.Equal(new[] { "Puncher", "Puncher_Punchkit_ROW" }, configMain.GetAvailableModules().Select(m => m.name));
			// GetAllOutputTrays ignores presence and still counts all 6 trays.
			Assert.Equal(6, configMain.GetAllOutputTrays().Count);
		}

		[Fact]
		public void TrieFindsExactResourcesAndConfiguredAncestors()
		{
			var configMain = Parse();
			var trie = new MriTrie();
			IModularResource engine = new ModuleResource(configMain.GetEngine());
			IModularResource copyTray = new ModuleResource(configMain.GetModuleByName("CopyTray"));
			trie.AddResource("/printer", ref engine);
			trie.AddResource("/printer/copyTray", ref copyTray);
			trie.ConfigureResource("/printer", engine);

			Assert.Same(copyTray, trie.GetResource("/printer/copyTray"));
			Assert.Null(trie.GetResource("/printer/unknown"));
			Assert.Null(trie.GetResource("/unknown"));

			Assert.Same(engine, trie.GetConfiguredResource("/printer"));
			// GetConfiguredResource gives the engine for /printer. It gives null for
			// /printer/copyTray, because that node exists but was not configured. For
			// /printer/paperInput/tray9, which has no node, it falls back to the configured
			// ancestor /printer and gives the engine.
			Assert.Null(trie.GetConfiguredResource("/printer/copyTray"));
			Assert.Same(engine, trie.GetConfiguredResource("/printer/paperInput/tray9"));
			Assert.Null(trie.GetConfiguredResource("/unknown"));
			Assert.Equal(MriInfo.MriInfoModule, trie.GetResource("/printer/copyTray").GetMriInfo());

			// a second resource on one mri makes it ambiguous
			IModularResource again = new ModuleResource(configMain.GetModuleByName("CopyTray"));
			// The duplicate is refused by nulling the caller's reference, and the mri no longer
			// resolves to the first resource either.
			trie.AddResource("/printer/copyTray", ref again);
			Assert.Null(again);
			Assert.Null(trie.GetResource("/printer/copyTray"));
		}
	}
}
