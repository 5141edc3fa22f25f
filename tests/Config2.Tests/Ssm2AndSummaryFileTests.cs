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
			public int Entered;
			public int Left;
			public void EnterSDSSession() { Interlocked.Increment(ref Entered); }
			public void LeaveSDSSession() { Interlocked.Increment(ref Left); }
		}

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
			SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.SDS);
			WaitFor(() => observer.Entered > 0);
			Assert.True(client.IsSdsSession);
			SsmManagerConnector.Manager.ChangeSystemMode(SystemMode.Normal);
			WaitFor(() => observer.Left > 0);
			client.UnregisterClient();

			Thread.Sleep(100);
			Assert.Equal(1, observer.Entered);
			Assert.Equal(1, observer.Left);
		}

		[Fact]
		public void SummaryFileWrittenReadsBack()
		{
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
				read = (SummaryFile)new XmlSerializer(typeof(SummaryFile)).Deserialize(reader);
			}
			Assert.Contains("Cm-Act", File.ReadAllText(file));
			Assert.Equal("4711", read.MachineSN);
			Assert.Equal(SummaryFileContainerType.CmAct, read.ContainerType);
			Assert.Equal("op@example.com", read.Owner.EmailAddress);
		}
	}
}
