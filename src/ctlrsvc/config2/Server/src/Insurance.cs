using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Licenses;

namespace Ixvera.Ctlrsvc.Config2
{
    /// <summary>
    /// Wraps an ActivationState and forwards every check to it. Starts in Unknown until the state
    /// is calculated.
    /// </summary>
    public class Insurance
    {
        public Insurance(
            InsuranceManager mgr,
            bool reactivable,
            LicenseName name)
        {
            this.mInsuranceMgr = mgr;
            this.Reactivable = reactivable;
            this.LicenseName = name;
            this.State = new Unknown(this);
        }

        public LicenseName LicenseName { get; protected set; }

        /// <summary>
        ///   Represents the link between counter license and billable counter value 
        /// </summary>
        public LicenseMonitor LicenseMonitor
        {
            // Monitor, clients and session flag are read from the manager on each access, so they
            // always reflect its current values.
            get { return mInsuranceMgr.LicenseMonitor; }
        }

        public Ssm2Client Ssm2Client
        {
            get { return mInsuranceMgr.Ssm2Client; }
        }

        public PersistClient PersistClient
        {
            get { return mInsuranceMgr.PersistClient; }
        }

        public bool IsInMnLSession
        {
            get { return mInsuranceMgr.IsInMnLSession; }
        }

        public ActivationState State { get; set; }

        public bool Reactivable { get; protected set; }

        public void HandleCounterLicenseChanged(LicenseInfo li)
        {
            Dus.Assert(State != null, "State is not initialized");
            State.handleLicenseChanged(li);
        }

        public void CalculateState()
        {
            Dus.Assert(State != null, "State is not initialized");
            State.CalculateState();
        }

        /// <summary>
        ///   Checks insurance status
        /// </summary>
        /// <returns>False if Insurance is not Activated</returns>
        public bool IsFeatureActive()
        {
            Dus.Assert(State != null, "State is not initialized");
            return State.IsFeatureActive();
        }

        /// <summary>
        ///   Verifies the status of insurances and does counting if needed
        /// </summary>
        /// <returns>
        ///   False if the insurance is not Activated or if insurance is
        ///   in MnL mode 
        /// </returns>
        public bool VerifyFeature()
        {
            Dus.Assert(State != null, "State is not initialized");
            // The state is calculated lazily on the first verification only. Later changes must
            // come through HandleCounterLicenseChanged or CalculateState.
            if (mFirstVerify)
            {
                mFirstVerify = false;
                State.CalculateState();
            }
            return State.VerifyFeature(PersistClient.GetHasHadBaseLicense());
        }

        /// <summary>
        ///   Marks insurance as Activated
        /// </summary>
        public void SetFeatureActive()
        {
            Dus.Assert(State != null, "State is not initialized");
            State.SetFeatureActive();
        }

        private InsuranceManager mInsuranceMgr;
        private bool mFirstVerify = true;
    }
}
