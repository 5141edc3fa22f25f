/*
 * Tests a persistence client that each test builds afresh with Connect. Values written through
 * setter and getter pairs are checked on the way back, sometimes under a different enum member.
 * Some tests go past the client into its PersistServerSession by resource path, then check what
 * the client or a Features object over that session reports.
 */
using System.Linq;
using Ixvera.Ctlrsvc.Config2;
using Ixvera.IFace.Licenses;
using Ixvera.IFace.Persisti;
using Ixvera.ctlrsvc.Persist.Types;
using Ixvera.IFace.Systemconfig;
using Xunit;

namespace Config2.Tests
{
	/// <summary>The persistence client on the persistence stand-in, loaded with the shipped tree.</summary>
	public class PersistClientTests
	{
		/// <summary>
		/// Sets the environment, then creates the client and runs OnPri2Init. Every test asserts
		/// only after this init, so the shipped values are loaded before they are read.
		/// </summary>
		private static PersistClient Connect()
		{
			Ixvera.Pri2Host.Program.SetEnvironment();
			var client = new PersistClient();
			client.OnPri2Init();
			return client;
		}

		[Fact]
		public void InitReadsTheShippedPrinter()
		{
			var client = Connect();
			Assert.Equal(FamilyType.FamilyTypeSeneca, client.GetFamilyType());
			Assert.Equal(ProductName.SenecaSpeed110, client.GetProductName());
			Assert.Equal(ConfigLicenseType.Codemeter, client.GetProductLicenseType());
			Assert.False(client.IsVirtualSystem());
			// the VPxxxE client derives the paper input modules from the engine's inputs
			Assert.True(client.GetModulePresent("PIM1"));
			// Only the first paper input module reads as present; the second one and the inserter
			// read as absent.
			Assert.False(client.GetModulePresent("PIM2"));
			Assert.False(client.GetModulePresent("InserterN1"));
		}

		[Fact]
		public void ValuesRoundTripUnderTheirSetterAndGetterNames()
		{
			var client = Connect();
			// Every value is written before any value is read, so each getter is checked after all
			// setters have run and no setter may overwrite another's value.
			client.SetKeyopPhoneNumber("123");
			client.SetConfigType("VP120E");
			client.SetUpgradingAllowed(false);
			client.SetSystemLanguage((Language)7);
			client.SetConsoleType((ConsoleType)2);
			client.SetBrand(Brand.Dalnevo);
			client.SetMeasurementUnit(MeasurementUnit.Imperial);
			client.SetEngineGenerationType(EngineGeneration.Services2);
			client.SetEswVersion(6, 2, 1, 9);
			client.SetProductName(ProductName.SenecaSpeed110);
			client.SetContinent(Continent.Europe);

			Assert.Equal("123", client.GetKeyopPhoneNumber());
			Assert.Equal("VP120E", client.GetConfigType());
			Assert.False(client.IsUpgradingAllowed());
			Assert.Equal((Language)7, client.GetSystemLanguage());
			Assert.Equal((ConsoleType)2, client.GetConsoleType());
			// The brand is written as one enum member and read back as a different one, and the
			// assertion fixes that mapping. The engine generation check below does the same.
			Assert.Equal(Brand.QUATENEX, client.GetBrand());
			Assert.Equal(MeasurementUnit.Imperial, client.GetMeasurementUnit());
			Assert.Equal(EngineGeneration.GEN_2, client.GetEngineGenerationType());
			// The four parts come back in the order they were set: 6, 2, 1 and 9 as version,
			// release, level and patch.
			client.GetEswSoftwareVersion(out int version, out int release, out int level, out int patch);
			Assert.Equal(new[] { 6, 2, 1, 9 }, new[] { version, release, level, patch });
			Assert.Equal(ProductName.SenecaSpeed110, client.GetProductName());
			// The presentation name is never set itself; it follows from the product name set
			// above.
			Assert.Equal("varioPRINT 110", client.GetProductPresentationName());
			// The continent set through the client lands as an integer attribute on the
			// product-defines child of the root, equal to the matching REM continent value.
			Assert.Equal((int)RemContinentEnum.REM_CONTINENT_EUROPE, client.PersistServerSession.GetRoot()
				.GetChildResource(Rem.RES_PRODUCT_DEFINES).GetIntAttribute((int)RemSYSTEMSETTINGS_ATTR.ATTR_CONTINENT));
			// the NIP presence is a system-config value
			client.PersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG", out _)
				.SetBooleanAttribute((int)RemSI_SYSTEMCONFIG_ATTR.ATTR_HAS_NIP, true);
			// The flag was written straight onto the resource, not through a client setter, and
			// HasNip must still report it.
			Assert.True(client.HasNip());
		}

		[Fact]
		public void ModuleValuesAreCreatedOnFirstWriteAndFoundUnderEachName()
		{
			var client = Connect();
			// Each module value is read back right after its first write; "NewModule" is the case
			// where that write has to create the entry.
			client.SetSerialNumber("Scanner", 42);
			client.SetCiNumber("NewModule", 7);
			client.SetExternalFinisherName("Booklet maker");
			client.SetExternalFinisherType(ExternalFinisherType.FreeForUse_OLF);
			client.SetPreferredFaceDirection("CopyTray", "CopyTray_Tray", FaceDirection.FaceDirectionFaceDown);
			client.SetPreferredMaxSheetsInStapledSet("CopyTray", "CopyTray_Tray", 50);
			client.SetHasDuoTray("PIM1", "Tray2", true);

			Assert.Equal(42, client.GetSerialNumber("Scanner"));
			Assert.Equal(7, client.GetCiNumber("NewModule"));
			Assert.Equal("Booklet maker", client.GetExternalFinisherName());
			Assert.Equal(ExternalFinisherType.FreeForUse_OLF, client.GetExternalFinisherType());
			Assert.Equal(FaceDirection.FaceDirectionFaceDown, client.GetPreferredFaceDirection("CopyTray", "CopyTray_Tray"));
			Assert.Equal(50, client.GetPreferredMaxSheetsInStapledSet("CopyTray", "CopyTray_Tray"));
			Assert.True(client.GetHasDuoTray("PIM1", "Tray2"));
			// Only the tray written above reads true; another tray of the same module keeps false.
			Assert.False(client.GetHasDuoTray("PIM1", "Tray1"));
		}

		[Fact]
		public void UnsetTrayPreferencesReadAsUndefined()
		{
			var client = Connect();
			// This expects undefined for the copy tray that another test in this class sets face
			// down. It therefore relies on a client from Connect not seeing writes made through a
			// different client.
			Assert.Equal(FaceDirection.FaceDirectionUndefined, client.GetPreferredFaceDirection("CopyTray", "CopyTray_Tray"));
			Assert.Equal(FeedDirection.FeedDirectionUndefined, client.GetPreferredFeedDirection("CopyTray", "CopyTray_Tray"));
			Assert.Equal(HeaderDirection.HeaderDirectionUndefined, client.GetPreferredHeaderDirection("CopyTray", "CopyTray_Tray"));
			Assert.Equal(SheetOrder.SheetOrderUndefined, client.GetPreferredSheetOrder("CopyTray", "CopyTray_Tray"));

			client.SetPreferredFeedDirection("CopyTray", "CopyTray_Tray", FeedDirection.FeedDirectionSef);
			client.SetPreferredHeaderDirection("CopyTray", "CopyTray_Tray", HeaderDirection.HeaderDirectionHeaderDown);
			client.SetPreferredSheetOrder("CopyTray", "CopyTray_Tray", SheetOrder.SheetOrderReverse);
			Assert.Equal(FeedDirection.FeedDirectionSef, client.GetPreferredFeedDirection("CopyTray", "CopyTray_Tray"));
			Assert.Equal(HeaderDirection.HeaderDirectionHeaderDown, client.GetPreferredHeaderDirection("CopyTray", "CopyTray_Tray"));
			Assert.Equal(SheetOrder.SheetOrderReverse, client.GetPreferredSheetOrder("CopyTray", "CopyTray_Tray"));
		}

		[Fact]
		public void DongleFlagIsSeenOnceSetAndGoneOnceCleared()
		{
			var client = Connect();
			// The flag starts cleared. Set and clear each return true, and the read after each one
			// shows the new state.
			Assert.False(client.IsDongleFlag(LicenseName.VolumePac));
			Assert.True(client.SetDongleFlag(LicenseName.VolumePac));
			Assert.True(client.IsDongleFlag(LicenseName.VolumePac));
			Assert.True(client.ClearDongleFlag(LicenseName.VolumePac));
			Assert.False(client.IsDongleFlag(LicenseName.VolumePac));
		}

		[Fact]
		public void FeaturesAreDisabledAndRestoredInPersistence()
		{
			var client = Connect();
			// Load must run before GetFeatures or IsFeatureLicensed. Single throws unless exactly
			// one listed name ends in ".SCAN2FILE".
			var features = new Features(client.PersistServerSession);
			features.Load();
			string scan = features.GetFeatures().Single(f => f.EndsWith(".SCAN2FILE"));

			Assert.True(features.DisableLicense(scan));
			Assert.False(features.IsFeatureLicensed(scan));
			Assert.True(features.RestoreLicense(scan));
			// A second Features object loaded from the same session sees the feature licensed
			// again, so the restore reached persistence and not only the first object's memory.
			var reloaded = new Features(client.PersistServerSession);
			reloaded.Load();
			Assert.True(reloaded.IsFeatureLicensed(scan));

			// once the feature is gone from persistence, disabling it fails
			IResource feature = client.PersistServerSession
				.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SOFTWARE_OPTIONS/RES_LIST_SOFTWARE_OPTIONS", out _)
				.GetAllChildResources().Select(o => o.GetChildResource((int)TagIdEnum.OPTION_ENABLED_FEATURES_TAG_Rsvc))
				.Single(l => l.GetAllChildResources().Any(f => f.GetStringAttribute((int)CtlrSvcResourceAttributeType.RESATT_NAME) == "SCAN2FILE"));
			// Removes the first child of the enabled-features list of the option that names
			// SCAN2FILE. This happens after reloaded has already loaded.
			feature.RemoveChildResource(feature.GetAllChildResources()[0]);
			// DisableLicense now returns false, and the failed call leaves the feature licensed in
			// the loaded state.
			Assert.False(reloaded.DisableLicense(scan));
			Assert.True(reloaded.IsFeatureLicensed(scan));
		}
	}
}
