/*
 * Reports what scanner hardware is present and which scan sizes it supports by reading the scanner
 * type, the presence flags and the glass-platen and ADF module records from the shared
 * ConfigServer instance. Each call reads ConfigServer afresh and keeps no state of its own between
 * calls.
 */
using Ixvera.IFace.Systemconfig;

using Ixvera.IFace.AO;

using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2 {

  public class ScannerConfig : IScannerConfig {

    private readonly string mClientName;  // Note: still unused!

    public ScannerConfig(IActiveObject activeObject, string clientName) {
      Dus.Trace2("Constructor");
      mClientName = clientName;
    }

    Scanner IScannerConfig.GetScanner() {
      Dus.Trace1("GetScanner");
      return ConfigServer.Instance.GetScannerType();
    }

    bool IScannerConfig.IsScannerPresent() {
      Dus.Trace1("IsScannerPresent");
      return ConfigServer.Instance.IsScannerPresent();
    }

    bool IScannerConfig.IsAdfPresent() {
      Dus.Trace1("IsAdfPresent");
      return ConfigServer.Instance.IsAdfPresent();
    }

    /// <summary>
    /// Builds a new Sizes from the platen module's minimum and maximum X and Z bounds, which the
    /// module record holds as text. int.Parse throws FormatException on text that is not a number
    /// and OverflowException on values outside the int range, and either exception reaches the
    /// caller.
    /// </summary>
    Sizes IScannerConfig.GetSupportedScanSizeGlassplaten() {
      Dus.Trace1("GetSupportedScanSizeGlassplaten");
      Sizes s = new Sizes();
      Module_Type platen = ConfigServer.Instance.GetScannerModule();
      s.MinX = int.Parse(platen.minX);
      s.MaxX = int.Parse(platen.maxX);
      s.MinZ = int.Parse(platen.minZ);
      s.MaxZ = int.Parse(platen.maxZ);
      return s;
    }

    /// <summary>
    /// Works the same way as the platen method but reads the ADF module, so the same parse
    /// exceptions apply.
    /// </summary>
    Sizes IScannerConfig.GetSupportedScanSizeAdf() {
      Dus.Trace1("GetSupportedScanSizeAdf");
      Sizes s = new Sizes();
      Module_Type adf = ConfigServer.Instance.GetAdfModule();
      s.MinX = int.Parse(adf.minX);
      s.MaxX = int.Parse(adf.maxX);
      s.MinZ = int.Parse(adf.minZ);
      s.MaxZ = int.Parse(adf.maxZ);
      return s;
    }
  }
}
