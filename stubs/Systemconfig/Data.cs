// Stand-in for the data classes of the maker's interface package Ixvera.IFace.Systemconfig.
using System.Collections.Generic;

namespace Ixvera.IFace.Systemconfig
{
	public class BstModification
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool Enabled { get; set; }
	}

	public class DdiVersion
	{
		public int Major { get; set; }
		public int Minor { get; set; }
		public int Svn { get; set; }
	}

	public class DdiInfo
	{
		public DdiVersion DllVersion { get; } = new DdiVersion();
		public DdiVersion FwVersion { get; } = new DdiVersion();
		public int MemorySize { get; set; }
	}

	public class PocAction
	{
		public int Id { get; set; }
		public string Description { get; set; }
		public bool Enabled { get; set; }
		public bool Configurable { get; set; }
	}
}
