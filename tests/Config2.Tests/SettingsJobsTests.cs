/*
 * Tests the printer, controller and scanner configuration objects taken from one shared server
 * session: each test reads start values, writes new ones and checks that they read back. All tests
 * in the "service" collection share the fixture's session, so each test that writes a setting
 * writes chosen values back at its end for the tests that follow. Change notifications are checked
 * by subscribing a RecordingClient to the session and waiting for named calls after the setters
 * run.
 */
using System.Linq;
using Ixvera.IFace.Systemconfig;
using Xunit;

namespace Config2.Tests
{
	/// <summary>Output-tray preferences, printer, controller and scanner settings, as a client uses them.</summary>
	[Collection("service")]
	public class SettingsJobsTests
	{
		/// <summary>
		/// Taken from the fixture rather than created here, so every test in the collection works
		/// against the same server state.
		/// </summary>
		private readonly IServerSession mSession;
		private readonly IPrinterConfig mPrinter;
		private readonly IControllerConfig mController;

		public SettingsJobsTests(ServiceFixture service)
		{
			mSession = service.Session;
			// Fetched in the constructor, which xunit runs again for each test.
			mPrinter = mSession.GetPrinterConfiguration();
			mController = mSession.GetControllerConfiguration();
		}

		/// <summary>
		/// Looks a tray up by its internal name only, leaving the other fields of TrayNamesOptional
		/// unset.
		/// </summary>
		private IOutputTray Tray(string name) { return mPrinter.GetOutputTrayByName(new TrayNamesOptional { InternalName = name }); }

		[Fact]
		public void TrayPreferencesStartAtTheCapabilityDefaultsAndAreWritten()
		{
			// These first reads fix the starting preferences that the end of the test writes back.
			var copyTray = Tray("CopyTray_Tray");
			Assert.Equal(FeedDirection.FeedDirectionLef, copyTray.GetPreferredFeedDirection());
			Assert.Equal(FaceDirection.FaceDirectionFaceDown, copyTray.GetPreferredFaceDirection());
			Assert.Equal(HeaderDirection.HeaderDirectionHeaderUp, copyTray.GetPreferredHeaderDirection());
			Assert.Equal(SheetOrder.SheetOrderNormal, copyTray.GetPreferredSheetOrder());
			var upperBin = Tray("Finisher_UpperOutputBin");
			Assert.Equal(FeedDirection.FeedDirectionSef, upperBin.GetPreferredFeedDirection());
			Assert.Equal(HeaderDirection.HeaderDirectionUndefined, upperBin.GetPreferredHeaderDirection());
			// The stapled-set limit is read from a third tray, the finisher's basic bin.
			Assert.Equal(100, Tray("Finisher_BasicBin").GetPreferredMaxSheetsInStapledSet());

			// Each preference is set to a value other than its start value, so the reads that
			// follow can tell a stored write from an unchanged default.
			copyTray.SetPreferredFeedDirection(FeedDirection.FeedDirectionSef);
			copyTray.SetPreferredFaceDirection(FaceDirection.FaceDirectionFaceUp);
			copyTray.SetPreferredHeaderDirection(HeaderDirection.HeaderDirectionHeaderDown);
			copyTray.SetPreferredSheetOrder(SheetOrder.SheetOrderReverse);
			Assert.Equal(FeedDirection.FeedDirectionSef, copyTray.GetPreferredFeedDirection());
			Assert.Equal(FaceDirection.FaceDirectionFaceUp, copyTray.GetPreferredFaceDirection());
			Assert.Equal(HeaderDirection.HeaderDirectionHeaderDown, copyTray.GetPreferredHeaderDirection());
			Assert.Equal(SheetOrder.SheetOrderReverse, copyTray.GetPreferredSheetOrder());

			// Writes back exactly the values asserted at the top, so later tests on the shared
			// session see the same preferences.
			copyTray.SetPreferredFeedDirection(FeedDirection.FeedDirectionLef);
			copyTray.SetPreferredFaceDirection(FaceDirection.FaceDirectionFaceDown);
			copyTray.SetPreferredHeaderDirection(HeaderDirection.HeaderDirectionHeaderUp);
			copyTray.SetPreferredSheetOrder(SheetOrder.SheetOrderNormal);
		}

		[Fact]
		public void PrinterCapabilitiesComeFromTheEngineAndPersistence()
		{
			// The resolution and mode lists are compared in order, so the test fails if the server
			// returns them in a different order.
			Assert.Equal(new[] { PrintResolution.R600x600DPI, PrintResolution.R1200x1200DPI }, mPrinter.GetSupportedPrintResolutions());
			Assert.Equal(new[] { "Normal", "High quality" }, mPrinter.GetSupportedPrintModes().Select(m => m.PresentationName));
			// Index 1 is the second mode, "High quality".
			Assert.Equal(2, mPrinter.GetSupportedPrintModes()[1].BitsPerChannel);
			// Both maximum resolutions go into one array so a single assertion checks them
			// together, feed first.
			Assert.Equal(new[] { 1200, 1200 }, new[] { mPrinter.GetMaxFeedResolution(), mPrinter.GetMaxXFeedResolution() });
			var printSize = mPrinter.GetSupportedPrintSize(PrintingMode.DUPLEX);
			// Sizes are compared in the order MinX, MaxX, MinZ, MaxZ, so the duplex range here is
			// 148 to 330 in x and 210 to 488 in z.
			Assert.Equal(new[] { 148, 330, 210, 488 }, new[] { printSize.MinX, printSize.MaxX, printSize.MinZ, printSize.MaxZ });
			Assert.Equal(2, mPrinter.GetSupportedBitmapSize(PrintingMode.ALL).Count);
			// The media-registration sizes share the 488 z maximum of the duplex print size.
			Assert.Equal(488, mPrinter.GetSizesForMediaRegistration().MaxZ);
			// Mixed values are boxed into object arrays so that one assertion compares them
			// element by element with Equals. An int entry only matches a boxed int result, so the
			// literals must keep their types.
			Assert.Equal(new object[] { Printer.BlackWhite, 1, 2, true, false, 210 },
				new object[] { mPrinter.GetPrinter(), mPrinter.GetNumberOfToners(), mPrinter.GetTolerance(), mPrinter.HasHardPowerSwitch(), mPrinter.IsDuplexTabPrintingSupported(), mPrinter.GetZflsoMinZSize() });
			Assert.Equal(new[] { 240, 260, 280 }, new[] { mPrinter.GetMaxTonerCoverage().Normal, mPrinter.GetMaxTonerCoverage().Graphics, mPrinter.GetMaxTonerCoverage().Text });
			// The expected enum values are written as casts of raw numbers, so they are compared
			// by underlying value rather than by member name.
			Assert.Equal(new object[] { (BitmapFormat)0, 32, (PrintSharpness)0, (ThinLineControl)1, (ImageCompression)0, (SmoothingTargetText)1 },
				new object[] { mPrinter.GetBitmapFormat(), mPrinter.GetBitmapAlignment(), mPrinter.GetPrintSharpness(), mPrinter.GetThinLineControl(), mPrinter.GetImageCompression(), mPrinter.GetSmoothingTargetText() });

			// with long sheets, the long-sheet sizes, which are open-ended in z
			mPrinter.SetLongSheetSupportEnabled(true);
			// Single throws unless exactly one bitmap size is reported for simplex with long
			// sheets enabled, against the two reported for ALL with it off.
			var longBitmap = mPrinter.GetSupportedBitmapSize(PrintingMode.SIMPLEX).Single();
			int longPrint = mPrinter.GetSupportedPrintSize(PrintingMode.SIMPLEX).MaxZ;
			// Long-sheet support is switched off again before any assertion, so a failing check
			// cannot leave it on for the other tests.
			mPrinter.SetLongSheetSupportEnabled(false);
			Assert.Equal(new[] { 202, -1 }, new[] { longBitmap.Sizes.MinZ, longBitmap.Sizes.MaxZ });
			// With long sheets the simplex print size reaches 1260 in z, against the 488 maximum
			// seen above without them.
			Assert.Equal(1260, longPrint);
		}

		[Fact]
		public void PrinterSettingsAreWrittenAndTheirClientsCalledBack()
		{
			// The client is subscribed before any setter runs, so none of the notifications below
			// can be missed.
			var client = new RecordingClient();
			mSession.SubscribeToEngineChanges(client);

			mPrinter.SetCcdStatus(true);
			mPrinter.SetFillStackToMinLevel(true);
			mPrinter.SetColorGripPresent(true);
			mPrinter.SetMicrPresent(true);
			mPrinter.SetEngineGenerationType(EngineGeneration.VPI2);
			mPrinter.SetExternalFinisherName("Booklet maker");
			mPrinter.SetExternalSheetFinisherName("Sheet feeder");
			mPrinter.SetExternalFinisherRecoveryStrategy((RecoveryStrategy)2);
			mPrinter.SetExternalSheetFinisherRecoveryStrategy((RecoveryStrategy)1);
			mPrinter.SetExternalSheetFinisherType((ExternalSheetFinisherType)2);
			mPrinter.SetSpiralCleanerWarningThreshold(7000);
			mPrinter.SetPunchKit("Puncher", "Puncher_Punchkit_US");
			mPrinter.SetVersion(6, 0, 1, 2);

			Assert.True(mPrinter.GetCcdStatus() && mPrinter.GetFillStackToMinLevel() && mPrinter.GetColorGripPresent() && mPrinter.GetMicrPresent());
			Assert.Equal(EngineGeneration.VPI2, mPrinter.GetEngineGenerationType());
			Assert.Equal(new[] { "Booklet maker", "Sheet feeder" }, new[] { mPrinter.GetExternalFinisherName(), mPrinter.GetExternalSheetFinisherName() });
			Assert.Equal(new[] { (RecoveryStrategy)2, (RecoveryStrategy)1 }, new[] { mPrinter.GetExternalFinisherRecoveryStrategy(), mPrinter.GetExternalSheetFinisherRecoveryStrategy() });
			Assert.Equal((ExternalSheetFinisherType)2, mPrinter.GetExternalSheetFinisherType());
			Assert.Equal(7000, mPrinter.GetSpiralCleanerWarningThreshold());
			Assert.Equal("Puncher_Punchkit_US", mPrinter.GetPunchKit("Puncher"));
			mPrinter.GetVersion(out int version, out int release, out int level, out int patch);
			Assert.Equal(new[] { 6, 0, 1, 2 }, new[] { version, release, level, patch });
			// Only these callbacks are awaited; the color grip, Micr, engine generation and
			// version setters are checked by reading back alone. The threshold entry carries the
			// new value, 7000, in its text.
			foreach (string call in new[] { "CcdChanged", "FillStackToMinLevelChanged", "ExternalFinisherNameChanged", "ExternalSheetFinisherNameChanged",
				"ExternalFinisherRecoveryStrategyChanged", "ExternalSheetFinisherRecoveryStrategyChanged", "ExternalSheetFinisherTypeChanged",
				"SpiralCleanerWarningThresholdChanged 7000", "PunchKitChanged" })
			{
				// The call name is passed as the failure message, so a missing callback is named
				// in the test output.
				Assert.True(client.WaitFor(call), call);
			}

			// Writes fixed values back over the settings changed above.
			mPrinter.SetCcdStatus(false);
			mPrinter.SetFillStackToMinLevel(false);
			mPrinter.SetColorGripPresent(false);
			mPrinter.SetMicrPresent(false);
			mPrinter.SetEngineGenerationType(EngineGeneration.VPI);
			mPrinter.SetSpiralCleanerWarningThreshold(5000);
			mPrinter.SetPunchKit("Puncher", "Puncher_Punchkit_ROW");
			mPrinter.SetVersion(5, 1, 0, 7);
		}

		[Fact]
		public void ControllerSettingsAreWrittenAndReadBack()
		{
			// Short alias that keeps the long assertion rows readable.
			var c = mController;
			var client = new RecordingClient();
			mSession.SubscribeToControllerChanges(client);
			// Identity and state are read before any write and compared in one object array.
			Assert.Equal(new object[] { "4711", "VP110E", ProductName.SenecaSpeed110, "VarioPrint 110", FamilyType.FamilyTypeSeneca, "Ixvera", "public", SecurityLevel.Unknown },
				new object[] { c.GetControllerSerialNumber(), c.GetConfigType(), c.GetProductName(), c.GetProductPresentationNameExternalInterface(), c.GetFamilyType(), c.GetVendorPresentationName(), c.GetSnmpReadCommunity(), c.GetSecurityLevel() });
			// Five flags in one array, of which only the first-boot and advanced-media-adjustment
			// flags are expected true.
			Assert.Equal(new[] { true, false, false, false, true }, new[] { c.IsFirstBootAfterUpgrade(), c.IsInRAndDMode(), c.GetIsDeviceSimulator(), c.GetAutoconfigurationNeeded(), c.IsEditAdvancedMediaAdjustmentsAllowed() });
			// The firmware revision is read before SetDdiInfo below writes a new DDI info.
			Assert.Equal(678, c.GetDdiInfo().FwVersion.Svn);

			c.SetSerialNumber("SN-0042");
			c.SetConfigType("VP120E");
			c.SetKeyopPhoneNumber("1"); c.SetLocalSupportPhoneNumber("2"); c.SetSystemAdminPhoneNumber("3");
			c.SetContactPersonForService("Jane"); c.SetContactWebsiteForService("jane.example");
			c.SetPrinterLocation("Hall B");
			c.SetContinent(Continent.NorthAmerica);
			c.SetSystemLanguage((Language)5);
			c.SetMeasurementUnit(MeasurementUnit.Imperial);
			c.SetBrand(Brand.Dalnevo);
			c.SetConsoleType((ConsoleType)2);
			c.SetCountDuplexAsSimplex(true); c.SetCountLargeAsMedium(false);
			c.SetUpgradingAllowed(false);
			c.SetAutoconfigurationNeeded(true);
			c.SetAutoconfigurationEnvironment(AutoconfigEnvironment.TestEnvironment);
			c.SetPowersavingDevice(PowersavingDevice.Nip);
			c.SetEnabledModification(new BstModification { Id = 13, Name = "iHCM", Description = "iHCM in the middle", Enabled = true });
			// Only MemorySize and DllVersion.Major are set on the new DDI info, and only those two
			// are read back below.
			var ddi = new DdiInfo { MemorySize = 1024 };
			ddi.DllVersion.Major = 2;
			c.SetDdiInfo(ddi);
			c.SetMAndLMode(true);

			// The digits-only serial is derived from the string just set: "SN-0042" is expected to
			// give 42.
			Assert.Equal(new object[] { "SN-0042", 42, "VP120E", "1", "2", "3", "Jane", "jane.example", "Hall B" },
				new object[] { c.GetSerialNumber(), c.GetSerialnumberInDigits(), c.GetConfigType(), c.GetKeyopPhoneNumber(), c.GetLocalSupportPhoneNumber(), c.GetSystemAdminPhoneNumber(), c.GetContactPersonForService(), c.GetContactWebsiteForService(), c.GetPrinterLocation() });
			Assert.Equal(new object[] { Continent.NorthAmerica, (Language)5, MeasurementUnit.Imperial, Brand.Dalnevo, (ConsoleType)2, true, false, false, true, AutoconfigEnvironment.TestEnvironment, PowersavingDevice.Nip, true },
				new object[] { c.GetContinent(), c.GetSystemLanguage(), c.GetMeasurementUnit(), c.GetBrand(), c.GetConsoleType(), c.GetCountDuplexAsSimplex(), c.GetCountLargeAsMedium(), c.IsUpgradingAllowed(), c.GetAutoconfigurationNeeded(), c.GetAutoconfigEnvironment(), c.GetPowersavingDevice(), c.HasAutoOnCapability() });
			// Returns true when a modification is enabled and hands it out through the out
			// parameter; the one written above has Enabled set.
			Assert.True(c.GetEnabledModification(out BstModification modification));
			Assert.Equal("iHCM", modification.Name);
			Assert.Equal(new[] { 1024, 2 }, new[] { c.GetDdiInfo().MemorySize, c.GetDdiInfo().DllVersion.Major });
			// Callback texts for mode changes carry the new value, here True, while the later
			// reset is expected to report False.
			Assert.True(client.WaitFor("MAndLModeChanged True"));
			Assert.True(client.WaitFor("UpgradingAllowedChanged"));
			Assert.True(client.WaitFor("ControllerConfigurationChanged"));

			// Writes fixed values back over the settings changed above, starting with the M and L
			// mode.
			c.SetMAndLMode(false);
			c.SetKeyopPhoneNumber("+31 77 000 0001"); c.SetLocalSupportPhoneNumber("+31 77 000 0002"); c.SetSystemAdminPhoneNumber("+31 77 000 0003");
			c.SetContactPersonForService("Service desk"); c.SetContactWebsiteForService("service.ixvera.example"); c.SetPrinterLocation("Print room");
			c.SetSerialNumber("0"); c.SetConfigType("VP110E"); c.SetContinent(Continent.Europe); c.SetSystemLanguage((Language)0);
			c.SetMeasurementUnit(MeasurementUnit.Metric); c.SetBrand(Brand.Ixvera); c.SetConsoleType((ConsoleType)1);
			c.SetCountDuplexAsSimplex(false); c.SetCountLargeAsMedium(true); c.SetUpgradingAllowed(true); c.SetAutoconfigurationNeeded(false);
			c.SetAutoconfigurationEnvironment(AutoconfigEnvironment.ProductionEnvironment); c.SetPowersavingDevice(PowersavingDevice.None);
			c.SetEnabledModification(new BstModification { Id = 0, Name = "none", Description = "No modification", Enabled = false });
			// Waiting here keeps the test running until the reset's notification has arrived.
			Assert.True(client.WaitFor("MAndLModeChanged False"));
		}

		[Fact]
		public void ScannerAndAdfArePresentWithTheirSizes()
		{
			// The scanner settings are only read, so nothing needs writing back.
			var scanner = mSession.GetScannerConfiguration();
			Assert.Equal(Scanner.ModuleScannerColor, scanner.GetScanner());
			Assert.True(scanner.IsScannerPresent());
			Assert.True(scanner.IsAdfPresent());
			var platen = scanner.GetSupportedScanSizeGlassplaten();
			// Glass-platen sizes in the order MinX, MaxX, MinZ, MaxZ.
			Assert.Equal(new[] { 100, 297, 140, 432 }, new[] { platen.MinX, platen.MaxX, platen.MinZ, platen.MaxZ });
			// The document feeder's smallest x, 140, differs from the platen's 100.
			Assert.Equal(140, scanner.GetSupportedScanSizeAdf().MinX);
		}
	}
}
