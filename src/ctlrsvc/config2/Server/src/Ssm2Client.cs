/*
 * Connects to the SSM manager as client "ConfigCS", registers itself as system mode client and
 * turns mode changes into enter and leave notifications for SDS service mode. Connect must come
 * before RegisterSystemMode, ShutdownRequest and UnregisterClient, and RegisterSystemMode before
 * PrepareModuleMode. Notifications run as a chain of tasks, so a leave never overtakes the enter
 * before it.
 */
using System.Collections.Generic;

using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Ssm2i;
using Ixvera.IFace.Licenses;
using System.Threading.Tasks;

namespace Ixvera.Ctlrsvc.Config2 {
    public class Ssm2Client : ISystemModeClient {
        private IServerSession mSsmClient;
        private ISystemModeServer mSsmSystemModeServer;
        /// <summary>
        /// True while the last reported system mode is SDS.
        /// </summary>
        public bool IsSdsSession { get; private set; }

        private List<ISsm2Observer> mObservers = new List<ISsm2Observer> ();
        // the last notification; the next one runs after it, so observers hear enter and leave in their order
        private Task mNotification = Task.CompletedTask;
        public Ssm2Client () {
            Dus.Trace2 ("");
        }

        public void Connect () {
            Dus.Trace2 ("");
            ISsmManager ssmManager = SsmManagerConnector.Connect ();
            mSsmClient = ssmManager.RegisterClient ("ConfigCS");
        }

        public void ShutdownRequest (ShutdownMode mode) {
            Dus.Trace2 ("");
            mSsmClient.ShutdownRequest (mode);
        }

        public void UnregisterClient () {
            Dus.Trace2 ("");
            mSsmClient.UnregisterClient ();
            // After this, Connect and RegisterSystemMode must run again before the other calls can
            // be used.
            mSsmSystemModeServer = null;
            mSsmClient = null;
        }

        public void RegisterSystemMode () {
            Dus.Trace2 ("");
            mSsmSystemModeServer = mSsmClient.RegisterSystemMode (this);
        }

        public void registerObserver (ISsm2Observer observer) {
            // a new list, so that a notification running over the old one is not disturbed
            mObservers = new List<ISsm2Observer> (mObservers) { observer };
        }

        public void PrepareModuleMode (SystemMode moduleMode) {
            Dus.Trace2 ("moduleMode = " + moduleMode);
            mSsmSystemModeServer.ModuleModePrepared (moduleMode);
        }

        public void SystemModeChanged (SystemMode systemMode) {
            Dus.Trace2 ("systemMode = " + systemMode);

            bool wasSdsSession = IsSdsSession;
            IsSdsSession = systemMode == SystemMode.SDS;

            // Only transitions notify: a change into SDS enters, a change out of SDS leaves, and
            // SDS followed by SDS sends nothing.
            if (false == wasSdsSession && IsSdsSession) {
                notifyEnterServiceMode ();
            }
            else if (wasSdsSession && false == IsSdsSession) {
                notifyLeaveServiceMode ();
            }
        }

        private async void notifyEnterServiceMode () {

            // ContinueWith runs even when the previous notification faulted, so one failing
            // observer does not stop later notifications. The observer list is read when the task
            // runs, so observers registered in the meantime are included.
            await (mNotification = mNotification.ContinueWith (previous => {
                Dus.Trace2 ("Notifying all observers on service mode entering");
                foreach (ISsm2Observer observer in mObservers) {
                    observer.EnterSDSSession ();
                }

            }));
        }

        private async void notifyLeaveServiceMode () {

            // Chained after any pending enter notification, so a quick enter and leave reach each
            // observer in that order.
            await (mNotification = mNotification.ContinueWith (previous => {
                Dus.Trace2 ("Notifying all observers on end of service mode");
                foreach (ISsm2Observer observer in mObservers) {
                    observer.LeaveSDSSession ();
                }
            }));
        }

    }
}
