// Stand-in for the maker's registry helper IxveraRegistryKey: a small key/value store seeded from
// $OCEROOT/registry.txt (name=value lines); values written are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.Proglibs.Registry
{
	public class IxveraRegistryKey : IDisposable
	{
		private static Dictionary<string, string> smValues;

		public static IxveraRegistryKey Create(bool writable)
		{
			lock (typeof(IxveraRegistryKey))
			{
				if (smValues == null)
				{
					smValues = new Dictionary<string, string>();
					string file = Path.Combine(Environment.GetEnvironmentVariable("OCEROOT") ?? "", "registry.txt");
					foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
					{
						int equals = line.IndexOf('=');
						if (equals > 0)
						{
							smValues[line.Substring(0, equals)] = line.Substring(equals + 1);
						}
					}
				}
			}
			return new IxveraRegistryKey();
		}

		public bool IsNull { get { return false; } }

		public T GetValue<T>(string name) where T : class
		{
			lock (typeof(IxveraRegistryKey))
			{
				return smValues.TryGetValue(name, out string value) ? value as T : null;
			}
		}

		public void SetStringValue(string name, string value)
		{
			lock (typeof(IxveraRegistryKey))
			{
				smValues[name] = value;
			}
		}

		public void Dispose() { }
	}
}
