/*
 * Presents one module record of type Module_Type through the IModule interface. Static attributes
 * are read straight from the record, while CI and serial numbers are delegated to the
 * PersistClient taken from ConfigServer.Instance. Every member tolerates a null record and then
 * returns an empty, zero, false or undefined default. OutputTrayAdapter and WasteBinAdapter
 * construct one over null when their own record is null. Trays, waste bins, finishing actions and
 * the reference module come back as freshly built adapters on each call, so nothing is cached.
 * HasHighVolumeModeCapability combines several of the other getters with a lookup of other modules
 * through ConfigMain.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    using Ixvera.Ctlrsvc.syscapi;
    using Ixvera.IFace.Systemconfig;
    using Ixvera.Proglibs.Dus;
    using System.Collections.Generic;
    using System.Linq;

    public class ModuleAdapter : Ixvera.IFace.Systemconfig.IModule
    {
        /// <summary>
        /// Backing record; it may be null, and every member checks it before touching it.
        /// </summary>
        private Module_Type mod;
        /// <summary>
        /// Used only by HasHighVolumeModeCapability to find and inspect other modules by name.
        /// </summary>
        private Ixvera.Ctlrsvc.syscapi.ConfigMain mConfigMain;
        /// <summary>
        /// Store for the per-module CI and serial numbers, addressed by mod.name only.
        /// </summary>
        private PersistClient mPersistClient; 

        /// <summary>
        /// Both services are fetched from the ConfigServer singleton here, so ConfigServer.Instance
        /// must be available before any adapter is created, even one wrapping null.
        /// </summary>
        public ModuleAdapter(Module_Type mod) 
        {
            this.mod = mod;
            mPersistClient = ConfigServer.Instance.GetPersistClient();
            mConfigMain = ConfigServer.Instance.GetConfigMain();
        }

        /// <summary>
        /// Returns 0 for a null record; otherwise the number is looked up by module name, so two
        /// records sharing a name share one number.
        /// </summary>
        int Ixvera.IFace.Systemconfig.IModule.GetCiNumber()
        {
            if (mod == null) return 0;
            return mPersistClient.GetCiNumber(mod.name);
        }

        List<Ixvera.IFace.Systemconfig.Consumable> Ixvera.IFace.Systemconfig.IModule.GetConsumables()
        {
            var consumables = new List<Ixvera.IFace.Systemconfig.Consumable>();
            if (mod != null)
            {
                // consumables is a space-separated token list; RemoveEmptyEntries drops doubled or
                // leading spaces, so "TONER_C  GLUE" yields Toner_c then Glue in that order.
                var modConsumables = mod.consumables.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string consumable in modConsumables)
                {
                    // Token lookup is exact and case-sensitive; a token absent from
                    // mString2configConsumable throws KeyNotFoundException.
                    consumables.Add(mString2configConsumable[consumable]);
                }
            }
            return consumables;
        }

        List<Ixvera.IFace.Systemconfig.FinishingAction> Ixvera.IFace.Systemconfig.IModule.GetFinishingActions()
        {
            var finishingActions = new List<Ixvera.IFace.Systemconfig.FinishingAction>();
            if (mod != null)
            {
                // Conversion of the raw finishing actions is left to
                // FinishingActionAdapter.CreateFinishingActions; the results are added to a new
                // list, so each call returns its own list.
                finishingActions.AddRange(FinishingActionAdapter.CreateFinishingActions(mod.FinishingActions));
            }
            return finishingActions;
        }

        List<Ixvera.IFace.Systemconfig.IInputTray> Ixvera.IFace.Systemconfig.IModule.GetInputTrays()
        {
            var inputTrays = new List<Ixvera.IFace.Systemconfig.IInputTray>();
            if (mod != null)
            {
                // One InputTrayAdapter per tray record, in the order the record lists them.
                foreach (InputTray_Type trayType in mod.InputTrays)
                {
                    inputTrays.Add(new InputTrayAdapter(trayType));
                }
            }
            return inputTrays;
        }

        string Ixvera.IFace.Systemconfig.IModule.GetModuleName()
        {
            if (mod == null) return "";
            return mod.name;
        }

        Ixvera.IFace.Systemconfig.ModulePosition Ixvera.IFace.Systemconfig.IModule.GetModulePosition()
        {
            if (mod == null) return Ixvera.IFace.Systemconfig.ModulePosition.undefined;
            return mod.position;
        }

        Ixvera.IFace.Systemconfig.ModuleType Ixvera.IFace.Systemconfig.IModule.GetModuleType()
        {
            if (mod == null) return Ixvera.IFace.Systemconfig.ModuleType.undefined;
            // Parsing ignores case, so "StackerStapler" and "stackerstapler" both give
            // ModuleType.stackerStapler; text naming no member throws ArgumentException.
            return (Ixvera.IFace.Systemconfig.ModuleType)System.Enum.Parse(typeof(Ixvera.IFace.Systemconfig.ModuleType), mod.moduletype, true);
        }

        string Ixvera.IFace.Systemconfig.IModule.GetMri()
        {
            if (mod == null) return "";
            return mod.mri;
        }

        List<Ixvera.IFace.Systemconfig.IOutputTray> Ixvera.IFace.Systemconfig.IModule.GetOutputTrays()
        {
            var outputTrays = new List<Ixvera.IFace.Systemconfig.IOutputTray>();
            if (mod != null)
            {
                foreach (OutputTray_Type trayType in mod.OutputTrays)
                {
                    outputTrays.Add(new OutputTrayAdapter(trayType));
                }
            }
            return outputTrays;
        }

        string Ixvera.IFace.Systemconfig.IModule.GetPresentationName()
        {
            if (mod == null) return "";
            return mod.presentationname;
        }

        Ixvera.IFace.Systemconfig.IModule Ixvera.IFace.Systemconfig.IModule.GetReferenceModule()
        {
            // With no referenced module the adapter returns itself, so callers always get a
            // non-null IModule; otherwise a new adapter wraps the referenced record.
            if (mod == null || mod.referenceModule == null) return this;
            return new ModuleAdapter(mod.referenceModule);
        }

        int Ixvera.IFace.Systemconfig.IModule.GetSerialNumber()
        {
            if (mod == null) return 0;
            return mPersistClient.GetSerialNumber(mod.name);
        }

        string Ixvera.IFace.Systemconfig.IModule.GetShortPresentationName()
        {
            if (mod == null) return "";
            return mod.shortpresentationname;
        }

        List<Ixvera.IFace.Systemconfig.IWasteBin> Ixvera.IFace.Systemconfig.IModule.GetWasteBins()
        {
            var wasteBins = new List<Ixvera.IFace.Systemconfig.IWasteBin>();
            if (mod != null)
            {
                foreach (WasteBin_Type wasteBinType in mod.WasteBins)
                {
                    wasteBins.Add(new WasteBinAdapter(wasteBinType));
                }
            }
            return wasteBins;
        }

        bool Ixvera.IFace.Systemconfig.IModule.HasConfigurableName()
        {
            if (mod == null) return false;
            // Accepts "true" in any letter case; any other text, such as "yes" or "1", counts as
            // false.
            if (!mod.hasconfigurablename.Equals("true", System.StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        bool Ixvera.IFace.Systemconfig.IModule.HasHighVolumeModeCapability()
        {
            var ret = false;
            if (mod != null)
            {
                // All four must hold: present, typed stackerStapler, named with the StackerStapler
                // prefix, and owning more than one output tray.
                bool isPresentStackerSortedStacking = ((IModule)this).IsPresent()
                    && ((IModule)this).GetModuleType() == ModuleType.stackerStapler
                    && ((IModule)this).GetModuleName().StartsWith("StackerStapler")
                    && ((IModule)this).GetOutputTrays().Count > 1;

                // The T1 variant is excluded by exact name even when it meets every other
                // condition.
                bool isStackerT1 = ((IModule)this).GetModuleName().Equals("StackerStaplerT1");

                // Any listed module that exists in ConfigMain and is present disables the
                // capability for this module.
                var inhibitingModules = new List<string> { "AFOptionalImprovedStackingModuleServicePart" };
                bool isInhibited = inhibitingModules.Any((name) => {
                    // HasModule is checked first and && short-circuits, so GetModuleByName is only
                    // called for a name ConfigMain reports having.
                    return mConfigMain.HasModule(name) && ((IModule)new ModuleAdapter(mConfigMain.GetModuleByName(name))).IsPresent();
                });

                // Example: a present stackerStapler named StackerStaplerT2 with two output trays
                // and no present inhibiting module gives true; the same module named
                // StackerStaplerT1 gives false.
                ret = isPresentStackerSortedStacking && !isStackerT1 && !isInhibited;
            }
            return ret;
        }

        bool Ixvera.IFace.Systemconfig.IModule.IsPresent()
        {
            if (mod == null) return false;
            return mod.present;
        }

        /// <summary>
        /// Does nothing on a null record, so nothing is stored for an adapter built over null.
        /// </summary>
        void Ixvera.IFace.Systemconfig.IModule.SetCiNumber(int ci)
        {
            if (mod != null)
            {
                mPersistClient.SetCiNumber(mod.name, ci);
            }
        }

        void Ixvera.IFace.Systemconfig.IModule.SetSerialNumber(int serial)
        {
            if (mod != null)
            {
                mPersistClient.SetSerialNumber(mod.name, serial);
            }
        }

        int Ixvera.IFace.Systemconfig.IModule.GetMinX()
        {
            if (mod == null) return -1;
            // A null record gives -1; otherwise the text must be a valid integer, since int.Parse
            // throws on anything else.
            return int.Parse(mod.minX);
        }

        int Ixvera.IFace.Systemconfig.IModule.GetMaxX()
        {
            if (mod == null) return -1;
            return int.Parse(mod.maxX);
        }

        int Ixvera.IFace.Systemconfig.IModule.GetMinZ()
        {
            if (mod == null) return -1;
            // A missing minZ also yields -1, so -1 covers both an absent module and an absent Z
            // limit.
            if (mod.minZ == null) return -1;
            return int.Parse(mod.minZ);
        }

        int Ixvera.IFace.Systemconfig.IModule.GetMaxZ()
        {
            if (mod == null) return -1;
            if (mod.maxZ == null) return -1;
            return int.Parse(mod.maxZ);
        }

        // Private static data
        private static readonly IDictionary<string, Ixvera.IFace.Systemconfig.Consumable> mString2configConsumable = 
        new Dictionary<string, Ixvera.IFace.Systemconfig.Consumable>()
        {
          { "TONER_C",            Ixvera.IFace.Systemconfig.Consumable.Toner_c },
          { "TONER_M" ,           Ixvera.IFace.Systemconfig.Consumable.Toner_m },
          { "TONER_Y" ,           Ixvera.IFace.Systemconfig.Consumable.Toner_y },
          { "TONER_K1",           Ixvera.IFace.Systemconfig.Consumable.Toner_k1 },
          { "TONER_K2",           Ixvera.IFace.Systemconfig.Consumable.Toner_k2 },
          { "STAPLE_1",           Ixvera.IFace.Systemconfig.Consumable.Staple_1 },
          { "STAPLE_2",           Ixvera.IFace.Systemconfig.Consumable.Staple_2 },
          { "GLUE",               Ixvera.IFace.Systemconfig.Consumable.Glue },
          { "INK_C",              Ixvera.IFace.Systemconfig.Consumable.Ink_c },
          { "INK_M",              Ixvera.IFace.Systemconfig.Consumable.Ink_m },
          { "INK_Y",              Ixvera.IFace.Systemconfig.Consumable.Ink_y },
          { "INK_K",              Ixvera.IFace.Systemconfig.Consumable.Ink_k },
          { "INK_MICR",           Ixvera.IFace.Systemconfig.Consumable.Ink_micr },
          { "COLORGRIP",          Ixvera.IFace.Systemconfig.Consumable.Colorgrip },
          { "INK_OPTIONAL1",      Ixvera.IFace.Systemconfig.Consumable.Ink_optional1 },
          { "INK_OPTIONAL2",      Ixvera.IFace.Systemconfig.Consumable.Ink_optional2 },
          { "PML",                Ixvera.IFace.Systemconfig.Consumable.Pml },
          { "CONDITIONING_WATER", Ixvera.IFace.Systemconfig.Consumable.Conditioning_water },
          { "TISSUES_LEFT",       Ixvera.IFace.Systemconfig.Consumable.Tissues_left },
          { "TISSUES_RIGHT",      Ixvera.IFace.Systemconfig.Consumable.Tissues_right },
          { "RELATIVE_HUMIDITY",  Ixvera.IFace.Systemconfig.Consumable.Relative_humidity },
          { "CLEANWEB",           Ixvera.IFace.Systemconfig.Consumable.Cleanweb },
          { "WIRE",               Ixvera.IFace.Systemconfig.Consumable.Wire }
        };
    }
}
