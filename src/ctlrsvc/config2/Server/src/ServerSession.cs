/*
 * Serves one client's configuration session: it hands out per-call config objects and keeps two
 * subscriber lists, one for controller events and one for engine events. Subscribing,
 * unregistering and every Send notification are scheduled as delegates on the active object, and
 * the lists are read and changed only inside those delegates. A notification whose delegate runs
 * before a subscription's delegate does not reach that client. The getters and
 * UpdateEngineConfiguration run directly on the caller's thread.
 */
using System.Collections.Generic;

using Ixvera.IFace.Systemconfig;

using Ixvera.IFace.AO;

using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2 {
  public class ConfigServerSession : IServerSession {

    private readonly IActiveObject mActiveObject;
    private readonly string mClientName;
    /// <summary>
    /// Receives only the controller configuration, MAndL mode and upgrading-allowed notifications;
    /// the engine list receives every other Send notification.
    /// </summary>
    private readonly Inner<List<IControllerConfigClient>
                           > mControllerConfigClients;
    private readonly Inner<List<IEngineConfigClient>> mEngineConfigClients;

    public ConfigServerSession(IActiveObject activeObject, string clientName) {
      Dus.Trace2("ConfigServerSession");
      mActiveObject = activeObject;
      mClientName = clientName;
      // Both lists start empty here and are never replaced, so Value is not null in any delegate
      // below.
      mControllerConfigClients = mActiveObject.CreateInner<List<
                       IControllerConfigClient>
                         >(new List<IControllerConfigClient>());
      mEngineConfigClients = mActiveObject.CreateInner<List<
                     IEngineConfigClient>
                       >(new List<IEngineConfigClient>());
    }

    public void SendControllerConfigurationChanged() {
      // The list is read when the scheduled delegate runs, so it reaches whichever clients are
      // subscribed at that moment, not at the moment of this call.
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending controller configuration changed");
        // List.ForEach calls the clients in subscription order, and an exception from one callback
        // stops delivery to the clients after it.
        mControllerConfigClients.Value.ForEach(
            delegate(IControllerConfigClient l) {
          l.ControllerConfigurationChanged();
        });
      });
    }

    /// <summary>
    /// The closure captures inMAndLMode as it is at call time, so SendMAndLModeChanged(true)
    /// delivers MAndLModeChanged(true) to each controller client even if the mode changes again
    /// before the delegate runs.
    /// </summary>
    public void SendMAndLModeChanged(bool inMAndLMode) {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("SendMAndLModeChanged(" +
                   inMAndLMode.ToString() + ")");
        mControllerConfigClients.Value.ForEach(
            delegate(IControllerConfigClient l) {
          l.MAndLModeChanged(inMAndLMode);
        });
      });
    }


    public void SendEngineConfigurationChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending Engine configuration changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.EngineConfigurationChanged();
        });
      });
    }
    public void SendUpgradingAllowedChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending upgrading allowed changed");
        mControllerConfigClients.Value.ForEach(
            delegate(IControllerConfigClient l) {
          l.UpgradingAllowedChanged();
        });
      });
    }
    public void SendExternalFinisherTypeChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending SendExternalFinisherType changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.ExternalFinisherTypeChanged();
        });
      });
    }

    public void SendExternalSheetFinisherTypeChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending SendExternalSheetFinisherType changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.ExternalSheetFinisherTypeChanged();
        });
      });
    }

    public void SendExternalFinisherRecoveryStrategyChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending ExternalFinisherRecoveryStrategy changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.ExternalFinisherRecoveryStrategyChanged();
        });
      });
    }

    public void SendExternalSheetFinisherRecoveryStrategyChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending ExternalSheetFinisherRecoveryStrategy" +
                   " changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.ExternalSheetFinisherRecoveryStrategyChanged();
        });
      });
    }

    public void SendExternalFinisherNameChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending ExternalFinisherName changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.ExternalFinisherNameChanged();
        });
      });
    }

    public void SendExternalSheetFinisherNameChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending ExternalSheetFinisherName changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.ExternalSheetFinisherNameChanged();
        });
      });
    }

    /// <summary>
    /// The threshold is captured by the closure and passed unchanged to every engine client, so a
    /// call with 50 delivers 50 to each one.
    /// </summary>
    public void SendSpiralCleanerWarningThresholdChanged(
        int warningThreshold) {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending SpiralCleanerWarningThreshold changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.SpiralCleanerWarningThresholdChanged(warningThreshold);
        });
      });
    }

    public void SendCcdChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending Ccd changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.CcdChanged();
        });
      });
    }

    public void SendFillStackToMinLevelChanged() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending FillStackToMinLevel changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.FillStackToMinLevelChanged();
        });
      });
    }

    public void SendPunchKitChangedToClients() {
      mActiveObject.Schedule(
          delegate {
        Dus.Trace2("Sending PunchKit changed");
        mEngineConfigClients.Value.ForEach(
            delegate(IEngineConfigClient l) {
          l.PunchKitChanged();
        });
      });
    }


    /// <summary>
    /// Each call builds a new object, and the session neither caches nor tracks it.
    /// </summary>
    IControllerConfig IServerSession.GetControllerConfiguration() {
      return new ControllerConfig(mClientName);
    }

    ILicenseConfig IServerSession.GetLicenseConfiguration() {
      return new LicenseConfig(mClientName);
    }

    MriInfo IServerSession.GetMriInfo(string mri) {
      return ConfigServer.Instance.GetMriInfo(mri);
    }

    /// <summary>
    /// PocConfig receives this session itself rather than the client name or the active object.
    /// </summary>
    IPocConfig IServerSession.GetPocConfiguration() {
      return new PocConfig(this);
    }

    IPrinterConfig IServerSession.GetPrinterConfiguration() {
      return new PrinterConfig(mActiveObject, mClientName);
    }

    IScannerConfig IServerSession.GetScannerConfiguration() {
      return new ScannerConfig(mActiveObject, mClientName);
    }

    /// <summary>
    /// Answers directly from the persist client, with no scheduling.
    /// </summary>
    bool IServerSession.IsSystemVirtual() {
      return ConfigServer.Instance.GetPersistClient().IsVirtualSystem();
    }

    void IServerSession.SubscribeToControllerChanges(
        IControllerConfigClient client) {
      mActiveObject.Schedule(delegate {
        Dus.Trace2("IServerSession.SubscribeToControllerChanges");
        // List.Add does not check for duplicates, so a client subscribed twice gets every
        // notification twice.
        mControllerConfigClients.Value.Add(client);
      });
    }

    void IServerSession.SubscribeToEngineChanges(
        IEngineConfigClient client) {
      mActiveObject.Schedule(delegate {
        Dus.Trace2("IServerSession.SubscribeToEngineChanges");
        mEngineConfigClients.Value.Add(client);
      });
    }

    /// <summary>
    /// Clears both lists completely, so it drops every subscriber of this session, not just a
    /// single client.
    /// </summary>
    void IServerSession.UnregisterClient() {
      mActiveObject.Schedule(delegate {
        Dus.Trace2("UnregisterClient");
        mEngineConfigClients.Value.Clear();
        mControllerConfigClients.Value.Clear();
      });
    }

    IEngineConfigSpec IServerSession.UpdateEngineConfiguration() {
      Dus.Trace2("UpdateEngineConfiguration");
      // Returns the shared ConfigServer singleton itself, so the caller updates the same object
      // that the other sessions read.
      return ConfigServer.Instance;
    }
  }
}
