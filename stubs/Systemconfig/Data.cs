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

namespace Ixvera.IFace.Systemconfig
{
	/// <summary>A name of an output tray by one of its kinds; setting a kind makes its Has* true.</summary>
	public class TrayNamesOptional
	{
		public string InternalName { get; set; }
		public string PresentationName { get; set; }
		public int? TrayNumber { get; set; }
		public string Jdf { get; set; }
		public string Ojt { get; set; }
		public string Xpif { get; set; }
		public string Xjt { get; set; }
		public string Kdk { get; set; }
		public string Mri { get; set; }
		public string Ps { get; set; }
		public string Pdf { get; set; }
		public string Xps { get; set; }
		public string Pjl { get; set; }
		public string Pcl { get; set; }
		public bool HasInternalName { get { return InternalName != null; } }
		public bool HasPresentationName { get { return PresentationName != null; } }
		public bool HasTrayNumber { get { return TrayNumber.HasValue; } }
		public bool HasJdf { get { return Jdf != null; } }
		public bool HasOjt { get { return Ojt != null; } }
		public bool HasXpif { get { return Xpif != null; } }
		public bool HasXjt { get { return Xjt != null; } }
		public bool HasKdk { get { return Kdk != null; } }
		public bool HasMri { get { return Mri != null; } }
		public bool HasPs { get { return Ps != null; } }
		public bool HasPdf { get { return Pdf != null; } }
		public bool HasXps { get { return Xps != null; } }
		public bool HasPjl { get { return Pjl != null; } }
		public bool HasPcl { get { return Pcl != null; } }
	}

	/// <summary>All names of an output tray.</summary>
	public class TrayNames
	{
		public string InternalName { get; set; }
		public int TrayNumber { get; set; }
		public string PresentationName { get; set; }
		public string Mri { get; set; }
		public List<string> Jdf { get; } = new List<string>();
		public List<string> Kdk { get; } = new List<string>();
		public List<string> Ojt { get; } = new List<string>();
		public List<string> Ps { get; } = new List<string>();
		public List<string> Xjt { get; } = new List<string>();
		public List<string> Xpif { get; } = new List<string>();
	}

	public class Sizes
	{
		public int MinX { get; set; }
		public int MaxX { get; set; }
		public int MinZ { get; set; }
		public int MaxZ { get; set; }
	}

	public class SizesPerResolution
	{
		public PrintResolution Resolution { get; set; }
		public Sizes Sizes { get; } = new Sizes();
	}

	public class TonerCoverage
	{
		public int Normal { get; set; }
		public int Graphics { get; set; }
		public int Text { get; set; }
	}

	public class PrintMode
	{
		public PrintResolution Resolution { get; set; }
		public string ResolutionX { get; set; }
		public string ResolutionY { get; set; }
		public int BitsPerChannel { get; set; }
		public string CslId { get; set; }
		public string EcId { get; set; }
		public string PresentationName { get; set; }
	}

	public class StackLimits
	{
		public int LargeSheetXSize { get; set; }
		public int LargeSheetZSize { get; set; }
		public int MaxHeight { get; set; }
		public int MaxHeightCoated { get; set; }
		public int MaxHeightLarge { get; set; }
		public int MaxHeightSmall { get; set; }
		public int MaxHeightUncoated { get; set; }
		public int MaxSheets { get; set; }
		public int MaxSheetsCoated { get; set; }
		public int MaxSheetsLarge { get; set; }
		public int MaxSheetsSmall { get; set; }
		public int MaxSheetsUncoated { get; set; }
		public int MaxStapledSets { get; set; }
		public int MaxZFoldedSheets { get; set; }
	}

	public class TrayLimits : StackLimits
	{
		public bool FullWhenContainsTabsChanged { get; set; }
		public bool FullWhenLargeAfterSmall { get; set; }
		public bool FullWhenUnequalZSize { get; set; }
		public string LargeSheetTray { get; set; }
	}

	public class LicenseInfo
	{
		public Ixvera.IFace.Licenses.LicenseName Name { get; set; }
		public bool IsLicensed { get; set; }
		public int Daysleft { get; set; }
		public string Serial { get; set; }
		public LicenseNotice Notice { get; set; }
		public bool IsCounter { get; set; }
		public bool IsExpirable { get; set; }
		public int CounterValue { get; set; }
		public ActivationState ActivationState { get; set; }
	}

	public class OptionalString
	{
		public string Value { get; set; }
	}

	/// <summary>A finishing action of a module and the values it allows.</summary>
	public class FinishingAction
	{
		public FinishingActionType Type { get; set; }
		public List<FinishingActionValue> AllowedValues { get; } = new List<FinishingActionValue>();
	}

	/// <summary>The media an input tray can feed.</summary>
	public class InputTrayMediaCapability
	{
		public string Surface { get; set; }
		public string Shape { get; set; }
		public int MaxWeight { get; set; }
		public int MinWeight { get; set; }
		public int MaxHeight { get; set; }
		public int MinHeight { get; set; }
		public int MaxWidth { get; set; }
		public int MinWidth { get; set; }
		public bool IsPrepunched { get; set; }
		public bool IsTab { get; set; }
		public bool IsExpandedMediaCapability { get; set; }
		public MediaFeedDirection FeedDirection { get; set; }
	}
}
