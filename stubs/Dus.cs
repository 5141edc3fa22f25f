// Stand-in for the maker's tracing library Ixvera.Proglibs.Dus: traces go to standard error with
// their level; a failed Assert and every Fatal throw a DusFatalException that carries the message
// (the real library ends the process).
using System;

namespace Ixvera.Proglibs.Dus
{
	public class DusFatalException : Exception
	{
		public DusFatalException(string message) : base(message) { }
	}

	public static class Dus
	{
		public enum SDSCat { SDSC_DEBUG_START_UP_CODE, Sdr, Supp_Ldap, UpdateSoft, store_escalation }
		public enum SDSEvent { store_escalation }
		public enum SDSMsg { store_escalation }

		private static void Write(string level, string message)
		{
			Console.Error.WriteLine("[" + level + "] " + message);
		}

		public static void Trace(string message = "") { Write("TRACE", message); }
		public static void Trace1(string message) { Write("TRACE1", message); }
		public static void Trace2(string message = "", string module = null, string file = null, int line = 0, string method = null) { Write("TRACE2", message); }
		public static void Trace3(string message) { Write("TRACE3", message); }
		public static void SyslogMessage(string message, string module = null, string file = null, int line = 0, string method = null) { Write("SYSLOG", message); }
		public static void SDSEventLog(string message, SDSEvent sdsEvent) { Write("SDSEVENT " + sdsEvent, message); }
		public static void SDSMessage(string message, SDSMsg sdsMsg) { Write("SDSMSG " + sdsMsg, message); }

		public static void Assert(bool condition, string message, string module = null, string file = null, int line = 0, string method = null)
		{
			if (!condition)
			{
				Fatal("Assertion failed: " + message);
			}
		}

		public static void Fatal(string message)
		{
			Write("FATAL", message);
			throw new DusFatalException(message);
		}

		public static void Fatal(string format, object argument) { Fatal(string.Format(format, argument)); }
		public static void Fatal(string message, SDSCat category) { Fatal(message + " (" + category + ")"); }
		public static void Fatal(string message, string module, string file, int line, string method) { Fatal(message); }
		public static void FatalException(Exception exception) { Fatal(exception.ToString()); }
	}
}
