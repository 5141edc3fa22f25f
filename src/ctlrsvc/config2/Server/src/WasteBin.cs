/*
 * Presents one waste bin record of type WasteBin_Type through IWasteBin, reading name, MRI and
 * waste type from the record and resolving the owning module by name through ConfigMain. A null
 * record yields empty strings, WasteType.undefined and a ModuleAdapter over null.
 */
namespace Ixvera.Ctlrsvc.Config2
{ 
    using Ixvera.Proglibs.Dus;
    
    public class WasteBinAdapter : Ixvera.IFace.Systemconfig.IWasteBin
    {
        //--------------------------------------------------------------------
        //	Data i.e. constructors and fields
        //--------------------------------------------------------------------

        private WasteBin_Type wasteBin;
        private Ixvera.Ctlrsvc.syscapi.ConfigMain mConfigMain;

        public WasteBinAdapter(WasteBin_Type wasteBin)
        {
            this.wasteBin = wasteBin;
            mConfigMain = ConfigServer.Instance.GetConfigMain(); 
        }

        //--------------------------------------------------------------------
        //	API i.e. public methods 
        //--------------------------------------------------------------------

        Ixvera.IFace.Systemconfig.IModule Ixvera.IFace.Systemconfig.IWasteBin.GetModule()
        {
            // A new ModuleAdapter is built on each call; for a null record it wraps null, so its
            // getters return defaults.
            if (wasteBin == null) return new ModuleAdapter(null);
            return new ModuleAdapter(mConfigMain.GetModuleByName(wasteBin.moduleName));
        }

        string Ixvera.IFace.Systemconfig.IWasteBin.GetMri()
        {
            if (wasteBin == null) return "";
            return wasteBin.mri;
        }

        string Ixvera.IFace.Systemconfig.IWasteBin.GetName()
        {
            if (wasteBin == null) return "";
            return wasteBin.name;
        }

        Ixvera.IFace.Systemconfig.WasteType Ixvera.IFace.Systemconfig.IWasteBin.GetWasteType()
        {
            if (wasteBin == null) return Ixvera.IFace.Systemconfig.WasteType.undefined;
            // The type text is parsed ignoring case; text naming no WasteType member throws
            // ArgumentException.
            return (Ixvera.IFace.Systemconfig.WasteType)System.Enum.Parse(typeof(Ixvera.IFace.Systemconfig.WasteType), wasteBin.type, true);
        }
    }
}
