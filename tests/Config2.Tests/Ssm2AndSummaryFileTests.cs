/*
 * Tests the system-mode client's observer notifications for entering and leaving SDS sessions, and
 * the XML round trip of a summary file. The observer records the order of its calls, and a polling
 * helper waits for them because they arrive on other threads.
 */
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Ixvera.Ctlrsvc.Config2;
using Ixvera.IFace.Ssm2i;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Config2.Tests
{
	public class Ssm2AndSummaryFileTests
	{
		private class Observer : ISsm2Observer
		{
			/// <summary>
			/// Updated with Interlocked because notifications may run on other threads.
			/// </summary>
			public int Entered;
			public int Left;
			public readonly System.Collections.Concurrent.ConcurrentQueue<string> Order = new System.Collections.Concurrent.ConcurrentQueue<string>();
			/// <summary>
			/// Sleeping before recording means that an enter running at the same time as the
			/// following leave would be recorded after it in Order.
			/// </summary>
			public void EnterSDSSession() { Thread.Sleep(50); Interlocked.Increment(ref Entered); Order.Enqueue("enter"); }
			public void LeaveSDSSession() { Interlocked.Increment(ref Left); Order.Enqueue("leave"); }
		}

		/// <summary>
		/// Polls up to 100 times at 20 ms, about two seconds, and returns without failing; the
		/// caller's assertion decides the outcome.
		/// </summary>
		private static void WaitFor(System.Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
			{
				Thread.Sleep(20);
			}
		}

		[Fact]
		public void EnteringAndLeavingAnSdsSessionNotifiesObserversOnceEach()
		{
			var client = new Ssm2Client();
			client.Connect();
			client.RegisterSystemMode();
			var observer = new Observer();
			client.registerObserver(observer);

			SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.SDS);
			// A second SDS change while already in SDS must not notify again, since the final
			// order expects one enter per session.
			SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.SDS);
			WaitFor(() => observer.Entered > 0);
			Assert.True(client.IsSdsSession);
			SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.Normal);
			WaitFor(() => observer.Left > 0);
			// entered and left in quick succession, from the system-mode server's own thread and with free pool workers: the observers hear it in that order
			ThreadPool.SetMinThreads(8, 8);
			var server = new Thread(() =>
			{
				SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.SDS);
				SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.Normal);
			});
			server.Start();
			server.Join();
			// Both counts reaching 2 means the second session was both entered and left.
			WaitFor(() => observer.Entered > 1 && observer.Left > 1);
			client.UnregisterClient();

			// Gives late notifications time to arrive before the order is checked.
			Thread.Sleep(100);
			Assert.Equal("enter leave enter leave", string.Join(" ", observer.Order));
		}

		[Fact]
		public void SummaryFileWrittenReadsBack()
		{
			// A fixed temp path, overwritten on each run.
			string file = Path.Combine(Path.GetTempPath(), "config2-summary-test.xml");
			var summary = new SummaryFile
			{
				FormatVersion = "1.0",
				ContainerType = SummaryFileContainerType.CmAct,
				MachineSN = "4711",
				Owner = new SummaryFileOwner { Name = "Operator", EmailAddress = "op@example.com" },
			};
			Assert.True(summary.Serialize(file));

			SummaryFile read;
			using (var reader = File.OpenText(file))
			{
				// Read back with a plain XmlSerializer, so the file must match the type's default
				// XML mapping.
				read = (SummaryFile)new XmlSerializer(typeof(SummaryFile)).Deserialize(reader);
			}
			// The CmAct member is written as "Cm-Act" in the XML text.
			Assert.Contains("Cm-Act", File.ReadAllText(file));
			Assert.Equal("4711", read.MachineSN);
			Assert.Equal(SummaryFileContainerType.CmAct, read.ContainerType);
			Assert.Equal("op@example.com", read.Owner.EmailAddress);
		}
	}
}
