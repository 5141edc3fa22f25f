/*
 * Boots the service once for every test class in the "service" collection and registers one client
 * session over it. Auto-property initialisers run in declaration order, so the boot happens before
 * the connect. Dispose runs the service to its terminate phase after the collection is done.
 * RecordingClient implements the service's callback interfaces by appending one text per call to a
 * concurrent queue. Tests poll that queue with WaitFor and tally it with Count.
 */
using System;
using Ixvera.IFace.Pri2;
using Ixvera.IFace.Systemconfig;
using Xunit;

namespace Config2.Tests
{
	/// <summary>Boots the service once, as the start does, and connects a client to it; shuts it down at the end.</summary>
	public class ServiceFixture : IDisposable
	{
		public Pri2Runner Runner { get; } = Ixvera.Pri2Host.Program.Boot();

		public IServerSession Session { get; } = SystemConfigConnector.Connect().RegisterClient("Config2.Tests");

		public void Dispose()
		{
			// Runs the service through to the terminate phase once the last test of the collection
			// has finished.
			Runner.RunTo(Phase.Terminate);
		}
	}

	/// <summary>
	/// Ties the "service" name used on test classes to this fixture, so they share one instance.
	/// </summary>
	[CollectionDefinition("service")]
	public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
}

namespace Config2.Tests
{
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	/// <summary>A client of the service that records the calls it gets back.</summary>
	public class RecordingClient : IControllerConfigClient, IEngineConfigClient, ILicenseNotifications, ISpeedNotifications,
		IRunningDaysNotifications, ICreateContainerContextFilesClient
	{
		/// <summary>
		/// Holds one entry per callback. Where a callback has arguments, they are appended after a
		/// space, so a caller of WaitFor or Count must give the same full text.
		/// </summary>
		public ConcurrentQueue<string> Calls { get; } = new ConcurrentQueue<string>();

		private void Record(string call) { Calls.Enqueue(call); }

		/// <summary>Waits until the call has come, or 5 s; true if it came.</summary>
		public bool WaitFor(string call)
		{
			// Polls at most 250 times with a 20 ms sleep, about 5 s in all, and stops as soon as
			// the call is seen.
			for (int i = 0; i < 250 && !Calls.Contains(call); i++)
			{
				Thread.Sleep(20);
			}
			// Checks once more after the loop, so a call that arrives during the last sleep still
			// counts.
			return Calls.Contains(call);
		}

		public int Count(string call) { return Calls.Count(c => c == call); }

		public void ControllerConfigurationChanged() { Record("ControllerConfigurationChanged"); }
		public void MAndLModeChanged(bool inMAndLMode) { Record("MAndLModeChanged " + inMAndLMode); }
		public void UpgradingAllowedChanged() { Record("UpgradingAllowedChanged"); }
		public void EngineConfigurationChanged() { Record("EngineConfigurationChanged"); }
		public void CcdChanged() { Record("CcdChanged"); }
		public void FillStackToMinLevelChanged() { Record("FillStackToMinLevelChanged"); }
		public void PunchKitChanged() { Record("PunchKitChanged"); }
		public void ExternalFinisherTypeChanged() { Record("ExternalFinisherTypeChanged"); }
		public void ExternalSheetFinisherTypeChanged() { Record("ExternalSheetFinisherTypeChanged"); }
		public void ExternalFinisherRecoveryStrategyChanged() { Record("ExternalFinisherRecoveryStrategyChanged"); }
		public void ExternalSheetFinisherRecoveryStrategyChanged() { Record("ExternalSheetFinisherRecoveryStrategyChanged"); }
		public void ExternalFinisherNameChanged() { Record("ExternalFinisherNameChanged"); }
		public void ExternalSheetFinisherNameChanged() { Record("ExternalSheetFinisherNameChanged"); }
		public void SpiralCleanerWarningThresholdChanged(int warningThreshold) { Record("SpiralCleanerWarningThresholdChanged " + warningThreshold); }
		/// <summary>
		/// Records licensed and total counts; for example, 3 licensed of 5 gives "LicensesUpdated
		/// 3/5".
		/// </summary>
		public void LicensesUpdated(List<LicenseInfo> licenses) { Record("LicensesUpdated " + licenses.Count(l => l.IsLicensed) + "/" + licenses.Count); }
		public void SpeedsUpdated(int simplexSpeed, int duplexSpeed) { Record("SpeedsUpdated " + simplexSpeed + "/" + duplexSpeed); }
		public void RunningDaysUpdated(int runningDays) { Record("RunningDaysUpdated " + runningDays); }
		public void ContainerContextFilesCreated(List<string> files) { Record("ContainerContextFilesCreated " + files.Count); }
		public void ContainerContextFilesFailed(LicenseSummaryFileCreationResult result) { Record("ContainerContextFilesFailed " + result); }
	}
}
