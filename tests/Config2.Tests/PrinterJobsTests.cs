/*
 * Drives the running service through the fixture's shared session. It checks the printer topology,
 * lookups by name and MRI, the capability adapters, the error bin, change callbacks and engine
 * configuration commits. The counts and names asserted are those of the shipped configuration. The
 * commit test changes that configuration and writes it back at its end, so the other tests in the
 * "service" collection find it as shipped. Tests that need their own callbacks or must unregister
 * use a separately registered session, which leaves the fixture's session registered.
 */
using System.Linq;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Xunit;

namespace Config2.Tests
{
	/// <summary>Sessions, the printer's topology, trays by name, the error bin and configuration changes, as a client uses them.</summary>
	[Collection("service")]
	public class PrinterJobsTests
	{
		private readonly IServerSession mSession;
		/// <summary>
		/// Taken once per test class instance and read by every test; it reflects configuration
		/// changes made later, as the commit test shows.
		/// </summary>
		private readonly IPrinterConfig mPrinter;

		public PrinterJobsTests(ServiceFixture service)
		{
			mSession = service.Session;
			mPrinter = mSession.GetPrinterConfiguration();
		}

		/// <summary>
		/// Turns trays into their internal names so lists can be compared or searched as strings.
		/// </summary>
		private static string[] Names(System.Collections.Generic.IEnumerable<IOutputTray> trays) { return trays.Select(t => t.GetName()).ToArray(); }

		[Fact]
		public void SubscribedClientsAreCalledBackUntilTheyUnregister()
		{
			// A separate session, so its UnregisterClient leaves the fixture's session registered.
			var session = SystemConfigConnector.Connect().RegisterClient("subscriber");
			var client = new RecordingClient();
			session.SubscribeToControllerChanges(client);
			session.SubscribeToEngineChanges(client);
			var controller = session.GetControllerConfiguration();
			var printer = session.GetPrinterConfiguration();
			// Kept so the serial number can be written back once the callbacks have been checked.
			string serial = controller.GetSerialNumber();

			controller.SetSerialNumber("1234");
			// Callbacks are awaited by polling, for up to 5 s, rather than expected before the
			// setter returns.
			Assert.True(client.WaitFor("ControllerConfigurationChanged"));
			Assert.Equal("1234", controller.GetSerialNumber());
			printer.SetExternalFinisherType(ExternalFinisherType.ExFinisherPostPress);
			Assert.True(client.WaitFor("ExternalFinisherTypeChanged"));

			// After unregistering, the same kinds of change are made again. The 200 ms pause gives
			// any late callback time to arrive, and each count must still be one.
			session.UnregisterClient();
			controller.SetSerialNumber(serial);
			printer.SetExternalFinisherType(ExternalFinisherType.ExFinisherPostPress);
			System.Threading.Thread.Sleep(200);
			Assert.Equal(1, client.Count("ControllerConfigurationChanged"));
			Assert.Equal(1, client.Count("ExternalFinisherTypeChanged"));
		}

		[Fact]
		public void TopologyListsModulesTraysAndBinsAndFindsThemByNameAndMri()
		{
			// All modules number eleven; the available ones are these eight, in this order.
			Assert.Equal(11, mPrinter.GetAllModules().Count);
			Assert.Equal(new[] { "ADF", "CopyTray", "Engine", "Finisher", "PIM1", "Puncher", "Puncher_Punchkit_ROW", "Scanner" },
				mPrinter.GetAvailableModules().Select(m => m.GetModuleName()));
			// The roll feeder tray is known but not available, so it appears only in the full
			// list.
			Assert.Equal(new[] { "RollFeeder_Roll", "Tray1", "Tray2" }, mPrinter.GetAllInputTrays().Select(t => t.GetName()));
			Assert.Equal(new[] { "Tray1", "Tray2" }, mPrinter.GetAvailableInputTrays().Select(t => t.GetName()));
			Assert.Equal(6, mPrinter.GetAllOutputTrays().Count);
			Assert.Equal(new[] { "CopyTray_Tray", "Finisher_BasicBin", "Finisher_UpperOutputBin" }, Names(mPrinter.GetAvailableOutputTrays()));
			Assert.Equal("Engine_WasteToner", mPrinter.GetAvailableWasteBins().Single().GetName());

			Assert.Equal("/printer/wasteToner", mPrinter.GetWasteBinByName("Engine_WasteToner").GetMri());
			Assert.Equal(WasteType.toner, mPrinter.GetWasteBinByMri("/printer/wasteToner").GetWasteType());
			Assert.Equal("Engine", mPrinter.GetWasteBinByMri("/printer/wasteToner").GetModule().GetModuleName());
			Assert.Equal("CopyTray", mPrinter.GetModuleByMri("/printer/copyTray").GetModuleName());
			Assert.Equal("PIM1", mPrinter.GetInputTrayByMri("/printer/paperInput/pim1/tray1").GetModule().GetModuleName());
			Assert.Equal("/printer/puncher", mPrinter.GetModuleByName("Puncher").GetMri());
			// a resource that is not present, or not known, gives an adapter over nothing
			Assert.Equal("", mPrinter.GetModuleByMri("/printer/stacker").GetModuleName());
			Assert.Equal("", mPrinter.GetModuleByMri("/folder/unit").GetMri());
			Assert.Equal("", mPrinter.GetInputTrayByMri("/printer/paperInput/rollfeeder/roll").GetName());
			Assert.Equal("", mPrinter.GetWasteBinByMri("/nothing").GetName());

			Assert.Equal(MriInfo.MriInfoModule, mSession.GetMriInfo("/printer"));
			Assert.Equal(MriInfo.MriInfoOutputTray, mSession.GetMriInfo("/printer/copyTray/tray"));
			Assert.Equal(MriInfo.MriInfoInputTray, mSession.GetMriInfo("/printer/paperInput/pim1/tray2"));
			Assert.Equal(MriInfo.MriInfoWasteBin, mSession.GetMriInfo("/printer/wasteToner"));
			Assert.Equal(MriInfo.MriInfoController, mSession.GetMriInfo("/controller"));
			// The stacker reads as unknown only while it is absent; after the commit below adds
			// it, the same MRI reads as a module.
			Assert.Equal(MriInfo.MriInfoUnknown, mSession.GetMriInfo("/printer/stacker"));
			Assert.Equal(MriInfo.MriInfoUnknown, mSession.GetMriInfo("/nothing"));
		}

		[Fact]
		public void AdaptersGiveTheDetailsOfTheCapabilities()
		{
			var finisher = mPrinter.GetModuleByName("Finisher");
			Assert.Equal(ModuleType.output, finisher.GetModuleType());
			Assert.True(finisher.HasConfigurableName());
			Assert.Equal(new[] { Consumable.Staple_1 }, finisher.GetConsumables());
			var crease = finisher.GetFinishingActions().Single();
			Assert.Equal(FinishingActionType.Crease, crease.Type);
			Assert.Equal(new[] { FinishingActionValue.CreaseOn, FinishingActionValue.CreaseOff }, crease.AllowedValues);
			Assert.Equal(new[] { FinishingActionValue.Unprunched, FinishingActionValue.TwoHole, FinishingActionValue.FourHole },
				mPrinter.GetModuleByName("Puncher").GetFinishingActions().Single().AllowedValues);
			// This punch kit refers to the puncher but is not present; the present kit is the ROW
			// one in the available list.
			var kit = mPrinter.GetModuleByName("Puncher_Punchkit_US");
			Assert.Equal("Puncher", kit.GetReferenceModule().GetModuleName());
			Assert.Equal(ModulePosition.ModulePositionImposition, kit.GetModulePosition());
			Assert.False(kit.IsPresent());
			Assert.Equal(-1, finisher.GetMaxZ());

			var basicBin = finisher.GetOutputTrays().Single(t => t.GetName() == "Finisher_BasicBin");
			var names = basicBin.GetNames();
			// Compares tray number, presentation name, MRI and the single JDF name in one array.
			Assert.Equal(new object[] { 3, "Stacking bin", "/printer/finisher/basicBin", "Finisher" }, new object[] { names.TrayNumber, names.PresentationName, names.Mri, names.Jdf.Single() });
			Assert.Equal(new[] { "UpperBin", "Finisher" }, mPrinter.GetOutputTrayByName(new TrayNamesOptional { InternalName = "Finisher_UpperOutputBin" }).GetNames().Jdf);
			// a tray configured without a names block has only its internal name
			IOutputTray unnamed = new Ixvera.Ctlrsvc.Config2.OutputTrayAdapter(new Ixvera.Ctlrsvc.Config2.OutputTray_Type { name = "Unnamed_Tray" });
			// With no names block, the tray number reads as 0 and the internal name comes from the
			// tray's own name.
			Assert.Equal(new object[] { "Unnamed_Tray", 0 }, new object[] { unnamed.GetNames().InternalName, unnamed.GetNames().TrayNumber });
			Assert.Equal(StopBoundaryWhenFull.yes, basicBin.GetPreferredStopBoundaryWhenFull());
			Assert.True(basicBin.HasHeightSensor() && basicBin.IsOffsetStackingSupported() && basicBin.IsEnabled());
			// The maximum stack height is returned through the out parameter for stack index 0.
			basicBin.GetStackDetails(0, out int maxHeight);
			Assert.Equal(300, maxHeight);
			Assert.Equal(30, basicBin.GetStackLimits(0).MaxStapledSets);
			var limits = basicBin.GetTrayLimits();
			// LargeSheetTray is compared as the string "true", not as a bool.
			Assert.Equal(new object[] { 3000, 364, true, false, "true" },
				new object[] { limits.MaxSheets, limits.LargeSheetZSize, limits.FullWhenContainsTabsChanged, limits.FullWhenLargeAfterSmall, limits.LargeSheetTray });
			Assert.Equal(488, mPrinter.GetOutputTrayByName(new TrayNamesOptional { InternalName = "CopyTray_Tray" }).GetSupportedPaperDimensions().MaxZ);

			var tray1 = mPrinter.GetInputTrayByMri("/printer/paperInput/pim1/tray1");
			Assert.Equal(new[] { MediaKind.NORMAL, MediaKind.COATED }, tray1.GetSupportedInputs());
			tray1.GetSupportedPaperWeights(out int minWeight, out int maxWeight);
			tray1.GetSupportedSheetDimensions(out int minX, out int maxX, out int minZ, out int maxZ);
			Assert.Equal(new[] { 60, 300, 148, 330, 210, 488 }, new[] { minWeight, maxWeight, minX, maxX, minZ, maxZ });
			Assert.True(tray1.HasEmptySensor() && tray1.CanBeOpenedViaSoftware() && !tray1.IsAlwaysOpenTray());
			var capabilities = tray1.GetMediaCapabilities();
			// The third capability has no surface and is the tab capability.
			Assert.Equal(new[] { "uncoated", "coated", null }, capabilities.Select(c => c.Surface));
			Assert.Equal(MediaFeedDirection.LEF, capabilities[0].FeedDirection);
			Assert.True(capabilities[2].IsTab);
			// The first capability reports its maximum height as int.MaxValue.
			Assert.Equal(int.MaxValue, capabilities[0].MaxHeight);
		}

		[Fact]
		public void OutputTraysAreFoundByEachKindOfName()
		{
			// Returns the internal name of the tray found by whichever single field of the name is
			// filled in.
			string Find(TrayNamesOptional name) { return mPrinter.GetOutputTrayByName(name).GetName(); }
			Assert.Equal("CopyTray_Tray", Find(new TrayNamesOptional { InternalName = "CopyTray_Tray" }));
			Assert.Equal("Finisher_UpperOutputBin", Find(new TrayNamesOptional { PresentationName = "Upper bin" }));
			Assert.Equal("Finisher_BasicBin", Find(new TrayNamesOptional { TrayNumber = 3 }));
			Assert.Equal("Finisher_UpperOutputBin", Find(new TrayNamesOptional { Ojt = "ojt-upper" }));
			Assert.Equal("Finisher_UpperOutputBin", Find(new TrayNamesOptional { Xpif = "xpif-upper" }));
			Assert.Equal("Finisher_UpperOutputBin", Find(new TrayNamesOptional { Xjt = "xjt-upper" }));
			Assert.Equal("Finisher_UpperOutputBin", Find(new TrayNamesOptional { Kdk = "kdk-upper" }));
			Assert.Equal("CopyTray_Tray", Find(new TrayNamesOptional { Mri = "/printer/copyTray/tray" }));
			Assert.Equal("CopyTray_Tray", Find(new TrayNamesOptional { Ps = "Tray-1" }));
			// The stacker tray is found by name even though it is not available, so this lookup
			// searches every tray.
			Assert.Equal("StackerStapler_MainTray", Find(new TrayNamesOptional { PresentationName = "Stacker" }));

			// of the available trays with a name, the preferred one
			Assert.Equal("Finisher_BasicBin", mPrinter.GetAvailableOutputTrayByName(new TrayNamesOptional { Jdf = "Finisher" }).GetName());
			// The same stacker name that is found above is not available, so the availability
			// check is false and the available lookup throws.
			Assert.False(mPrinter.HasAvailableOutputTrayByName(new TrayNamesOptional { PresentationName = "Stacker" }));
			Assert.True(mPrinter.HasAvailableOutputTrayByName(new TrayNamesOptional { Jdf = "CopyTray" }));
			Assert.Throws<DusFatalException>(() => mPrinter.GetAvailableOutputTrayByName(new TrayNamesOptional { PresentationName = "Stacker" }));
			// A name given only in one of these four fields is refused with DusFatalException.
			foreach (var obsolete in new[] { new TrayNamesOptional { Pdf = "x" }, new TrayNamesOptional { Xps = "x" }, new TrayNamesOptional { Pjl = "x" }, new TrayNamesOptional { Pcl = "x" } })
			{
				Assert.Throws<DusFatalException>(() => mPrinter.GetOutputTrayByName(obsolete));
			}
		}

		[Fact]
		public void ErrorBinIsTheMostPreferredAndTheSecondBestForAJobToIt()
		{
			Assert.Equal("Finisher_UpperOutputBin", mPrinter.GetErrorBin().GetName());
			// For a job whose target is the error bin itself, the next preferred tray is given;
			// for any other target, the error bin is.
			Assert.Equal("CopyTray_Tray", mPrinter.GetErrorBinForJob("Finisher_UpperOutputBin").GetName());
			Assert.Equal("Finisher_UpperOutputBin", mPrinter.GetErrorBinForJob("CopyTray_Tray").GetName());
		}

		[Fact]
		public void CommitChangesRejectsOrKeepsTheConfiguration()
		{
			var client = new RecordingClient();
			var session = SystemConfigConnector.Connect().RegisterClient("configurator");
			session.SubscribeToEngineChanges(client);
			var spec = session.UpdateEngineConfiguration();

			// Setting the copy tray present when it already is leaves nothing to commit.
			spec.SetResource("/printer/copyTray", true);
			Assert.Equal(CommitResult.cfg_not_changed, spec.Commit());
			spec.SetResource("/printer/copyTray", false);
			// Removing the copy tray is rejected, and the module stays present.
			Assert.Equal(CommitResult.cfg_rejected, spec.Commit());
			Assert.True(mPrinter.GetModuleByName("CopyTray").IsPresent());

			spec.SetResource("/printer/stacker", true);
			spec.SetDuotray("/printer/paperInput/pim1/tray2", true);
			// Adding the stacker and making tray 2 a duo tray is a change, and engine subscribers
			// are called back.
			Assert.Equal(CommitResult.cfg_changed, spec.Commit());
			Assert.True(client.WaitFor("EngineConfigurationChanged"));
			Assert.Contains("StackerStapler_MainTray", Names(mPrinter.GetAvailableOutputTrays()));
			Assert.Equal(MriInfo.MriInfoModule, mSession.GetMriInfo("/printer/stacker"));
			// With the stacker present, another bin becomes the error bin.
			Assert.Equal("Seneca_ErrorBin", mPrinter.GetErrorBin().GetName());
			Assert.True(mPrinter.GetInputTrayByMri("/printer/paperInput/pim1/tray2").IsDuoTray());
			// The commit also reaches the server's persistence client, which now reports the
			// stacker module present.
			Assert.True(Ixvera.Ctlrsvc.Config2.ConfigServer.Instance.GetPersistClient().GetModulePresent("StackerStapler"));

			// Sets all three resources back so the configuration matches what the other tests in
			// the collection read; the error bin returns to the upper bin.
			spec.SetResource("/printer/copyTray", true);
			spec.SetResource("/printer/stacker", false);
			spec.SetDuotray("/printer/paperInput/pim1/tray2", false);
			Assert.Equal(CommitResult.cfg_changed, spec.Commit());
			Assert.DoesNotContain("StackerStapler_MainTray", Names(mPrinter.GetAvailableOutputTrays()));
			Assert.Equal("Finisher_UpperOutputBin", mPrinter.GetErrorBin().GetName());
			Assert.False(mPrinter.GetInputTrayByMri("/printer/paperInput/pim1/tray2").IsDuoTray());
		}
	}
}
