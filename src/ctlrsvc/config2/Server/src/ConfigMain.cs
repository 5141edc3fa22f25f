/*
 * Reads module descriptions from XML files into one list, links each module to the module it
 * references by name, and answers queries for all modules, trays and waste bins or only the
 * available ones. Availability is never stored. Every GetAvailable* call recomputes it from the
 * present flags and from the two switches set by BuildConstraints. Both switches are off after
 * construction or Clear, so until BuildConstraints is called, available means present.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Ixvera.Ctlrsvc.Config2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.syscapi
{
	/// <summary>
	/// The printer's capabilities as system_capabilities.xml describes them: every possible module with its
	/// trays and bins. What is present is set by the config server; what is available follows from the constraints.
	/// </summary>
	public class ConfigMain
	{
		/// <summary>
		/// Shared by all instances; the root element SystemCapabilities holds the Module elements
		/// directly, read as one array.
		/// </summary>
		private static readonly XmlSerializer smSerializer = new XmlSerializer(typeof(Module_Type[]), new XmlRootAttribute("SystemCapabilities"));

		/// <summary>
		/// Accumulates across ParseFile calls until Clear; lookups by name take the first match.
		/// </summary>
		private readonly List<Module_Type> mModules = new List<Module_Type>();
		private bool mModuleConstraints;
		private bool mReferenceConstraints;

		public void Clear()
		{
			Dus.Trace2("");
			mModules.Clear();
			mModuleConstraints = false;
			mReferenceConstraints = false;
		}

		public void ParseFile(string fileName)
		{
			Dus.Trace2(fileName);
			using (Stream stream = File.OpenRead(fileName))
			{
				// Appends, so a second file adds its modules after those already loaded.
				mModules.AddRange((Module_Type[])smSerializer.Deserialize(stream));
			}
			// Walks every loaded module, earlier files' included, and only after the whole file is
			// read, so a reference may name a module defined later in the file.
			foreach (Module_Type module in mModules)
			{
				// Absent wrapper elements deserialize as null; empty arrays keep the SelectMany
				// queries below from failing.
				module.InputTrays = module.InputTrays ?? new InputTray_Type[0];
				module.OutputTrays = module.OutputTrays ?? new OutputTray_Type[0];
				module.WasteBins = module.WasteBins ?? new WasteBin_Type[0];
				module.FinishingActions = module.FinishingActions ?? new FinishingAction_Type[0];
				if (module.referenceModuleName != null)
				{
					module.referenceModule = GetModuleByName(module.referenceModuleName);
					Dus.Assert(module.referenceModule != null, "Unknown reference module " + module.referenceModuleName + " of " + module.name);
				}
			}
		}

		// moduleConstraints: a tray or bin is available only with its module; referenceConstraints: a module only with the module it refers to (a punch kit's puncher).
		public void BuildConstraints(bool moduleConstraints, bool referenceConstraints)
		{
			Dus.Trace2("");
			// Only stores the flags; since they are read at query time, present flags changed
			// later still count.
			mModuleConstraints = moduleConstraints;
			mReferenceConstraints = referenceConstraints;
		}

		private bool IsAvailable(Module_Type module)
		{
			// Only one level is checked: a referenced module counts if present, whatever its own
			// reference. Example: kit present, its puncher absent, reference constraints on, so
			// the kit is unavailable.
			return module.present && (!mReferenceConstraints || module.referenceModule == null || module.referenceModule.present);
		}

		private bool IsAvailable(bool present, string moduleName)
		{
			// With module constraints on, moduleName is looked up among the loaded modules, so it
			// has to name one.
			return present && (!mModuleConstraints || IsAvailable(GetModuleByName(moduleName)));
		}

		public List<Module_Type> GetAllModules() { return mModules.ToList(); }
		public List<Module_Type> GetAvailableModules() { return mModules.Where(IsAvailable).ToList(); }
		public List<InputTray_Type> GetAllInputTrays() { return mModules.SelectMany(m => m.InputTrays).ToList(); }
		public List<InputTray_Type> GetAvailableInputTrays() { return GetAllInputTrays().Where(t => IsAvailable(t.present, t.moduleName)).ToList(); }
		public List<OutputTray_Type> GetAllOutputTrays() { return mModules.SelectMany(m => m.OutputTrays).ToList(); }
		public List<OutputTray_Type> GetAvailableOutputTrays() { return GetAllOutputTrays().Where(t => IsAvailable(t.present, t.moduleName)).ToList(); }
		public List<WasteBin_Type> GetAllWasteBins() { return mModules.SelectMany(m => m.WasteBins).ToList(); }
		public List<WasteBin_Type> GetAvailableWasteBins() { return GetAllWasteBins().Where(w => IsAvailable(w.present, w.moduleName)).ToList(); }

		public bool HasModule(string name) { return GetModuleByName(name) != null; }
		/// <summary>
		/// Ordinal string comparison; null when nothing matches.
		/// </summary>
		public Module_Type GetModuleByName(string name) { return mModules.FirstOrDefault(m => m.name == name); }

		/// <summary>The printer engine: the module of type "printer".</summary>
		public Module_Type GetEngine() { return mModules.First(m => m.moduletype == "printer"); }

		public bool HasOutputTray(string name) { return GetOutputTray(name) != null; }
		/// <summary>
		/// Searches the trays of every module, available or not.
		/// </summary>
		public OutputTray_Type GetOutputTray(string name) { return GetAllOutputTrays().FirstOrDefault(t => t.name == name); }
	}
}
