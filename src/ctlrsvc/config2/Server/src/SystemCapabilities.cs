/*
 * XmlSerializer maps system_capabilities.xml onto this object model: a root array of Module
 * elements, each with wrapped lists of input and output trays, waste bins, finishing actions,
 * imageable and print sizes, and print modes. Fields marked XmlIgnore are runtime state that
 * deserialization leaves at false or null. ConfigMain.ParseFile fills referenceModule from
 * referenceModuleName, and present and moduleName are not read from the file. The few enum-typed
 * attributes must hold a member name, and an absent one leaves the field at the first member.
 */
using System.Xml.Serialization;
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Ctlrsvc.Config2
{
	// The model of system_capabilities.xml (the printer's possible modules, trays and bins), read by
	// Ixvera.Ctlrsvc.syscapi.ConfigMain. Attributes are kept as strings, as the adapters parse them.

	[XmlType("Module")]
	public class Module_Type
	{
		[XmlAttribute] public string name;
		[XmlAttribute] public string mri;
		[XmlAttribute] public string moduletype;
		/// <summary>
		/// Deserialized as ModulePosition; the text must spell one of its members.
		/// </summary>
		[XmlAttribute] public ModulePosition position;
		/// <summary>
		/// Name of another module; resolved into referenceModule after loading.
		/// </summary>
		[XmlAttribute("referenceModule")] public string referenceModuleName;
		/// <summary>
		/// Null unless referenceModuleName matched a loaded module.
		/// </summary>
		[XmlIgnore] public Module_Type referenceModule;
		/// <summary>
		/// Starts false; module availability requires it.
		/// </summary>
		[XmlIgnore] public bool present;
		[XmlAttribute] public string presentationname;
		[XmlAttribute] public string shortpresentationname;
		[XmlAttribute] public string hasconfigurablename;
		[XmlAttribute] public string consumables;
		[XmlAttribute] public string color;
		[XmlAttribute] public string resolution;
		[XmlAttribute] public string minX;
		[XmlAttribute] public string maxX;
		[XmlAttribute] public string minZ;
		[XmlAttribute] public string maxZ;
		[XmlAttribute] public string hardPowerSwitch;
		[XmlAttribute] public string duplexTabs;
		[XmlAttribute] public string tolerance;
		/// <summary>
		/// With XmlArrayItem the items sit inside a wrapper element named after the field, e.g.
		/// &lt;InputTrays&gt;&lt;InputTray .../&gt;&lt;/InputTrays&gt;; without the wrapper the
		/// field stays null.
		/// </summary>
		[XmlArrayItem("InputTray")] public InputTray_Type[] InputTrays;
		[XmlArrayItem("OutputTray")] public OutputTray_Type[] OutputTrays;
		[XmlArrayItem("WasteBin")] public WasteBin_Type[] WasteBins;
		[XmlArrayItem("FinishingAction")] public FinishingAction_Type[] FinishingActions;
		/// <summary>
		/// Single child element; null when absent.
		/// </summary>
		public RegistrationSize_Type RegistrationSize;
		/// <summary>
		/// Items deserialize as ImageableSize_Type, which adds resolution to the PrintSize fields.
		/// </summary>
		[XmlArrayItem("ImageableSize")] public ImageableSize_Type[] ImageableSizes;
		[XmlArrayItem("PrintSize")] public PrintSize_Type[] PrintSizes;
		[XmlArrayItem("PrintMode")] public PrintMode_Type[] PrintModes;
	}

	public class InputTray_Type
	{
		[XmlAttribute] public string name;
		[XmlAttribute] public string mri;
		[XmlIgnore] public bool present;
		/// <summary>
		/// Name of the owning module, which the module-constraint check looks up; not read from the
		/// file.
		/// </summary>
		[XmlIgnore] public string moduleName;
		[XmlAttribute] public string number;
		[XmlAttribute] public string presentationnumber;
		[XmlAttribute] public string presentationname;
		[XmlAttribute] public string psname;
		[XmlAttribute] public string mediakind;
		[XmlAttribute] public string maxsheets;
		[XmlAttribute] public string minwidth;
		[XmlAttribute] public string maxwidth;
		[XmlAttribute] public string minheight;
		[XmlAttribute] public string maxheight;
		[XmlAttribute] public string minweight;
		[XmlAttribute] public string maxweight;
		[XmlAttribute] public string hasemptysensor;
		[XmlAttribute] public string hasheightsensor;
		[XmlAttribute] public string alwaysopen;
		[XmlAttribute] public string insertonly;
		[XmlAttribute] public string canbeopenedviasoftware;
		/// <summary>
		/// Wrapped list like the module's trays:
		/// &lt;MediaCapabilities&gt;&lt;MediaCapability/&gt;...&lt;/MediaCapabilities&gt;.
		/// </summary>
		[XmlArrayItem("MediaCapability")] public MediaCapability_Type[] MediaCapabilities;
	}

	public class MediaCapability_Type
	{
		[XmlAttribute] public string surface;
		[XmlAttribute] public string shape;
		[XmlAttribute] public string minWeight;
		[XmlAttribute] public string maxWeight;
		[XmlAttribute] public string minWidth;
		[XmlAttribute] public string maxWidth;
		[XmlAttribute] public string minHeight;
		[XmlAttribute] public string maxHeight;
		[XmlAttribute] public string isPrepunched;
		[XmlAttribute] public string isTab;
		[XmlAttribute] public string isExpandedCapability;
		[XmlAttribute] public string feedDirection;
	}

	public class OutputTray_Type
	{
		[XmlAttribute] public string name;
		[XmlIgnore] public bool present;
		[XmlIgnore] public string moduleName;
		[XmlAttribute] public string defaultFeedDirection;
		[XmlAttribute] public string defaultFaceDirection;
		[XmlAttribute] public string defaultHeaderDirection;
		[XmlAttribute] public string defaultSheetOrder;
		[XmlAttribute] public string defaultMaxSheetsInStapledSet;
		[XmlAttribute] public string errorBinPreference;
		[XmlAttribute] public string traybyNamePreference;
		[XmlAttribute] public string maxsheets;
		[XmlAttribute] public string minX;
		[XmlAttribute] public string maxX;
		[XmlAttribute] public string minZ;
		[XmlAttribute] public string maxZ;
		[XmlAttribute] public string hasemptysensor;
		[XmlAttribute] public string hasfullsensor;
		[XmlAttribute] public string hasheightsensor;
		[XmlAttribute] public string offsetStackingSupported;
		/// <summary>
		/// XML values are no and yes; without the attribute it is no, the first member.
		/// </summary>
		[XmlAttribute] public StopOnBoundary_Type stopBoundaryWhenFull;
		public Names Names;
		/// <summary>
		/// XmlElement without a wrapper: each &lt;Stack&gt; child of the tray adds an item; null
		/// when there are none.
		/// </summary>
		[XmlElement("Stack")] public Stack_Type[] Stack;
		public Tray_Type Tray;
	}

	public class Names
	{
		/// <summary>
		/// Items and ItemsElementName are parallel: Items[i] holds the attributes and
		/// ItemsElementName[i] records which element they came from, e.g.
		/// &lt;EngineName/&gt;&lt;JdfName/&gt; gives [EngineName, JdfName]. The same element may
		/// repeat.
		/// </summary>
		[XmlElement("EngineName", typeof(TrayName_Type))]
		[XmlElement("PresentationName", typeof(TrayName_Type))]
		[XmlElement("JdfName", typeof(TrayName_Type))]
		[XmlElement("OjtName", typeof(TrayName_Type))]
		[XmlElement("XpifName", typeof(TrayName_Type))]
		[XmlElement("XjtName", typeof(TrayName_Type))]
		[XmlElement("KdkName", typeof(TrayName_Type))]
		[XmlElement("PsName", typeof(TrayName_Type))]
		[XmlChoiceIdentifier("ItemsElementName")]
		public TrayName_Type[] Items;
		/// <summary>
		/// Filled only by the serializer from the element names; kept out of the XML itself.
		/// </summary>
		[XmlIgnore] public ItemsChoiceType[] ItemsElementName;
		public EngineNumber_Type EngineNumber;
	}

	public class TrayName_Type
	{
		[XmlAttribute] public string name;
		[XmlAttribute] public string preferred;
	}

	public class EngineNumber_Type
	{
		[XmlAttribute] public string number;
	}

	// The element names of a tray's names; OutputTrayAdapter spells them without "Name", and calls the engine name the tray's mri.
	[XmlType(IncludeInSchema = false)]
	public enum ItemsChoiceType
	{
		EngineName, PresentationName, JdfName, OjtName, XpifName, XjtName, KdkName, PsName,
		/// <summary>
		/// Aliases share the values above, e.g. mri equals EngineName (0) and Ps equals PsName (7),
		/// so either spelling tests the same choice.
		/// </summary>
		mri = EngineName, presentationName = PresentationName, Jdf = JdfName, Ojt = OjtName, Xpif = XpifName, Xjt = XjtName,
		Kdk = KdkName, Ps = PsName,
	}

	public class Stack_Type
	{
		[XmlAttribute] public string maxheight;
	}

	public class Tray_Type
	{
		[XmlAttribute] public string fullWhenContainsTabsChanged;
		[XmlAttribute] public string fullWhenLargeAfterSmall;
		[XmlAttribute] public string fullWhenUnequalZSize;
		[XmlAttribute] public string largeSheetTray;
		/// <summary>
		/// TrayStack and Limit children are kept in one array in document order; each item is a
		/// TrayStack_Type or a Limit_Type and has to be type-tested.
		/// </summary>
		[XmlElement("TrayStack", typeof(TrayStack_Type))]
		[XmlElement("Limit", typeof(Limit_Type))]
		public object[] Items;
	}

	public class TrayStack_Type
	{
		/// <summary>
		/// Repeated &lt;Limit&gt; elements directly inside &lt;TrayStack&gt;, with no wrapper.
		/// </summary>
		[XmlElement("Limit")] public Limit_Type[] Limit;
	}

	public class Limit_Type
	{
		/// <summary>
		/// Must spell a LimitName_Type member; when absent it reads as largeSheetTray_x, the first
		/// one.
		/// </summary>
		[XmlAttribute] public LimitName_Type name;
		[XmlAttribute] public string value;
	}

	public enum LimitName_Type
	{
		largeSheetTray_x, largeSheetTray_z, maxHeight, maxHeightCoated, maxHeightLargeSheets, maxHeightSmallSheets,
		maxHeightUncoated, maxSheets, maxSheetsCoated, maxSheetsLarge, maxSheetsSmall, maxSheetsUncoated, maxStapledSets,
		maxZFoldedSheets,
	}

	public enum StopOnBoundary_Type { no, yes }

	public class WasteBin_Type
	{
		[XmlAttribute] public string name;
		[XmlAttribute] public string mri;
		[XmlAttribute] public string type;
		/// <summary>
		/// present and moduleName are not read from the file; availability checks use both.
		/// </summary>
		[XmlIgnore] public bool present;
		[XmlIgnore] public string moduleName;
	}

	public class FinishingAction_Type
	{
		[XmlAttribute] public string type;
		[XmlAttribute] public string value;
	}

	public class RegistrationSize_Type
	{
		[XmlAttribute] public string minX;
		[XmlAttribute] public string maxX;
		[XmlAttribute] public string minZ;
		[XmlAttribute] public string maxZ;
	}

	public class PrintSize_Type
	{
		[XmlAttribute] public string mode;
		[XmlAttribute] public string longSheets;
		[XmlAttribute] public string minX;
		[XmlAttribute] public string maxX;
		[XmlAttribute] public string minZ;
		[XmlAttribute] public string maxZ;
	}

	/// <summary>
	/// Shares the element shape of PrintSize_Type plus a resolution attribute.
	/// </summary>
	public class ImageableSize_Type : PrintSize_Type
	{
		[XmlAttribute] public string resolution;
	}

	public class PrintMode_Type
	{
		[XmlAttribute] public string resolution;
		[XmlAttribute] public string resolutionX;
		[XmlAttribute] public string resolutionY;
		[XmlAttribute] public string bitsPerChannel;
		[XmlAttribute] public string cslId;
		[XmlAttribute] public string ecId;
		[XmlAttribute] public string presentationName;
	}
}
