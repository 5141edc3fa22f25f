/*
 * Runs against the shared service, where every licence comes back absent. It checks that each
 * licence query is false and the speeds stay at 60/60, that licence files and container requests
 * fail with fixed results, and that features toggle. It also checks that observers get one call on
 * registration, that an expired licence asks for a restart, that running days advance and persist,
 * and that VolumePac stays inactive. Tests that change shared state put it back for the rest of
 * the "service" collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixvera.Ctlrsvc.Config2;
using Ixvera.IFace.Ssm2i;
using Ixvera.IFace.Systemconfig;
using IServerSession = Ixvera.IFace.Systemconfig.IServerSession;
using Xunit;

namespace Config2.Tests
{
	/// <summary>Licences behind the refusing licence library, licence monitoring, running days and VolumePac.</summary>
	[Collection("service")]
	public class LicenceJobsTests
	{
		private readonly IServerSession mSession;
		private readonly ILicenseConfig mLicences;

		public LicenceJobsTests(ServiceFixture service)
		{
			mSession = service.Session;
			mLicences = mSession.GetLicenseConfiguration();
		}

		[Fact]
		public void NothingIsLicensedAndTheBaseSpeedHolds()
		{
			// Reflection picks every parameterless method named Is…Licensed, so IsFeatureLicensed
			// is skipped and a new licence query is covered without editing the test. The method
			// name is the failure message.
			foreach (MethodInfo isLicensed in typeof(ILicenseConfig).GetMethods().Where(m => m.Name.StartsWith("Is") && m.Name.EndsWith("Licensed") && m.GetParameters().Length == 0))
			{
				Assert.False((bool)isLicensed.Invoke(mLicences, null), isLicensed.Name);
			}
			Assert.Equal(new[] { 60, 60 }, new[] { mLicences.GetLicensedSpeedSimplexPpm(), mLicences.GetLicensedSpeedDuplexPpm() });
			var overview = mLicences.GetLicenseOverview();
			Assert.Equal(4, overview.Count);
			Assert.Contains(overview, l => l.Name == Ixvera.IFace.Licenses.LicenseName.Base);
			Assert.All(overview, l => Assert.False(l.IsLicensed));
			Assert.Equal(0, mLicences.GetVolumePacCounter());
			Assert.Equal("1003", mLicences.GetVolumePacProductCode());
			Assert.Equal(LicenseType.CODEMETER, mLicences.GetLicenseType());
		}

		[Fact]
		public void LicenceFilesAndContainersAreRefused()
		{
			string folder = Path.Combine(Environment.GetEnvironmentVariable("OCETEMP"), "licence-test");
			Directory.CreateDirectory(folder);
			string licenceFile = Path.Combine(folder, "licence.WibuCmRaU");
			File.WriteAllText(licenceFile, "not a licence");
			string zip = Path.Combine(folder, "licences.zip");
			File.Delete(zip);
			using (var archive = new Ionic.Zip.ZipFile())
			{
				archive.AddFile(licenceFile, "");
				archive.Save(zip);
			}

			// A missing file fails with error_io. The plain-text file and the zip wrapping it only
			// have to not succeed; the exact result is left open.
			Assert.Equal(LicenseInstallResult.error_io, mLicences.SetLicenseFile(Path.Combine(folder, "missing.zip")));
			Assert.NotEqual(LicenseInstallResult.success, mLicences.SetLicenseFile(licenceFile));
			Assert.NotEqual(LicenseInstallResult.success, mLicences.SetLicenseFile(zip));

			Assert.Equal("", mLicences.GetLicenseContainerId());
			Assert.Equal("", mLicences.GetContainerId("1003"));
			var client = new RecordingClient();
			mLicences.CreateContainerContextFiles(folder, client);
			mLicences.CreateContainerSummaryFile(folder, SummaryFileType.WIBU, client, null, false);
			mLicences.CreateContainerSummaryFile(folder, SummaryFileType.EKOM, client, new OptionalString { Value = "1003" }, false);
			// These results are asserted straight after the calls, so each failure must be
			// reported before its call returns. The context files fail with Unknown, the WIBU
			// summary without a product code with DongleNotFound, and the EKOM summary for 1003
			// with BaseLicenseRequired.
			Assert.Equal(new[] { "ContainerContextFilesFailed Unknown", "ContainerContextFilesFailed DongleNotFound", "ContainerContextFilesFailed BaseLicenseRequired" }, client.Calls);
		}

		[Fact]
		public void FeaturesAreListedDisabledAndEnabled()
		{
			var features = mLicences.GetAllFeatures();
			Assert.Equal(5, features.Count);
			string scan = features.Single(f => f.EndsWith(".SCAN2FILE"));
			Assert.True(mLicences.DisableLicenseForFeature(scan));
			Assert.DoesNotContain(scan, mLicences.GetAllFeatures());
			Assert.True(mLicences.EnableLicenseForFeature(scan));
			Assert.Contains(scan, mLicences.GetAllFeatures());
			// Enabling a feature that is already enabled gives false. The feature ends enabled, as
			// it was found.
			Assert.False(mLicences.EnableLicenseForFeature(scan));
		}

		[Fact]
		public void ObserversGetTheLicencesAndSpeedsOnceOnRegistration()
		{
			var client = new RecordingClient();
			mLicences.RegisterLicenseObserver(client);
			mLicences.RegisterSpeedObserver(client);
			Assert.True(client.WaitFor("LicensesUpdated 0/4"));
			Assert.True(client.WaitFor("SpeedsUpdated 60/60"));
			// The pause gives any further callback time to arrive; exactly two calls means each
			// observer was notified once.
			System.Threading.Thread.Sleep(100);
			Assert.Equal(2, client.Calls.Count);
		}

		[Fact]
		public void MonitoringRunsAndAnExpiredLicenceRequestsARestart()
		{
			var monitor = ConfigServer.Instance.GetLicenseMonitor();
			Assert.Equal(60, monitor.GetLicensedSpeed(true));
			Assert.False(monitor.IsBaseLicensedNoLock());
			// The shared SSM manager keeps earlier shutdown requests, so only those added after
			// this count are checked. Expiry must add exactly one restart without confirmation.
			int requests = SsmManagerConnector.Manager.ShutdownRequests.Count;
			ConfigServer.Instance.HandleLicenseExpired();
			Assert.Equal(ShutdownMode.ShutdownModeRestartNoConfirm, SsmManagerConnector.Manager.ShutdownRequests.Skip(requests).Single());
		}

		[Fact]
		public void RunningDaysAdvanceOnANewDayAndNotifyObservers()
		{
			var controller = mSession.GetControllerConfiguration();
			int days = controller.GetRunningDays();
			var client = new RecordingClient();
			controller.RegisterRunningDaysObserver(client);
			Assert.True(client.WaitFor("RunningDaysUpdated " + days));

			// the day clock ticks after midnight
			object clock = typeof(RunningDays).GetField("clock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ConfigServer.Instance.GetRunningDays());
			clock.GetType().GetField("_yesturday", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(clock, DateTime.Today.AddDays(-1));
			clock.GetType().GetMethod("Timer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(clock, new object[] { null, null });

			Assert.True(client.WaitFor("RunningDaysUpdated " + (days + 1)));
			Assert.Equal(days + 1, controller.GetRunningDays());
			Assert.Equal(days + 1, ConfigServer.Instance.GetPersistClient().GetRunningDaysNoBackUp());
			controller.GetSelfDestructInfo(out bool enabled, out int maxDays);
			Assert.False(enabled);
			Assert.Equal(0, maxDays);
			// Writes the starting count back to the persist client so later tests on the shared
			// service start from it.
			ConfigServer.Instance.GetPersistClient().SetRunningDays(days);
		}

		[Fact]
		public void VolumePacIsInactiveAndAnSdsSessionReachesTheInsuranceManager()
		{
			var controller = mSession.GetControllerConfiguration();
			Assert.False(controller.IsVolumepacActive());
			Assert.False(controller.VerifyVolumepac());
			// Activation is refused while VerifyVolumepac is false, so VolumePac stays inactive.
			controller.SetVolumepacActive();
			Assert.False(controller.IsVolumepacActive());

			SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.SDS);
			Assert.True(ConfigServer.Instance.GetSsm2Client().IsSdsSession);
			SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.Normal);
			Assert.False(ConfigServer.Instance.GetSsm2Client().IsSdsSession);
			// the manufacturing SAM key is refused, so the insurance is never in an M&L session
			Assert.False(InsuranceManager.Instance.IsInMnLSession);
			Assert.False(controller.IsVolumepacActive());
		}
	}
}
