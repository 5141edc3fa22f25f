// Stand-in for the Pri2 process framework's host process: sets OCEROOT (to the shipped data) and
// OCETEMP when unset, runs the module up to Start, and runs Stop, Disconnect and Terminate when
// standard input ends.
using System;
using System.IO;
using Ixvera.IFace.Pri2;

namespace Ixvera.Pri2Host
{
	public static class Program
	{
		public static int Main()
		{
			Pri2Runner runner = Boot();
			Console.In.ReadToEnd();
			if (runner != null)
			{
				runner.RunTo(Phase.Terminate);
			}
			return 0;
		}

		/// <summary>Sets the environment and runs the module up to Start; null while there is no module to run.</summary>
		public static Pri2Runner Boot()
		{
			SetEnvironment();
			Console.Error.WriteLine("[PRI2] no module to run yet");
			return null;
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
