/*
 * Models the activation of one insurance licence as a set of state objects that share one
 * Insurance and replace themselves by assigning Insurance.State. CalculateState reads the
 * licence's current data from Insurance.LicenseMonitor and passes it to handleLicenseChanged. That
 * method picks the next state from the MnL session flag, the dongle and base licence, the feature
 * licence, its counter and the user's activation choice. SetFeatureActive writes Enabled to the
 * monitor and reads it back, so only a confirmed write yields Active. A state built from a
 * previous one compares their IsFeatureActive results and, on a change, has the configuration
 * server notify its clients.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Licenses;

namespace Ixvera.Ctlrsvc.Config2
{
    public abstract class ActivationState
    {
        /// <summary>
        /// The chaining base constructor calls this before the derived constructor body runs, so an
        /// override must not rely on fields that a derived constructor sets. Each override shown
        /// returns a constant.
        /// </summary>
        public abstract bool IsFeatureActive();

        public abstract void SetFeatureActive();

        /// <summary>
        /// Used for a first state: it neither compares with a previous state nor sends a change
        /// notification.
        /// </summary>
        public ActivationState(Insurance insurance)
        {
            Dus.Trace2($"[{insurance.LicenseName}] Entering {GetType().Name} state");
            Insurance = insurance;
        }

        public ActivationState(ActivationState prevState)
        {
            Dus.Trace2($"[{prevState.Insurance.LicenseName}] Entering {GetType().Name} state");
            Insurance = prevState.Insurance;

            // Only the active/not-active answer is compared. Moving among Unknown, Inactive and
            // Disabled, or from Active to a new Active, sends nothing. Inactive to Active, or
            // Active to Unknown, does send a notification.
            if (IsFeatureActive() != prevState.IsFeatureActive())
            {
                Dus.Trace2($"[{Insurance.LicenseName}] Firing notification " +
                    $"because state changed from {prevState.GetType().Name} to {GetType().Name}");

                ConfigServer.Instance.SendControllerConfigurationChangedToClients(); // This fires insurance notification to control panel C-API clients
            }
        }

        /// <summary>
        /// Only the two constructors set this, so every state carries the Insurance it was built
        /// for. A chained state takes the previous state's Insurance.
        /// </summary>
        public Insurance Insurance { get; protected set; }

        public virtual void CalculateState()
        {
            Dus.Trace2($"[{Insurance.LicenseName}]");

            // Takes a fresh snapshot of the licence from the monitor. handleLicenseChanged can
            // also be given a snapshot built elsewhere, but its Name must be this licence's or the
            // assertion below fails.
            Ixvera.IFace.Systemconfig.LicenseInfo li = new Ixvera.IFace.Systemconfig.LicenseInfo();
            li.Name = Insurance.LicenseName;
            li.IsLicensed = Insurance.LicenseMonitor.IsFeatureLicensed(li.Name);
            li.CounterValue = Insurance.LicenseMonitor.GetCounterValue(li.Name);
            li.ActivationState = Insurance.LicenseMonitor.GetLicenseActivationState(li.Name);

            handleLicenseChanged(li);
        }

        /// <summary>
        /// Checks run in priority order, and each path assigns at most one new state, built from
        /// this one so that the base constructor can notify on a change. An activation value that
        /// no case lists leaves Insurance.State unchanged.
        /// </summary>
        public virtual void handleLicenseChanged(Ixvera.IFace.Systemconfig.LicenseInfo li)
        {
            Dus.Trace2($"[{li.Name}] Recalculating state with input: IsLicensed= {li.IsLicensed}, CounterValue= {li.CounterValue}, ActivationState= {li.ActivationState}");
            Dus.Assert(li.Name == Insurance.LicenseName, "");

            // The in-session test remains the main priority for the whole insurance feature.
            if (Insurance.IsInMnLSession)
            {
				// When the Engineering software is opened in a MNL mode then the License state will be inactive
                Dus.Trace2($"[{li.Name}] MnL mode detected");
                // An MnL session overrides every licence fact, even a positive counter with
                // Enabled.
                Insurance.State = new Inactive(this);
                return;
            }

            // Verify that Base license infrastructure is correct
            bool hasDongle = Insurance.LicenseMonitor.IsLicenseDonglePresent();
            bool hasBaseLicense = Insurance.LicenseMonitor.IsFeatureLicensed(LicenseName.LicBase);

            // The dongle and base licence are queried from the monitor on each call, not taken
            // from li. Without them the state is Unknown rather than Inactive. For example, a
            // dongle with the feature licensed and Enabled but no base licence still yields
            // Unknown.
            if (!hasDongle || !hasBaseLicense)
            {
                Dus.Trace2($"[{li.Name}] DonglePresent= {hasDongle}, base license present= {hasBaseLicense}");
                Insurance.State = new Unknown(this);
                return;
            }

            // Verify whether license has been activated first (to have a quick decision), before verifying if counter is positive (which takes longer to compute).
            if (!li.IsLicensed)
            {
                // Not licensed means Inactive, without looking at the counter or the user's
                // choice.
                Dus.Trace2($"[{li.Name}] No license for feature");
                Insurance.State = new Inactive(this);
                return;
            }

            // At this point the following conditions are satisfied:
            // - We are not in MnL mode
            // - There is a Dongle and it features the license for Insurance

            // Verify that counter is still positive
            if (li.CounterValue > 0)
            {
                // Example: with the dongle, base licence and feature licence present, counter 3
                // and Enabled give Active. The same Enabled with counter 0 falls through to the
                // switch below and gives Disabled.
                Dus.Trace2($"[{li.Name}] Counter is valid, using user data");
                // Only then, use Activation state (user's choice) to decide whether to enable Insurance or not.
                switch (li.ActivationState)
                {
                    case Ixvera.IFace.Systemconfig.ActivationState.Enabled:
                        Insurance.State = new Active(this);
                        break;
                    case Ixvera.IFace.Systemconfig.ActivationState.Disabled:
                        Insurance.State = new Inactive(this);
                        break;
                    case Ixvera.IFace.Systemconfig.ActivationState.UserDisabled:
                        Insurance.State = new Disabled(this);
                        break;
                    case Ixvera.IFace.Systemconfig.ActivationState.None:
                        Dus.Trace2($"[{li.Name}] User Data returned None while license is present");
                        Insurance.State = new Unknown(this);
                        break;
                    default:
                        break;
                }

                return;
            }

            // If counter is zero although Licensed and ActivationState are true or not set, that is an inconsistent state that should be fixed in the dongle!
            Dus.Trace2($"[{li.Name}] Counter is too low, checking if state is consistent");
            // Reached when the counter is not above zero. The mapping matches the one above except
            // for Enabled, which here cannot lead to Active.
            switch (li.ActivationState)
            {
                case Ixvera.IFace.Systemconfig.ActivationState.Enabled:
                    Dus.Trace2($"[{li.Name}] User Data returned Active while there is no credit for license");
                    // The dongle's stored choice is rewritten to UserDisabled, so a later
                    // recalculation reads UserDisabled directly. The write's result is the
                    // assertion's condition.
                    Dus.Assert(Insurance.LicenseMonitor.SetLicenseActivationState(li.Name, Ixvera.IFace.Systemconfig.ActivationState.UserDisabled),
                        $"[{li.Name}] Impossibe to set the activation state on the dongle");
                    Insurance.State = new Disabled(this);
                    break;
                case Ixvera.IFace.Systemconfig.ActivationState.Disabled:
                    Insurance.State = new Inactive(this);
                    break;
                case Ixvera.IFace.Systemconfig.ActivationState.UserDisabled:
                    Insurance.State = new Disabled(this);
                    break;
                case Ixvera.IFace.Systemconfig.ActivationState.None:
                    Dus.Trace2($"[{li.Name}] User Data returned None while license is present");
                    Insurance.State = new Unknown(this);
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Verify whether reprint is allowed or not based on the insurance license (state)
        /// </summary>
        /// <param name="isBaseLicensed"></param>
        /// <returns></returns>
        public virtual bool VerifyFeature(bool isBaseLicensed)
        {
            // The base version ignores the argument; only Unknown uses it.
            return IsFeatureActive();
        }
    }

    public class Unknown : ActivationState
    {
        public Unknown(Insurance insurance) : base(insurance) { }

        public Unknown(ActivationState state) : base(state) { }

        public override bool IsFeatureActive()
        {
            return false;
        }

        /// <summary>
        /// Returns false at once. The escalation runs on a task that the caller does not wait for.
        /// </summary>
        public override bool VerifyFeature(bool hasHadBaseLicense)
        {
            Dus.Trace2("");
            raiseMRE(hasHadBaseLicense);
            return false;
        }

        /// <summary>
        /// Declared async void, so nothing can await it and VerifyFeature gets no result from the
        /// task.
        /// </summary>
        private async void raiseMRE(bool hasHadBaseLicense)
        {

            await System.Threading.Tasks.Task.Factory.StartNew (() => {
                // If a base licence has been seen before, the refused print is escalated through
                // Dus.Fatal. Otherwise only an SDS event is logged.
                if (hasHadBaseLicense)
                {
                    Dus.Trace2 ("Raising exception");
                    Dus.Fatal("Not allowed to print while Insurance state is unknown", Dus.SDSCat.store_escalation);
                }
                else
                {
                    Dus.Trace2 ("Base license has never been detected on this system, no MRE, only SDS event is raised.");
                    Dus.SDSEventLog("Insurance state is unknown but print is allowed as base license has never been installed on this system", Dus.SDSEvent.store_escalation);
                    return;
                }
            });

        }

        /// <summary>
        /// This request does not change the state; it only sends an SDS message.
        /// </summary>
        public override void SetFeatureActive()
        {
            Dus.SDSMessage($"Impossible to activate {Insurance.LicenseName} in {GetType()} State", Dus.SDSMsg.store_escalation);
        }
    }

    public class Inactive : ActivationState
    {
        public Inactive(Insurance insurance) : base(insurance) { }

        public Inactive(ActivationState state) : base(state) { }

        public override bool IsFeatureActive()
        {
            return false;
        }

        public override void SetFeatureActive()
        {
            Dus.Trace2($"[{Insurance.LicenseName}] SetFeatureActive");
            // The feature licence and a positive counter are both required. Without them nothing
            // is written and the state stays Inactive.
            if (Insurance.LicenseMonitor.IsFeatureLicensed(Insurance.LicenseName) &&
                Insurance.LicenseMonitor.GetCounterValue(Insurance.LicenseName) > 0)
            {
                // The set call's result is ignored. Success is judged by reading the activation
                // state back, and any value other than Enabled leads to Unknown.
                Dus.Trace2($"[{Insurance.LicenseName}] Conditions are met to activate");

                // If conditions are met then set LicenseMonitor
                Insurance.LicenseMonitor.SetLicenseActivationState(Insurance.LicenseName, Ixvera.IFace.Systemconfig.ActivationState.Enabled);

                // Dongle write is mandatory. If not-successful, go in Unkwown.
                if (Insurance.LicenseMonitor.GetLicenseActivationState(Insurance.LicenseName) == Ixvera.IFace.Systemconfig.ActivationState.Enabled)
                {
                    Dus.Trace2($"[{Insurance.LicenseName}] Activation state successfully written on the dongle");
                    // Inactive to Active flips IsFeatureActive, so the new state's constructor
                    // notifies the clients.
                    Insurance.State = new Active(this);
                }
                else
                {
                    Dus.Trace2($"[{Insurance.LicenseName}] Failed to write activation state on the dongle");
                    // Inactive to Unknown keeps IsFeatureActive false, so no notification is sent.
                    Insurance.State = new Unknown(this);
                }
            }
            else
            {
                Dus.Trace2($"[{Insurance.LicenseName}] Conditions are NOT met to activate");
            }
        }
    }

    public class Active : ActivationState
    {
        public Active(Insurance insurance) : base(insurance)
        {
        }

        public Active(ActivationState state) : base(state) { }

        public override bool IsFeatureActive()
        {
            return true;
        }

        public override void SetFeatureActive()
        {
            Dus.Trace2($"[{Insurance.LicenseName}] SetFeatureActive");
            // Same steps as in Inactive. Success replaces Active with a new Active and sends no
            // notification. A failed read-back moves to Unknown and does notify, because the
            // feature stops being active.
            if (Insurance.LicenseMonitor.IsFeatureLicensed(Insurance.LicenseName) &&
                Insurance.LicenseMonitor.GetCounterValue(Insurance.LicenseName) > 0)
            {
                Dus.Trace2($"[{Insurance.LicenseName}] Conditions are met to activate");

                // If conditions are met then set LicenseMonitor
                Insurance.LicenseMonitor.SetLicenseActivationState(Insurance.LicenseName, Ixvera.IFace.Systemconfig.ActivationState.Enabled);

                // Dongle write is mandatory. If not-successful, go in Unkwown.
                if (Insurance.LicenseMonitor.GetLicenseActivationState(Insurance.LicenseName) == Ixvera.IFace.Systemconfig.ActivationState.Enabled)
                {
                    Dus.Trace2($"[{Insurance.LicenseName}] Activation state successfully written on the dongle");
                    Insurance.State = new Active(this);
                }
                else
                {
                    Dus.Trace2($"[{Insurance.LicenseName}] Failed to write activation state on the dongle");
                    Insurance.State = new Unknown(this);
                }
            }
            else
            {
                Dus.Trace2($"[{Insurance.LicenseName}] Conditions are NOT met to activate");
            }
        }
    }

    public class Disabled : ActivationState
    {
        public Disabled(Insurance insurance) : base(insurance)
        {
        }

        public Disabled(ActivationState state) : base(state) { }

        public override bool IsFeatureActive()
        {
            return false;
        }

        public override void SetFeatureActive()
        {
            Dus.Trace2($"[{Insurance.LicenseName}] SetFeatureActive");
            // A Disabled state can be left through this request only when the Insurance allows
            // reactivation. Otherwise nothing is checked or written.
            if (Insurance.Reactivable)
            {
                if (Insurance.LicenseMonitor.IsFeatureLicensed(Insurance.LicenseName) &&
                Insurance.LicenseMonitor.GetCounterValue(Insurance.LicenseName) > 0)
                {
                    Dus.Trace2($"[{Insurance.LicenseName}] Conditions are met to activate");

                    // If conditions are met then set LicenseMonitor
                    Insurance.LicenseMonitor.SetLicenseActivationState(Insurance.LicenseName, Ixvera.IFace.Systemconfig.ActivationState.Enabled);

                    // Dongle write is mandatory. If not-successful, go in Unkwown.
                    if (Insurance.LicenseMonitor.GetLicenseActivationState(Insurance.LicenseName) == Ixvera.IFace.Systemconfig.ActivationState.Enabled)
                    {
                        Dus.Trace2($"[{Insurance.LicenseName}] Activation state successfully written on the dongle");
                        Insurance.State = new Active(this);
                    }
                    else
                    {
                        Dus.Trace2($"[{Insurance.LicenseName}] Failed to write activation state on the dongle");
                        Insurance.State = new Unknown(this);
                    }
                }
                else
                {
                    Dus.Trace2($"[{Insurance.LicenseName}] Conditions are NOT met to activate");
                }
            }
            else
            {
                Dus.Trace2($"[{Insurance.LicenseName}]  Cannot reactivate when it is disabled");
            }
        }
    }

}
