// Stand-in for the Pri2 process framework's host process: sets OCEROOT (to the shipped data) and
// OCETEMP when unset, runs ConfigModule up to Start, and runs Stop, Disconnect and Terminate when
// standard input ends. It also plays the network service, which tells the config service once the
// network is up.
using System;
using System.IO;
using Ixvera.Ctlrsvc.Config2;
using Ixvera.IFace.Pri2;
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Pri2Host
{
	public static class Program
	{
		public static int Main()
		{
			Pri2Runner runner = Boot();
			Console.Error.WriteLine("[PRI2] started; end standard input to stop");
			Console.In.ReadToEnd();
			runner.RunTo(Phase.Terminate);
			return 0;
		}

		/// <summary>Sets the environment and runs ConfigModule up to Start.</summary>
		public static Pri2Runner Boot()
		{
			SetEnvironment();
			Pri2Runner runner = new Pri2Runner(new ConfigModule());
			runner.RunTo(Phase.Init);
			// the network service: the server is registered, the network is up
			SystemConfigConnector.Connect().RegisterClient("NetworkService").GetControllerConfiguration().NetworkInitializationDone();
			runner.RunTo(Phase.Start);
			return runner;
		}

		/// <summary>Points OCEROOT at the shipped data and OCETEMP at a temporary folder, unless they are set.</summary>
		public static void SetEnvironment()
		{
			if (Environment.GetEnvironmentVariable("OCEROOT") == null)
			{
				Environment.SetEnvironmentVariable("OCEROOT", Path.Combine(AppContext.BaseDirectory, "data"));
			}
			if (Environment.GetEnvironmentVariable("OCETEMP") == null)
			{
				string temp = Path.Combine(Path.GetTempPath(), "config2-ocetemp");
				Directory.CreateDirectory(temp);
				Environment.SetEnvironmentVariable("OCETEMP", temp);
			}
		}
	}
}
