/*
 * Keeps a single, lazily created manager that routes license changes and service-mode changes to
 * one Insurance object per license, here only the volume count license. Start wires everything up:
 * it gets the persistence and Ssm2 clients, registers as observer with the Ssm2 client and the
 * license monitor (asserting CodeMeter licensing), starts the insurance key manager and recomputes
 * all states. License updates and entering or leaving an SDS session are handled on thread-pool
 * tasks, and these tasks and the public API methods all lock the insurance map, so they never run
 * against it at the same time.
 */
using System;
using System.Collections.Generic;

using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Licenses;
using Ixvera.ctlrsvc;

namespace Ixvera.Ctlrsvc.Config2
{
    /// <summary>
    /// As license observer it receives SendUpdate from the license monitor; as Ssm2 observer it
    /// receives EnterSDSSession and LeaveSDSSession from the Ssm2 client.
    /// </summary>
    public class InsuranceManager : ILicenseObserver, ISsm2Observer
    {
        /// <summary>
        ///   Represents the link between counter license and billable counter value 
        /// </summary>
        public LicenseMonitor LicenseMonitor
        {
            // Double-checked fetch: the unlocked read skips the lock once the field is set, and
            // the second read inside the lock keeps two racing threads from both fetching and
            // registering as observer.
            get
            {
                if (mLicenseMonitor == null)
                {
                    lock (syncObj)
                    {
                        if (mLicenseMonitor == null)
                        {
                            Dus.Trace2("Retrieving the License Monitor");
                            mLicenseMonitor =
                                ConfigServer.Instance.GetLicenseMonitor();
                            mLicenseMonitor.RegisterLicenseObserver(this);
                        }
                    }
                }
                return mLicenseMonitor;
            }
        }

        public PersistClient PersistClient { get; private set; }

        public Ssm2Client Ssm2Client { get; private set; }

        public InsuranceKeyManager InsuranceKeyManager { get; private set; }

        public bool IsInMnLSession { get; private set; }

        /// <summary>
        ///   Represents singleton instalnce of the InsuranceManager
        /// </summary>
        public static InsuranceManager Instance { get { return lazyInstance.Value; } }

        /// <summary>
        ///   Constructs InsuranceManager class. 
        /// </summary>
        private InsuranceManager()
        {
            Dus.Trace2();
            // One insurance per license name; license updates for names not in this map are
            // ignored.
            mInsurances = new Dictionary<LicenseName, Insurance>();

            mInsurances[LicenseName.VOLUME_COUNT_LICENSE] =
                new Insurance(this, true, LicenseName.VOLUME_COUNT_LICENSE);

            // Stays false until EnterSDSSession finds the manufacturing SAM key correct.
            IsInMnLSession = false;

            Dus.Trace2();
        }

        public void Start()
        {
            Dus.Trace2();

            // PersistClient
            PersistClient = ConfigServer.Instance.GetPersistClient();

            // Ssm2Client
            Ssm2Client = ConfigServer.Instance.GetSsm2Client();
            // From here on, SDS enter and leave transitions reach EnterSDSSession and
            // LeaveSDSSession.
            Ssm2Client.registerObserver(this);

            // LicenseMonitor
            Dus.Trace2("Creating License Monitor");
            mLicenseMonitor = ConfigServer.Instance.GetLicenseMonitor();
            // Counter-based insurances need CodeMeter; the same assertion guards VerifyVolumepac
            // and SetVolumepacActive.
            Dus.Assert(mLicenseMonitor.GetLicenseType()
                        == LicenseType.CODEMETER_LICENSING,
                        "CodeMeter licensing is required "
                        + "for insurances with counters");
            mLicenseMonitor.RegisterLicenseObserver(this);

            // Insurance Keys
            InsuranceKeyManager = new InsuranceKeyManager();
            // The key manager must be started before EnterSDSSession can run, because its check
            // uses the clients created in its Start.
            InsuranceKeyManager.Start();

            // The initial state computation runs on a background task, so Start returns before the
            // states are calculated.
            updateStates();
        }

        public void Disconnect()
        {
            Dus.Trace2();
            // Only the key manager releases its clients; the observer registrations made in Start
            // stay in place.
            InsuranceKeyManager.Disconnect();
        }

        public void SendUpdate(List<LicenseInfo> licenses)
        {
            Dus.Trace2();
            handleLicenseUpdate(licenses);
        }

        /// <summary>
        /// The work runs on a thread-pool task so the license monitor's call returns at once. For
        /// example, a list with the volume count license and one other license only reaches the
        /// volume count insurance.
        /// </summary>
        private async void handleLicenseUpdate(List<LicenseInfo> licenses)
        {
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                lock (mInsurances)
                {
                    Dus.Trace2("Routing notifications to license handlers");
                    foreach (LicenseInfo li in licenses)
                    {
                        Insurance ins;
                        if (mInsurances.TryGetValue(li.Name, out ins))
                        {
                            Dus.Trace2(string.Format(
                                "Handling status change for license {0}", li.Name));
                            ins.HandleCounterLicenseChanged(li);
                        }
                    }
                }
            });
        }

        private async void updateStates()
        {
            // Every insurance recomputes its state, for example after IsInMnLSession changed;
            // because this runs on a later task, the new state may not be visible yet when
            // EnterSDSSession or LeaveSDSSession returns.
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                lock (mInsurances)
                {
                    Dus.Trace2("Routing notifications to license handlers");
                    foreach (KeyValuePair<LicenseName, Insurance> ins in mInsurances)
                    {
                        Dus.Trace2(string.Format(
                            "Handling Mnl status change for license {0}",
                            ins.Value.LicenseName));
                        ins.Value.CalculateState();
                    }
                }
            });
        }

        #region API
        /// <summary>
        ///   Checks insurance status
        /// </summary>
        /// <returns>False if Insurance is not Activated</returns>
        public bool IsVolumepacActive()
        {
            lock (mInsurances)
            {
                Dus.Trace2();
                // The constructor always adds this key, so the indexer finds it.
                return mInsurances[LicenseName.VOLUME_COUNT_LICENSE].IsFeatureActive();
            }
        }

        /// <summary>
        ///   Verifies the status of insurances and does counting if needed
        /// </summary>
        /// <returns>
        ///   False if the insurance is not Activated or if insurance is
        ///   in MnL mode 
        /// </returns>
        public bool VerifyVolumepac()
        {
            lock (mInsurances)
            {
                Dus.Assert(mLicenseMonitor.GetLicenseType()
                        == LicenseType.CODEMETER_LICENSING,
                        "CodeMeter licensing is required "
                        + "for insurances with counters");
                Dus.Trace2();
                // Whether counting happens and what is returned is decided by the Insurance
                // object, under the same lock as all other map access.
                return mInsurances[LicenseName.VOLUME_COUNT_LICENSE].VerifyFeature();
            }
        }

        /// <summary>
        ///   Marks Volumepac as Activated
        /// </summary>
        public void SetVolumepacActive()
        {
            lock (mInsurances)
            {
                Dus.Assert(mLicenseMonitor.GetLicenseType()
                        == LicenseType.CODEMETER_LICENSING,
                        "CodeMeter licensing is required "
                        + "for insurances with counters");
                Dus.Trace2();
                mInsurances[LicenseName.VOLUME_COUNT_LICENSE].SetFeatureActive();
            }
        }

        public void EnterSDSSession()
        {
            Dus.Trace2();
            // The session counts as MnL only when the manufacturing SAM key checks as correct;
            // otherwise entering SDS leaves the flag false.
            IsInMnLSession = InsuranceKeyManager.IsManufacturingSamKeyCorrect();
            updateStates();
            return;
        }

        public void LeaveSDSSession()
        {
            Dus.Trace2();
            // Leaving resets the flag whatever it was, then the states are recomputed in the
            // background.
            IsInMnLSession = false;
            updateStates();
        }
        #endregion

        /// <summary>
        /// Lazy with the default thread-safety mode builds the instance once even if several
        /// threads read Instance at the same time.
        /// </summary>
        private static readonly Lazy<InsuranceManager> lazyInstance =
                    new Lazy<InsuranceManager>(() => new InsuranceManager());

        /// <summary>
        /// Guards only the lazy fetch in the LicenseMonitor getter; the insurance map is locked
        /// separately.
        /// </summary>
        private static object syncObj = new object();
        // Key is name of license, value is insurance object
        private Dictionary<LicenseName, Insurance> mInsurances;

        /// <summary>
        /// Volatile so that the unlocked first read in the getter sees a monitor stored by another
        /// thread.
        /// </summary>
        private volatile LicenseMonitor mLicenseMonitor;
    }
}
