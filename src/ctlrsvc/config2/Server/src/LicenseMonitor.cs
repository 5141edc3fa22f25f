/*
 * Tracks the state of every configured license and serves cached answers about features,
 * print-description languages, print speed and counter multipliers. The constructor picks a
 * license back end by product license type. Start loads the license name tables and speed tables,
 * runs one refresh, subscribes to back-end license events and arms a one-shot timer. Each refresh,
 * from the timer, an event or an explicit schedule, rebuilds the overviews off the lock and swaps
 * them in under the active object's lock. It then notifies observers of changes, or calls
 * HandleLicenseExpired when a changed license requires a reboot. It also builds container summary
 * zip files and, once per instance, applies admin-password and keyboard changes that depend on the
 * license notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Ixvera.IFace.Licenses;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Registry;
using System.Timers;
using Ixvera.IFace.AO;
using Ionic.Zip;
using System.IO;
using Microsoft.Win32;


namespace Ixvera.Ctlrsvc.Config2
{
    public class LicenseMonitor
    {
        /// <summary>
        /// Stays false until the very end of Start. While false, refreshes only fill the caches
        /// without comparing or notifying, and new observers get no initial push.
        /// </summary>
        private bool mStarted;

        /// <summary>
        /// A new timer is created by every RescheduleTimer call and closed when it fires, so at
        /// most one pending tick exists.
        /// </summary>
        private Timer mTimer;
        private UInt32 mIntervalInSec;
        /// <summary>
        /// True from construction until Start, and again after Stop runs. UpdateLicenseInformation
        /// does nothing while it is set.
        /// </summary>
        private bool mTimerStopped;
        private int mTotalCounterMultiplier;
        private bool mIsResetBillingCountersLicensed;
        private OptionInfo mResetBillingCountersName;

        /// <summary>
        /// Set after a successful SetLicenseFile and read-and-cleared by the next refresh. It makes
        /// that refresh mark newly licensed features Inactive.
        /// </summary>
        private readonly Outer<bool> mLicenseFileInstalled;
        /// <summary>
        /// Observer lists live inside the active object and are only read or changed while its lock
        /// is held.
        /// </summary>
        private readonly Outer<List<ILicenseObserver>> mOuterObservers;
        private readonly Outer<List<SpeedObserver>> mOuterSpeedObservers;
        /// <summary>
        /// Runs scheduled refreshes and supplies the lock that guards the caches and observer
        /// lists.
        /// </summary>
        private IActiveObject mActiveObject;
        /// <summary>
        /// Separate active object for the blocking WaitForLicenseEvents call, so that waiting never
        /// occupies the refresh queue.
        /// </summary>
        private IActiveObject mActiveObjectForEvents;

        private static readonly object padlock = new object();
        private static LicenseMonitor instance = null;

        private PersistClient mPersistClient;
        /// <summary>
        /// These four tables stay null until Start fills them from the persist client. Each
        /// OptionInfo carries a list of FeatureInfo entries and a RequiresReboot flag.
        /// </summary>
        private IDictionary<Ixvera.IFace.Licenses.LicenseName, OptionInfo> mFeatureLicenseNames;
        private IDictionary<ConfigSpeedLicense, OptionInfo> mSpeedLicenseNames;
        private IDictionary<ConfigTotalCounterLicense, OptionInfo> mTotalCounterLicenseNames;
        private IDictionary<ConfigPDLLicense, OptionInfo> mPdlLicenseNames;

        /// <summary>
        /// Set after the first DoSpecialActions call, so the password logic runs at most once per
        /// monitor instance.
        /// </summary>
        private bool specialCheckDone = false;

        private LicenseMonitorAbstraction mLMAbstraction;
        private ConfigLicenseType mProductLicenseType;

        /// <summary>
        /// Maps the notice string reported by the license back end to the interface enum. An
        /// unknown string fails an assert in GetLicenseInformation.
        /// </summary>
        private IDictionary<string, Ixvera.IFace.Systemconfig.LicenseNotice> mLicenseNotice = new Dictionary<string, Ixvera.IFace.Systemconfig.LicenseNotice>();
        /// <summary>
        /// True makes DoSpecialActions generate a random password and change the keyboard map;
        /// false only appends a character to the current password.
        /// </summary>
        private IDictionary<string, bool> mLicenseSpecialAction = new Dictionary<string, bool>();
        /// <summary>
        /// Low- and high-speed tiers of one language map to the same interface name, which becomes
        /// the Name of the cached LicenseInfo.
        /// </summary>
        private IDictionary<ConfigPDLLicense, Ixvera.IFace.Licenses.LicenseName> mConfigPDLLicenseToLicenseName = new Dictionary<ConfigPDLLicense, Ixvera.IFace.Licenses.LicenseName>();
        /// <summary>
        /// Values 10 to 19. DetermineTotalCounterMultiplierFromLicenses keeps the largest value
        /// whose license is valid.
        /// </summary>
        private IDictionary<ConfigTotalCounterLicense, int> mTotalCounterLicenseToMultiplierInUnits = new Dictionary<ConfigTotalCounterLicense,int>();
        /// <summary>
        /// Speed settings by printer family are looked up first; the product-name table is used
        /// only for families missing here.
        /// </summary>
        private IDictionary<FamilyType, PrintSpeedSettings> mFamilySettings = new Dictionary<FamilyType, PrintSpeedSettings>();
        private IDictionary<ProductName, PrintSpeedSettings> mProductNameSettings = new Dictionary<ProductName, PrintSpeedSettings>();
        /// <summary>
        /// These two maps convert activation states in both directions between the interface enum
        /// and the license back end's enum.
        /// </summary>
        private static readonly IDictionary<IFace.Systemconfig.ActivationState, LicenseActivationState> mConfigiToLicenseMonitorActivationState = new Dictionary<IFace.Systemconfig.ActivationState, LicenseActivationState>
        {
            {IFace.Systemconfig.ActivationState.None, LicenseActivationState.None},
            {IFace.Systemconfig.ActivationState.Active, LicenseActivationState.Active},
            {IFace.Systemconfig.ActivationState.Disabled, LicenseActivationState.Disabled},
            {IFace.Systemconfig.ActivationState.Inactive, LicenseActivationState.Inactive}
        };

        private static readonly IDictionary<LicenseActivationState, IFace.Systemconfig.ActivationState> mLicenseMonitorToConfigiActivationState = new Dictionary<LicenseActivationState, IFace.Systemconfig.ActivationState>
        {
            {LicenseActivationState.None, IFace.Systemconfig.ActivationState.None},
            {LicenseActivationState.Active, IFace.Systemconfig.ActivationState.Active },
            {LicenseActivationState.Disabled, IFace.Systemconfig.ActivationState.Disabled},
            {LicenseActivationState.Inactive, IFace.Systemconfig.ActivationState.Inactive}
        };

        //feature info per overview
        private IDictionary<Ixvera.IFace.Licenses.LicenseName, LicenseInfo> mFeatureLicenseOverview = new Dictionary<Ixvera.IFace.Licenses.LicenseName, LicenseInfo>();
        private IDictionary<ConfigSpeedLicense, LicenseInfo> mSpeedLicenseOverview = new Dictionary<ConfigSpeedLicense, LicenseInfo>();
        private IDictionary<ConfigPDLLicense, LicenseInfo> mPDLLicenseOverview = new Dictionary<ConfigPDLLicense, LicenseInfo>();

        /// <summary>
        /// Created and loaded in the constructor, so GetAllFeatures and the string-based checks
        /// work even before Start.
        /// </summary>
        private readonly Features mFeatures;
        internal Features Features
        {
            get
            {
                return mFeatures;
            }
        }


        /// <summary>
        /// instance of c'tor
        /// </summary>
        public LicenseMonitor()
        {
            Dus.Trace2("LicenseMonitor");

            // The persist client supplies the license type, name tables, speeds and serial data
            // used throughout the class.
            mPersistClient = ConfigServer.Instance.GetPersistClient();

            mFeatures = new Features(mPersistClient.PersistServerSession);
            mFeatures.Load();

            // The license type picks both the back end created below and the timer interval.
            mProductLicenseType = mPersistClient.GetProductLicenseType();
            Dus.Trace2("This system uses " + Enum.GetName(typeof(ConfigLicenseType), mProductLicenseType) + " licenses");
            
            // The active objects must exist before GetLicenseMonitorAbstraction runs, because each
            // back end is built with mActiveObject.
            mActiveObject = ActiveObjectFactory.CreateActiveObject();
            mActiveObjectForEvents = ActiveObjectFactory.CreateActiveObject();

            mLMAbstraction = GetLicenseMonitorAbstraction(mProductLicenseType);
 
            // Creating the Outers on mActiveObject ties them to the same lock that guards the
            // license caches.
            mOuterObservers = mActiveObject.CreateOuter<List<ILicenseObserver>>(new List<ILicenseObserver>());
            mOuterSpeedObservers = mActiveObject.CreateOuter<List<SpeedObserver>>(new List<SpeedObserver>());
            mLicenseFileInstalled = mActiveObject.CreateOuter<bool>(false);

            using (IActiveLock al = mActiveObject.Lock())
            {
                mLicenseFileInstalled.Set(al, false);
            }

            // The timer stays disabled until Start clears this flag.
            mTimerStopped = true;

            mFeatureLicenseOverview.Clear();
            mSpeedLicenseOverview.Clear();
            mPDLLicenseOverview.Clear();
            mTotalCounterMultiplier = 0;
            mIsResetBillingCountersLicensed = false;
            mResetBillingCountersName = null;

            mIntervalInSec = Constants.MONITOR_FREQ_IN_SEC[mProductLicenseType];

            mStarted = false;

            mLicenseNotice.Add("NFR", Ixvera.IFace.Systemconfig.LicenseNotice.NFR);
            mLicenseNotice.Add("DEMO", Ixvera.IFace.Systemconfig.LicenseNotice.Demonstration);
            mLicenseNotice.Add("RESALE", Ixvera.IFace.Systemconfig.LicenseNotice.Resale);

            // NFR takes the non-customer path; DEMO and RESALE take the customer path.
            mLicenseSpecialAction.Add("NFR", false);
            mLicenseSpecialAction.Add("DEMO", true);
            mLicenseSpecialAction.Add("RESALE", true);

            // Both speed tiers of PS, PCL and XPS share one name, while the all-speed tiers and
            // the PDF and PPML entries each have their own.
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_PS_LOW_SPEED, Ixvera.IFace.Licenses.LicenseName.INLINE_PS);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_PS_HIGH_SPEED, Ixvera.IFace.Licenses.LicenseName.INLINE_PS);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_APPE_PDF, Ixvera.IFace.Licenses.LicenseName.INLINE_NATIVE_PDF);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_PPML, Ixvera.IFace.Licenses.LicenseName.INLINE_PPML);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_PCL_LOW_SPEED, Ixvera.IFace.Licenses.LicenseName.INLINE_PCL);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_PCL_HIGH_SPEED, Ixvera.IFace.Licenses.LicenseName.INLINE_PCL);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_XPS_LOW_SPEED, Ixvera.IFace.Licenses.LicenseName.INLINE_XPS);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.DP_XPS_HIGH_SPEED, Ixvera.IFace.Licenses.LicenseName.INLINE_XPS);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.TP_IPDS_ALL_SPEED, Ixvera.IFace.Licenses.LicenseName.TP_JETS);
            mConfigPDLLicenseToLicenseName.Add(ConfigPDLLicense.TP_PCL_ALL_SPEED, Ixvera.IFace.Licenses.LicenseName.TP_PCL);
            
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_0, 10);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_1, 11);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_2, 12);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_3, 13);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_4, 14);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_5, 15);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_6, 16);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_7, 17);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_8, 18);
            mTotalCounterLicenseToMultiplierInUnits.Add(ConfigTotalCounterLicense.MULTI_1_9, 19);
        }

        /// <summary>
        /// Returns the single license monitor instance, creating it on first use
        /// </summary>
        public static LicenseMonitor Construct()
        {
            // Locking around the null check ensures that concurrent first calls still create only
            // one instance.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new LicenseMonitor();
                }
                return instance;
            }
        }

        /// <summary>
        /// Generate password
        /// </summary>
        /// <param name="currpassword">current password</param>
        /// <param name="len">requested length</param>
        /// <param name="customerLicense">RESALE or DEMO license</param>
        /// <returns>Generated password</returns>
        private string GeneratePassword(string currpassword, int len, bool customerLicense)
        {
            // Customer licenses get a fresh random password; otherwise the current password is
            // kept with a "." appended.
            if (customerLicense)
            {
                StringBuilder s = new StringBuilder("", len);
                Console.WriteLine("string capacity: " + s.Capacity);

                using (RNGCryptoServiceProvider r = new RNGCryptoServiceProvider())
                {
                    byte[] randomBytes = new byte[4];

                    char x;
                    //generate numeric character between 48 and 126 (exclusive) - too much?
                    //but not an empty string, > 0
                    for (int i = 1; i < len-1; i++)
                    {
                        r.GetBytes(randomBytes);
                        // A uint modulo 78 lies in 0 to 77, and adding 48 gives character codes 48
                        // to 125.
                        x = Convert.ToChar((int)(BitConverter.ToUInt32(randomBytes, 0) % 78) + 48);
                        s.Append(x);
                    }
                }
                return s.ToString();
            }
            else
            {
                return currpassword + ".";
            }
        }

        public static string ObfuscatePassword(string password)
        {
            StringBuilder s = new StringBuilder();
            for (byte i = 0; i < password.Length; i++)
            {
                s.Append(((char)(password[i] + i + 1)));
            }
            return s.ToString();
        }

        public static string UnObfuscatePassword(string obfuscatedPassword)
        {
            StringBuilder s = new StringBuilder();
            for (byte i = 0; i < obfuscatedPassword.Length; i++)
            {
                s.Append(((char)(obfuscatedPassword[i] - i - 1)));
            }
            return s.ToString();
        }

        /// <summary>
        /// Calls NetUserSetInfo on the local machine with a null server name at level 1003, which
        /// sets only the password of the given account. The API status is returned unchanged.
        /// </summary>
        private NetUser.NET_API_STATUS ChangePassword(string userName, string password)
        {
            NetUser.USER_INFO_1003 item = new NetUser.USER_INFO_1003();
            item.sPassword = password;

            uint index;

            NetUser.NET_API_STATUS s = NetUser.NetUserSetInfo(null, userName, 1003, ref item, out index);

            return s;
        }

        /// <summary>
        /// Do the special actions depending on customer's license.
        /// This means: changing a registry setting and changing pw.
        /// </summary>
        /// <param name="customerLicense">RESALE or DEMO license</param>
        private void DoSpecialActions(bool customerLicense)
        {
            // GetLicenseInformation calls this for every license it reads, but this flag limits
            // the work to the first call.
            if (!specialCheckDone)
            {
                Dus.Trace2("Do pw change " + customerLicense);

                using (IxveraRegistryKey ixveraKey = IxveraRegistryKey.Create(false))
                {

                    // Acts only when the stored new-password value is absent, so once it has been
                    // written, later monitor instances skip the change as well.
                    if (ixveraKey.IsNull || null == ixveraKey.GetValue<string>("oceadminpw"))
                    {
                        string obfuscatedPassword = ixveraKey.GetValue<string>("oceadminpwcur");

                        Dus.Assert(obfuscatedPassword != null, "");

                        string password = UnObfuscatePassword(obfuscatedPassword);
                        string newObfuscPw = ObfuscatePassword(GeneratePassword(password, 15, customerLicense));

                        try
                        {
                            Dus.Trace2("Setting password in registry...");
                            ixveraKey.SetStringValue("oceadminpw", newObfuscPw);

                            if (customerLicense)
                            {
                                // The keyboard scancode map is changed only on the
                                // customer-license path.
                                ChangekeyboardFilter();
                            }

                            Dus.Trace2("Password set.");
                        }
                        catch (Exception e)
                        {
                            //instead of breaking the callchain with Assert,
                            //do a fatal
                            Dus.Fatal("Exception: " + e, Dus.SDSCat.Supp_Ldap);
                        }
                    }
                }
            }
            // Set even when nothing was written, so later license reads do not repeat the registry
            // check.
            specialCheckDone = true;
        }

        /// <summary>
        /// Here the call-back routine that 
        /// gets called when the timer interval expires
        /// </summary>
        private void TimerFired(Object source, ElapsedEventArgs e)
        {
            Dus.Trace3("TimerFired");
            // Closing makes each timer fire only once; the refresh it queues arms a new timer, so
            // the interval counts from the end of the previous refresh.
            mTimer.Close();
            // The refresh runs on the active object, not on the timer thread.
            mActiveObject.Schedule(UpdateLicenseInformation);
        }
        /// <summary>
        /// stops the license monitor
        /// </summary>
        private void StopTimerImpl()
        {
            Dus.Trace3("StopTimerImpl");
            // Runs on the active object through Stop, so it follows any refresh already queued
            // there.
            mTimer.Stop();
            mTimerStopped = true;
        }
        private void RescheduleTimer()
        {
            Dus.Trace3("LicenseMonitor RescheduleTimer");
            // A stopped monitor is never re-armed, even when a refresh or event arrives.
            if (!mTimerStopped)
            {
                if (mTimer != null && mTimer.Enabled)
                    mTimer.Stop();

                // The interval is in seconds and Timer takes milliseconds, so 60 becomes 60000.
                mTimer = new Timer(mIntervalInSec * 1000);
                mTimer.Elapsed += TimerFired;
                mTimer.Start();
            }
        }

        /// <summary>
        /// Walks the entries until the back end reports one as valid, then stops. The result
        /// describes the first valid entry, or otherwise the last entry read. With an empty list it
        /// returns a default LicenseInfo whose Name is not set.
        /// </summary>
        private LicenseInfo GetLicenseInformation(Ixvera.IFace.Licenses.LicenseName licenseName, List<FeatureInfo> featureInfoList)
        {
            bool tempInvalid = false;
            LicenseInfo tempLicenseInfo = new LicenseInfo();

            foreach (var featureInfo in featureInfoList)
            {
                bool invalid = false;
                string serial = "";
                string notice = "";
                long daysLeft = 0;
                bool isCounter = false;
                int counterValue = 0;

                bool isExpirable;
                LicenseActivationState activationState;

                Dus.Trace3("Getting information for license: " + licenseName + ": " + featureInfo.FeatureName + " - " + featureInfo.ProductCode);

                if (!tempInvalid)
                {
                    // The return value records validity, while invalid flags a read error; both
                    // are read back below.
                    tempInvalid = mLMAbstraction.GetValidFeature(featureInfo, out invalid, out serial, out notice, out daysLeft, out isCounter,
                                                                    out isExpirable, out counterValue, out activationState);

                    if (invalid)
                    {
                        // A read error marks the license unlicensed with the Demonstration notice
                        // and the None activation state.
                        Dus.Trace3("An error was encountered, while reading license. License is disabled");

                        tempLicenseInfo.Name = licenseName;
                        tempLicenseInfo.IsLicensed = false;
                        tempLicenseInfo.Daysleft = 0;
                        tempLicenseInfo.Serial = "";
                        tempLicenseInfo.Notice = Ixvera.IFace.Systemconfig.LicenseNotice.Demonstration;
                        tempLicenseInfo.IsCounter = false;
                        tempLicenseInfo.IsExpirable = false;
                        tempLicenseInfo.ActivationState = IFace.Systemconfig.ActivationState.None;
                    }
                    else
                    {
                        tempLicenseInfo.Name = licenseName;
                        // IsLicensed takes the return value of GetValidFeature. A readable but
                        // invalid entry therefore keeps its details and is reported as not
                        // licensed.
                        tempLicenseInfo.IsLicensed = tempInvalid;
                        tempLicenseInfo.Daysleft = (int)daysLeft;
                        tempLicenseInfo.Serial = serial;
                        tempLicenseInfo.IsExpirable = isExpirable;
                        tempLicenseInfo.IsCounter = isCounter;
                        tempLicenseInfo.CounterValue = counterValue;
                        tempLicenseInfo.ActivationState = mLicenseMonitorToConfigiActivationState[activationState];

                        Dus.Assert(mLicenseNotice.ContainsKey(notice), "Internal error: unknown license notice name: " + notice);
                        tempLicenseInfo.Notice = mLicenseNotice[notice];

                        Dus.Trace2("Check special license action map entry for notice: " + notice);

                        Dus.Assert(mLicenseSpecialAction.ContainsKey(notice), "Internal error: unknown license notice name: " + notice);
                        // Triggers the one-time password and keyboard actions according to the
                        // notice of this license.
                        DoSpecialActions(mLicenseSpecialAction[notice]);
                    }
                }
                else
                {
                    break;
                }
            }
            return tempLicenseInfo;
        }

        //updates:
        //LICENSE STORE
        //
        private void UpdateLicenseInformation()
        {
            if (!mTimerStopped)
            {
                Dus.Trace2("Updating license status");

                bool licenseFileReplaced = false;
                // Reading and clearing the flag under one lock ensures a newly installed file is
                // handled by exactly one refresh.
                using (IActiveLock al = mActiveObject.Lock())
                {
                    licenseFileReplaced = mLicenseFileInstalled.Get(al);
                    mLicenseFileInstalled.Set(al, false);
                }
                if (licenseFileReplaced)
                {
                    Dus.Trace2("New license file installed");
                }

                bool hasHadBaseLicenseChanged = false;
                bool licenseMonitorRequiresRestart = false;
                bool speedLicenseChanged = false;

                List<LicenseInfo> updatedLicenses = new List<LicenseInfo>();

                // New overviews are built off the lock and swapped in later, so readers see either
                // the old set or the new set, never a mix.
                IDictionary<Ixvera.IFace.Licenses.LicenseName, LicenseInfo> tempFeatureOverview = 
                    new Dictionary<Ixvera.IFace.Licenses.LicenseName, LicenseInfo>();

                foreach (var licenseKeyValuePair in mFeatureLicenseNames)
                {
                    var licenseInfo = GetLicenseInformation(licenseKeyValuePair.Key, licenseKeyValuePair.Value.featureInfo);

                    // The first refresh inside Start has no previous cache, so comparison and
                    // notification start only once mStarted is set.
                    if (mStarted)
                    {
                        // Relies on every name having an entry from the previous refresh; the name
                        // tables do not change after Start.
                        if ((mFeatureLicenseOverview[licenseKeyValuePair.Key].IsLicensed != licenseInfo.IsLicensed))
                        {
                            Dus.Trace2("License " + licenseKeyValuePair.Key + " status changed");
                            updatedLicenses.Add(licenseInfo);

                            // Losing a license raises the change flag. Gaining one right after a
                            // file install sets all of its entries to Inactive in the back end.
                            if (!licenseInfo.IsLicensed)
                            {
                                hasHadBaseLicenseChanged = true;
                            }
                            else if (licenseFileReplaced)
                            {
                                SetLicenseActivationState(licenseKeyValuePair.Value.featureInfo, IFace.Systemconfig.ActivationState.Inactive);
                            }

                            //raise restart needed flag on change of "restart needed"
                            if (licenseKeyValuePair.Value.RequiresReboot)
                            {
                                Dus.Trace2(licenseKeyValuePair.Key + " has changed and needs to restart.");
                            }
                            // One reboot-requiring change is enough to make the whole refresh end
                            // in HandleLicenseExpired.
                            licenseMonitorRequiresRestart |= licenseKeyValuePair.Value.RequiresReboot;
                        }
                        else if (licenseInfo.IsCounter && mFeatureLicenseOverview[licenseKeyValuePair.Key].CounterValue != licenseInfo.CounterValue)
                        {
                            updatedLicenses.Add(licenseInfo);
                        }
                    }
                    tempFeatureOverview.Add(licenseKeyValuePair.Key, licenseInfo);
                }

                IDictionary<ConfigSpeedLicense, LicenseInfo> tempSpeedOverview = 
                    new Dictionary<ConfigSpeedLicense, LicenseInfo>();
                foreach (var licenseKeyValuePair in mSpeedLicenseNames)
                {
                    // Speed licenses only look at the first FeatureInfo entry, and their
                    // LicenseInfo is named BASE.
                    Dus.Trace2("Getting information for license: " + licenseKeyValuePair.Key + " featurename: " + licenseKeyValuePair.Value.featureInfo.First().FeatureName);

                    List<FeatureInfo> tempList = new List<FeatureInfo>();
                    tempList.Add(licenseKeyValuePair.Value.featureInfo.First());

                    var licenseInfo = GetLicenseInformation(Ixvera.IFace.Licenses.LicenseName.BASE, tempList);

                    if (mStarted)
                    {
                        if ((mSpeedLicenseOverview[licenseKeyValuePair.Key].IsLicensed != licenseInfo.IsLicensed))
                        {
                            Dus.Trace2("Speed license " + licenseKeyValuePair.Key + " status changed");
                            updatedLicenses.Add(licenseInfo);
                            // A speed change makes the refresh send new speeds to the speed
                            // observers later, under the lock.
                            speedLicenseChanged = true;
                        }
                    }

                    tempSpeedOverview[licenseKeyValuePair.Key] = licenseInfo;
                }

                IDictionary<ConfigPDLLicense, LicenseInfo> tempPDLOverview = new Dictionary<ConfigPDLLicense, LicenseInfo>();
                foreach (var licenseKeyValuePair in mPdlLicenseNames)
                {
                    Dus.Trace3("Getting information for license: " + licenseKeyValuePair.Key + " featurename: " + licenseKeyValuePair.Value.featureInfo.First().FeatureName);

                    // Every PDL key must have an interface name, or the indexer on the next lines
                    // fails.
                    Dus.Assert(mConfigPDLLicenseToLicenseName.ContainsKey(licenseKeyValuePair.Key), "");

                    List<FeatureInfo> tempList = new List<FeatureInfo>();
                    tempList.Add(licenseKeyValuePair.Value.featureInfo.First());

                    var licenseInfo = GetLicenseInformation(mConfigPDLLicenseToLicenseName[licenseKeyValuePair.Key], tempList);

                    if (mStarted)
                    {
                        if ((mPDLLicenseOverview[licenseKeyValuePair.Key].IsLicensed != licenseInfo.IsLicensed))
                        {
                            Dus.Trace2("PDL license " + licenseKeyValuePair.Key + " status changed");
                            updatedLicenses.Add(licenseInfo);

                            if (!licenseInfo.IsLicensed)
                            {
                                hasHadBaseLicenseChanged = true;
                            }
                            else if (licenseFileReplaced)
                            {
                                SetLicenseActivationState(licenseKeyValuePair.Value.featureInfo, IFace.Systemconfig.ActivationState.Inactive);
                            }

                            if (licenseKeyValuePair.Value.RequiresReboot)
                            {
                                Dus.Trace2(licenseKeyValuePair.Key + " has changed and needs to restart.");
                            }
                            licenseMonitorRequiresRestart |= licenseKeyValuePair.Value.RequiresReboot;
                        }
                    }

                    tempPDLOverview[licenseKeyValuePair.Key] = licenseInfo;
                }

                // Stays false when no reset-billing-counters name is configured, so the cached
                // flag becomes false as well.
                bool billingCounterLicenseStatus = false;
                if (mResetBillingCountersName != null)
                {
                    Dus.Trace3("Getting information for license: Reset Billing Counters, featurename: " + mResetBillingCountersName.featureInfo.First().FeatureName);

                    List<FeatureInfo> tempList = new List<FeatureInfo>();
                    tempList.Add(mResetBillingCountersName.featureInfo.First());

                    var licenseInfo = GetLicenseInformation(Ixvera.IFace.Licenses.LicenseName.RESET_BILLING_COUNTERS, tempList);

                    billingCounterLicenseStatus = licenseInfo.IsLicensed;
                    // A change in either direction counts as a change; no activation-state
                    // handling is done for this license.
                    if (mStarted && (billingCounterLicenseStatus != mIsResetBillingCountersLicensed))
                    {
                        Dus.Trace2("Reset Billing Counters license status changed");
                        updatedLicenses.Add(licenseInfo);
                        hasHadBaseLicenseChanged = true;

                        if (mResetBillingCountersName.RequiresReboot)
                        {
                            Dus.Trace2(mResetBillingCountersName.featureInfo.First().FeatureName + " has changed and needs to restart.");
                        }
                        licenseMonitorRequiresRestart |= mResetBillingCountersName.RequiresReboot;
                    }
                }
                else
                {
                    Dus.Trace2("No Reset Billing Counters license name found");
                }

                //clear it in memory
                mFeatureLicenseOverview.Clear();

                Dus.Trace3("UpdateLicenseInformation ");
                using (IActiveLock al = mActiveObject.Lock())
                {
                    // From here on, readers that take the lock see the new caches.
                    mFeatureLicenseOverview = tempFeatureOverview;

                    mSpeedLicenseOverview.Clear();
                    mSpeedLicenseOverview = tempSpeedOverview;

                    // The multiplier is recomputed from fresh back-end reads on every refresh, not
                    // from the cached overviews.
                    mTotalCounterMultiplier = DetermineTotalCounterMultiplierFromLicenses();
                    
                    mPDLLicenseOverview.Clear();
                    mPDLLicenseOverview = tempPDLOverview;

                    mIsResetBillingCountersLicensed = billingCounterLicenseStatus;

                    if (mFeatureLicenseOverview.ContainsKey(Ixvera.IFace.Licenses.LicenseName.BASE))
                    {
                        // Persists whether BASE is currently licensed, each time the cache holds a
                        // BASE entry.
                        mPersistClient.SetHasHadBaseLicense(mFeatureLicenseOverview[Ixvera.IFace.Licenses.LicenseName.BASE].IsLicensed);
                    }

                    if (speedLicenseChanged)
                    {
                        Dus.Trace2("Some speed licenses have changed");
                        // The NoLock variant is used because this lock is already held; the speeds
                        // come from the caches just swapped in.
                        int updatedSimplexSpeed = GetLicensedSpeedNoLock(false);
                        int updatedDuplexSpeed = GetLicensedSpeedNoLock(true);
                        mOuterSpeedObservers.Get(al).ForEach(o => o.SendUpdate(updatedSimplexSpeed, updatedDuplexSpeed));
                    }

                    if (hasHadBaseLicenseChanged || updatedLicenses.Count > 0)
                    {
                        // When a reboot is required, observers are not notified;
                        // HandleLicenseExpired is called instead.
                        if (licenseMonitorRequiresRestart)
                        {
                            Dus.Trace2("Rebooting.");
                            ConfigServer.Instance.HandleLicenseExpired();
                        }
                        else
                        {
                            Dus.Trace2("Some licenses have changed but no reboot needed.");

                            Dus.Trace2("Notifying observers");
                            mOuterObservers.Get(al).ForEach(o => o.SendUpdate(updatedLicenses));
                        }
                    }

                    // Every refresh that runs re-arms the timer, including event-driven ones, and
                    // any pending timer is replaced.
                    RescheduleTimer();
                }
            }
            else
            {
                Dus.Trace2("Timer already stopped");
            }

        }

        /// <summary>
        /// Takes the largest multiplier among valid licenses, checking only the first entry of
        /// each. If MULTI_1_2 and MULTI_1_5 are both valid, the result is 15; if none is valid, the
        /// result is 20.
        /// </summary>
        private int DetermineTotalCounterMultiplierFromLicenses()
        {
            int multiplierValue = 0;
            foreach (var licenseKeyValuePair in mTotalCounterLicenseNames)
            {
                FeatureInfo feature = licenseKeyValuePair.Value.featureInfo.First();

                bool invalid = true;
                string serial = "";
                string notice = "";
                long daysLeft = 0;
                int counterValue;
                bool isCounter, isExpirable;
                LicenseActivationState activationState;

                if (mLMAbstraction.GetValidFeature(feature, out invalid, out serial, out notice, out daysLeft, 
                                                    out isCounter, out isExpirable,out counterValue, out activationState))
                {
                    Dus.Assert(mTotalCounterLicenseToMultiplierInUnits.ContainsKey(licenseKeyValuePair.Key), "Internal error: unknown total counter multiplier license: " + licenseKeyValuePair.Key);
                    int tmp = mTotalCounterLicenseToMultiplierInUnits[licenseKeyValuePair.Key];

                    if (tmp > multiplierValue)
                    {
                        multiplierValue = tmp;
                    }
                }
            }

            if (multiplierValue == 0)
            {
                multiplierValue = 20;
            }

            return multiplierValue;
        }

        /// <summary>
        /// Start the LicenseMonitor thread which checks licenses at the time interval, as per printer family
        /// </summary>
        public void Start()
        {
            // Must run before any query that uses the name tables, since those stay null until the
            // calls below fill them.
            Dus.Trace2("");

            //set up the optionnames for later use
             mPersistClient.GetFeatureLicenseNames(out mFeatureLicenseNames);
             mPersistClient.GetSpeedLicenseNames(out mSpeedLicenseNames);
             mPersistClient.GetTotalCounterMultiplierLicenseNames(out mTotalCounterLicenseNames);
             mPersistClient.GetPDLLicenseNames(out mPdlLicenseNames);
             mPersistClient.GetResetBillingCountersName(out mResetBillingCountersName);
              
            // Each family entry pairs base speeds with an ordered list of upgrade licenses, which
            // GetLicensedSpeedNoLock walks in this order.
            List<UpgradeSetting> everestSpeed = new List<UpgradeSetting>()
            {
                new UpgradeSetting(ConfigSpeedLicense.perf2, 110, 100),
                new UpgradeSetting(ConfigSpeedLicense.perf3, 115, 115),
                new UpgradeSetting(ConfigSpeedLicense.perf4, 120, 110),
                new UpgradeSetting(ConfigSpeedLicense.perf5, 130, 130),
                new UpgradeSetting(ConfigSpeedLicense.perf6, 135, 120),
                new UpgradeSetting(ConfigSpeedLicense.perf7, 140, 140)
            };
            PrintSpeedSettings everestSettings = new PrintSpeedSettings(60, 60, everestSpeed, false);

            List<UpgradeSetting> idproSpeed = new List<UpgradeSetting>()
            {
                new UpgradeSetting(ConfigSpeedLicense.perf2, 182, 127),
                new UpgradeSetting(ConfigSpeedLicense.perf3, 203, 127),
                new UpgradeSetting(ConfigSpeedLicense.perf4, 221, 127),
                new UpgradeSetting(ConfigSpeedLicense.perf5, 254, 127),
                new UpgradeSetting(ConfigSpeedLicense.perf6, 272, 164),
                new UpgradeSetting(ConfigSpeedLicense.perf7, 313, 157),
                new UpgradeSetting(ConfigSpeedLicense.perf8, 328, 164)
            };
            PrintSpeedSettings idproSettings = new PrintSpeedSettings(171, 127, idproSpeed, true);

            List<UpgradeSetting> nasaSpeed = new List<UpgradeSetting>()
            {
                new UpgradeSetting(ConfigSpeedLicense.perf1, 200, 200),
                new UpgradeSetting(ConfigSpeedLicense.perf2, 300, 300)
            };
            PrintSpeedSettings nasaSettings = new PrintSpeedSettings(200, 200, nasaSpeed, false);

            // Clearing first lets Start run again without Dictionary.Add throwing on duplicate
            // keys.
            mFamilySettings.Clear();
            mFamilySettings.Add(FamilyType.Everest, everestSettings);
            mFamilySettings.Add(FamilyType.IDPro, idproSettings);
            mFamilySettings.Add(FamilyType.NASA, nasaSettings);

            // This list is empty, so products that use it always run at their base speed, whatever
            // speed licenses they hold.
            List<UpgradeSetting> ledaSpeed = new List<UpgradeSetting>();

            PrintSpeedSettings ledaSimSettings = new PrintSpeedSettings(60, 60, ledaSpeed, false);
            PrintSpeedSettings ledaSimColSettings = new PrintSpeedSettings(65, 65, ledaSpeed, false);
            PrintSpeedSettings ledaSimMagSettings = new PrintSpeedSettings(70, 70, ledaSpeed, false);
            PrintSpeedSettings ledaSimYelSettings = new PrintSpeedSettings(75, 75, ledaSpeed, false);

            mProductNameSettings.Clear();
            mProductNameSettings.Add(ProductName.CPWG1K, ledaSimSettings);
            mProductNameSettings.Add(ProductName.CPWG1KC, ledaSimColSettings);
            mProductNameSettings.Add(ProductName.CPWG1KM, ledaSimMagSettings);
            mProductNameSettings.Add(ProductName.CPWG1KY, ledaSimYelSettings);
            mProductNameSettings.Add(ProductName.CPWG2K, ledaSimSettings);
            mProductNameSettings.Add(ProductName.CPWG2K_PLUS, ledaSimSettings);
            mProductNameSettings.Add(ProductName.CPWG2KC, ledaSimMagSettings);


            PrintSpeedSettings gemini2141Settings = new PrintSpeedSettings(300, 300, ledaSpeed, false);
            mProductNameSettings.Add(ProductName.GEMINI2141, gemini2141Settings);
            PrintSpeedSettings gemini2151Settings = new PrintSpeedSettings(300, 300, ledaSpeed, false);
            mProductNameSettings.Add(ProductName.GEMINI2151, gemini2151Settings);


            PrintSpeedSettings sw1fSettings = new PrintSpeedSettings(60, 60, ledaSpeed, false);
            PrintSpeedSettings sw1fColSettings = new PrintSpeedSettings(70, 70, ledaSpeed, false);
            PrintSpeedSettings sw1fMagSettings = new PrintSpeedSettings(80, 80, ledaSpeed, false);
            mProductNameSettings.Add(ProductName.SW1F, sw1fSettings);
            mProductNameSettings.Add(ProductName.SW1FC, sw1fColSettings);
            mProductNameSettings.Add(ProductName.SW1FM, sw1fMagSettings);

            PrintSpeedSettings sw2fSettings = new PrintSpeedSettings(65, 65, ledaSpeed, false);
            PrintSpeedSettings sw2fColSettings = new PrintSpeedSettings(75, 75, ledaSpeed, false);
            PrintSpeedSettings sw2fMagSettings = new PrintSpeedSettings(85, 85, ledaSpeed, false);
            mProductNameSettings.Add(ProductName.SW2F, sw2fSettings);
            mProductNameSettings.Add(ProductName.SW2FC, sw2fColSettings);
            mProductNameSettings.Add(ProductName.SW2FM, sw2fMagSettings);


            PrintSpeedSettings sw3fSettings = new PrintSpeedSettings(70, 70, ledaSpeed, false);
            PrintSpeedSettings sw3fColSettings = new PrintSpeedSettings(80, 80, ledaSpeed, false);
            PrintSpeedSettings sw3fMagSettings = new PrintSpeedSettings(90, 90, ledaSpeed, false);
            mProductNameSettings.Add(ProductName.SW3F, sw3fSettings);
            mProductNameSettings.Add(ProductName.SW3FC, sw3fColSettings);
            mProductNameSettings.Add(ProductName.SW3FM, sw3fMagSettings);


            PrintSpeedSettings sw6fSettings = new PrintSpeedSettings(100, 100, ledaSpeed, false);
            PrintSpeedSettings sw6fColSettings = new PrintSpeedSettings(80, 80, ledaSpeed, false);
            mProductNameSettings.Add(ProductName.SW6F, sw6fSettings);
            mProductNameSettings.Add(ProductName.SW6FC, sw6fColSettings);
            // These two products reuse the settings objects of the entries just above.
            mProductNameSettings.Add(ProductName.SW9KF, sw6fSettings);
            mProductNameSettings.Add(ProductName.SW9KFC, sw6fColSettings);

            // Cleared before the first refresh, because UpdateLicenseInformation skips its work
            // while the flag is set.
            mTimerStopped = false;

            //The first time we need to update because it doesn't happen automatically on the timer
            UpdateLicenseInformation();
            // after update of the license information, license number should also be refreshed in the persist database
            UpdateLicenseNumberInPersist();

            // Subscribing after the first fill means event-driven refreshes always have a previous
            // cache to compare against.
            mLMAbstraction.OnLicenseEvent += LicenseEventHandler;

            // The blocking event wait runs on its own active object so it cannot hold up scheduled
            // refreshes.
            mActiveObjectForEvents.Schedule(() =>
            {
                mLMAbstraction.WaitForLicenseEvents();
            });

            // Set last, so observers registered from now on get an immediate push and later
            // refreshes report changes.
            mStarted = true;
        }

        public void Stop()
        {
            Dus.Trace3("Stop()");
            // Scheduling puts the stop after any refresh already queued; refreshes that run after
            // it do nothing.
            mActiveObject.Schedule(StopTimerImpl);
        }

        public void LicenseEventHandler(object sender, EventArgs e)
        {
            // Runs the refresh directly on the thread that raised the event, not through the
            // active object.
            UpdateLicenseInformation();
        }

        /// <summary>
        /// returns the current license overview
        /// </summary>
        /// <returns></returns>
        public List<LicenseInfo> GetLicenseOverview()
        {
            Dus.Trace3("GetLicenseOverview ");

            using (mActiveObject.Lock())
            {
                List<LicenseInfo> licenseOverview = new List<LicenseInfo>();

                // The base state is read once and ANDed into each entry, so without BASE every
                // license is reported as not licensed.
                bool baseLicensed = IsBaseLicensed();

                foreach (KeyValuePair<Ixvera.IFace.Licenses.LicenseName, LicenseInfo> keyValuePair in mFeatureLicenseOverview)
                {
                    LicenseInfo licenseInfo = keyValuePair.Value;

                    //when base license is not present then set all other licenses to "not licensed" 
                    //to avoid they cannot be used in the UI.
                    licenseInfo.IsLicensed &= baseLicensed;

                    Dus.Trace2("Adding license: " + licenseInfo.Name);
                    licenseOverview.Add(licenseInfo);
                }

                // With any of perf4 to perf7 licensed, the high-speed tiers are returned;
                // otherwise the low-speed tiers. All-speed, PDF and PPML entries are returned in
                // both cases.
                bool isHighSpeedPDLLicense = IsHighSpeedPDLLicenseRequired();
                foreach (KeyValuePair<ConfigPDLLicense, LicenseInfo> keyValuePair in mPDLLicenseOverview)
                {
                    //don't return high speed licenses when high speed is not needed.
                    //this is for checkgood licensing
                    if (isHighSpeedPDLLicense)
                    {
                        switch (keyValuePair.Key)
                        {
                            case ConfigPDLLicense.DP_PS_HIGH_SPEED:
                            case ConfigPDLLicense.DP_PCL_HIGH_SPEED:
                            case ConfigPDLLicense.DP_XPS_HIGH_SPEED:
                            case ConfigPDLLicense.TP_PCL_ALL_SPEED:
                            case ConfigPDLLicense.TP_IPDS_ALL_SPEED:
                            case ConfigPDLLicense.DP_APPE_PDF:
                            case ConfigPDLLicense.DP_PPML:
                                LicenseInfo licenseInfo = keyValuePair.Value;

                                //when base license is not present then set all other licenses to "not licensed" 
                                //to avoid they cannot be used in the UI.
                                licenseInfo.IsLicensed &= baseLicensed;

                                licenseOverview.Add(licenseInfo);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (keyValuePair.Key)
                        {
                            case ConfigPDLLicense.DP_PS_LOW_SPEED:
                            case ConfigPDLLicense.DP_PCL_LOW_SPEED:
                            case ConfigPDLLicense.DP_XPS_LOW_SPEED:
                            case ConfigPDLLicense.TP_PCL_ALL_SPEED:
                            case ConfigPDLLicense.TP_IPDS_ALL_SPEED:
                            case ConfigPDLLicense.DP_APPE_PDF:
                            case ConfigPDLLicense.DP_PPML:
                                LicenseInfo licenseInfo = keyValuePair.Value;
                                licenseInfo.IsLicensed &= baseLicensed;
                                licenseOverview.Add(licenseInfo);
                                break;
                        }
                    }
                }
                return licenseOverview;
            }
        }

        /// <summary>
        /// Get the licensed speed 
        /// </summary>
        /// <param name="duplex"></param>
        /// <returns>speed</returns>
        public int GetLicensedSpeed(bool duplex)
        {
            // The lock keeps the family lookup and the cache reads consistent with any concurrent
            // refresh.
            int retVal = 0;

            using (mActiveObject.Lock())
            {
                Dus.Trace2("Got the lock!");
                retVal = GetLicensedSpeedNoLock(duplex);
            }
            return retVal;
        }
        public int GetLicensedSpeedNoLock(bool duplex)
        {
            FamilyType familyType = mPersistClient.GetFamilyType();
            ProductName productName =mPersistClient.GetProductName();

            int retVal = 0;

            Dus.Trace2("");

            PrintSpeedSettings speedSettings;
            // Family settings win; only when the family has no entry must the product name be
            // known, as the assert expects.
            if (!mFamilySettings.ContainsKey(familyType))
            {
                Dus.Assert(mProductNameSettings.ContainsKey(productName), "Internal error: family " + familyType + " or product " + productName + " not supported");

                speedSettings = mProductNameSettings[productName];
            }
            else
            {
                speedSettings = mFamilySettings[familyType];
            }

            if (duplex)
            {
                retVal = speedSettings.mBaseSpeedDuplex;
            }
            else
            {
                retVal = speedSettings.mBaseSpeedSimplex;
            }

            Dus.Trace3("Base speed for this family is " + retVal);

            // Without BASE, upgrades are ignored; the base speed is returned, or the persisted M
            // and L speed when that mode is active.
            if (!IsBaseLicensed())
            {
                if (ConfigServer.Instance.DetermineIfInMAndLMode())
                {
                    retVal = mPersistClient.GetMandLSpeed();
                }
            }
            else
            {
                // Each held upgrade overwrites the result, so the last held one in list order
                // wins. With perf2, perf3 and perf5 held, the result is the perf5 speed, or the
                // perf3 speed when all previous upgrades are required, since the walk then stops
                // at perf4.
                foreach (UpgradeSetting upgrade in speedSettings.mUpgrades)
                {
                    bool foundAndLicensed = false;

                    if (!mSpeedLicenseOverview.ContainsKey(upgrade.mLicense))
                    {
                        Dus.Trace2("Upgrade license " + upgrade.mLicense + " not found");
                        foundAndLicensed = false;
                    }
                    else
                    {                        
                        foundAndLicensed = mSpeedLicenseOverview[upgrade.mLicense].IsLicensed;
                    }

                    if (foundAndLicensed)
                    {
                        if (duplex)
                        {
                            retVal = upgrade.mUpgradeSpeedDuplex;
                        }
                        else
                        {
                            retVal = upgrade.mUpgradeSpeedSimplex;
                        }
                    }
                    else if (speedSettings.mAllPreviousUpgradesRequired)
                    {
                        break;
                    }
                }
            }
            return retVal;
        }

        private int GetTotalCounterMultiplier()
        {
            Dus.Trace3("GetTotalCounterMultiplier ");
            using (mActiveObject.Lock())
            {
                return mTotalCounterMultiplier;
            }
        }

        /// <summary>
        /// Feature License
        /// </summary>
        /// <param name="licenseName"></param>
        /// <returns></returns>
        public bool IsFeatureLicensed(Ixvera.IFace.Licenses.LicenseName licenseName)
        {
            Dus.Trace3("IsFeatureLicensed ");

            using (mActiveObject.Lock())
            {
                // Starts from the base state and ANDs it with the entry. A missing entry gives
                // false, even when BASE is held.
                bool retVal = IsBaseLicensed();

                if (!mFeatureLicenseOverview.ContainsKey(licenseName))
                {
                    Dus.Trace2("License " + licenseName + " not found");
                    retVal = false;
                }
                else
                {
                    retVal &= mFeatureLicenseOverview[licenseName].IsLicensed;
                }

                //temp debug logging
                Dus.Trace2("License " + licenseName + (retVal ? " licensed" : " not licensed"));

                return retVal;
            }
        }

        /// <summary>
        /// PDL Licenses
        /// </summary>
        /// <param name="license"></param>
        /// <returns></returns>
        public bool IsPDLLicensed(Ixvera.IFace.Licenses.LicenseName license)
        {
            // Takes no lock and resolves the interface name to the speed tier that fits the
            // current speed licenses. For INLINE_PS with perf5 licensed, DP_PS_HIGH_SPEED is
            // checked.
            bool retVal = false;
            switch (license)
            {
                case Ixvera.IFace.Licenses.LicenseName.INLINE_PS:
                    retVal = (IsHighSpeedPDLLicenseRequired() ? IsPDLLicensed(ConfigPDLLicense.DP_PS_HIGH_SPEED) : IsPDLLicensed(ConfigPDLLicense.DP_PS_LOW_SPEED));
                    break;
                case Ixvera.IFace.Licenses.LicenseName.INLINE_NATIVE_PDF:
                    retVal = IsPDLLicensed(ConfigPDLLicense.DP_APPE_PDF);
                    break;
                case Ixvera.IFace.Licenses.LicenseName.INLINE_PPML:
                    retVal = IsPDLLicensed(ConfigPDLLicense.DP_PPML);
                    break;
                case Ixvera.IFace.Licenses.LicenseName.INLINE_PCL:
                    retVal = (IsHighSpeedPDLLicenseRequired() ? IsPDLLicensed(ConfigPDLLicense.DP_PCL_HIGH_SPEED) : IsPDLLicensed(ConfigPDLLicense.DP_PCL_LOW_SPEED));
                    break;
                case Ixvera.IFace.Licenses.LicenseName.INLINE_XPS:
                    retVal = (IsHighSpeedPDLLicenseRequired() ? IsPDLLicensed(ConfigPDLLicense.DP_XPS_HIGH_SPEED) : IsPDLLicensed(ConfigPDLLicense.DP_XPS_LOW_SPEED));
                    break;
                case Ixvera.IFace.Licenses.LicenseName.TP_JETS:
                    retVal = IsPDLLicensed(ConfigPDLLicense.TP_IPDS_ALL_SPEED);
                    break;
                case Ixvera.IFace.Licenses.LicenseName.TP_PCL:
                    retVal = IsPDLLicensed(ConfigPDLLicense.TP_PCL_ALL_SPEED);
                    break;
                default:
                    // An unlisted name is reported as fatal; if execution continues, the result
                    // stays false.
                    Dus.Fatal("Internal error: unknown license name " + license);
                    break;
            }
            return (IsBaseLicensed() & retVal);
        }

        /// <summary>
        /// Only perf4 to perf7 are checked; a level missing from the speed overview counts as not
        /// licensed, and perf2, perf3 and perf8 never make this true.
        /// </summary>
        public bool IsHighSpeedPDLLicenseRequired()
        {
            bool retVal4 = false;
            bool retVal5 = false;
            bool retVal6 = false;
            bool retVal7 = false;

            //many speED levels, the highest speed is defined by the baseprinter family.
            if (!mSpeedLicenseOverview.ContainsKey(ConfigSpeedLicense.perf4))
            {
                Dus.Trace2("High speed license 4 not found");
                retVal4 = false;
            }
            else
            {
                retVal4 = mSpeedLicenseOverview[ConfigSpeedLicense.perf4].IsLicensed;
            }

            if (!mSpeedLicenseOverview.ContainsKey(ConfigSpeedLicense.perf5))
            {
                Dus.Trace2("High speed license 5 not found");
                retVal5 = false;
            }
            else
            {
                retVal5 = mSpeedLicenseOverview[ConfigSpeedLicense.perf5].IsLicensed;
            }

            if (!mSpeedLicenseOverview.ContainsKey(ConfigSpeedLicense.perf6))
            {
                Dus.Trace2("High speed license 6 not found");
                retVal6 = false;
            }
            else
            {
                retVal6 = mSpeedLicenseOverview[ConfigSpeedLicense.perf6].IsLicensed;
            }

            if (!mSpeedLicenseOverview.ContainsKey(ConfigSpeedLicense.perf7))
            {
                Dus.Trace2("High speed license 7 not found");
                retVal7 = false;
            }
            else
            {
                retVal7 = mSpeedLicenseOverview[ConfigSpeedLicense.perf7].IsLicensed;
            }

            if (retVal4 || retVal5 || retVal6 || retVal7)
            {
                Dus.Trace2("High speed PDL license is required");
            }

            return (retVal4 || retVal5 || retVal6 || retVal7);
        }

        /// <summary>
        /// Public entry to the base check that takes no lock; the cache may be swapped by a refresh
        /// during the read.
        /// </summary>
        public bool IsBaseLicensedNoLock()
        {
            //no lock !
            return IsBaseLicensed();
        }
        /// <summary>
        /// Reads the cache directly; callers that need a consistent view hold the active object's
        /// lock.
        /// </summary>
        private bool IsBaseLicensed()
        {
            bool retVal = false;

            if (!mFeatureLicenseOverview.ContainsKey(Ixvera.IFace.Licenses.LicenseName.BASE))
            {
                Dus.Trace2("Base license not found");
                retVal = false;
            }
            else
            {
                retVal = mFeatureLicenseOverview[Ixvera.IFace.Licenses.LicenseName.BASE].IsLicensed;
            }

            return retVal;
        }

        private bool IsPDLLicensed(ConfigPDLLicense license)
        {
            bool retVal = IsBaseLicensed();

            if (!mPDLLicenseOverview.ContainsKey(license))
            {
                Dus.Trace2("PDL license  not found");
                retVal = false;
            }
            else
            {
                // The base value assigned above is replaced here; the public IsPDLLicensed
                // overload applies the base check.
                retVal = mPDLLicenseOverview[license].IsLicensed;
            }

            return retVal;
        }

        /// <summary>
        /// Reset Billing Counters Licenses
        /// </summary>
        /// <returns></returns>
        public bool IsResetBillingCountersLicensed()
        {
            Dus.Trace3("IsResetBillingCountersLicensed ");
            using (mActiveObject.Lock())
            {
                return (IsBaseLicensed() && mIsResetBillingCountersLicensed);
            }
        }

        public LicenseInstallResult SetLicenseFile(string licenseFile)
        {
            // Unsubscribing for the duration of the install keeps the back end's own install event
            // from starting a refresh midway.
            mLMAbstraction.OnLicenseEvent -= LicenseEventHandler;
            LicenseInstallResult result = mLMAbstraction.SetLicenseFile(licenseFile);
            mLMAbstraction.OnLicenseEvent += LicenseEventHandler;

            if (result == LicenseInstallResult.LicenseInstallResult_SUCCESS)
            {
                using (IActiveLock al = mActiveObject.Lock())
                {
                    // Tells the next refresh that newly licensed features come from a new file and
                    // must be set Inactive.
                    mLicenseFileInstalled.Set(al, true);
                }

                if (mProductLicenseType != ConfigLicenseType.WIBU)
                {
                    //for codemeter the update must be done here as the event is not fired....
                    mActiveObject.Schedule(UpdateLicenseInformation);
                }
            }
            return result;
        }

        public void OnConnect()
        {
            Dus.Trace2("");

            // A new refresh is queued only when the binding-string update reports true.
            if (mLMAbstraction.UpdateBindingString())
            {
                mActiveObject.Schedule(UpdateLicenseInformation);
            }
        }

        private void ChangekeyboardFilter()
        {
            Dus.Trace2("Performing ChangekeyboardFilter change for user oceadmin");

            // Opens the machine-wide keyboard layout key for writing; Windows reads the Scancode
            // Map value from it at startup.
            Microsoft.Win32.RegistryKey regScancodeMap =
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Keyboard Layout", true);

            if (regScancodeMap == null)
            {
                Dus.Trace2("Reg key open failed");
            }
            else
            {
                try
                {
                    // scancode map: version, flags, entry count (including terminator),
                    // then one entry per key mapping it to 00 00 (disabled)
                    byte[] regVals =
                        {
                            0x00, 0x00, 0x00, 0x00,     //version
                            0x00, 0x00, 0x00, 0x00,     //flags
                            0x07, 0x00, 0x00, 0x00,     //count
                            0x00, 0x00, 0x5D, 0xE0,     //Apps
                            0x00, 0x00, 0x38, 0x00,     //Alt
                            0x00, 0x00, 0x5B, 0xE0,     //LWIN
                            0x00, 0x00, 0x38, 0xE0,     //AltGr
                            0x00, 0x00, 0x5C, 0xE0,     //RWIN
                            0x00, 0x00, 0x0F, 0x00,     //Tab
                            0x00, 0x00, 0x00, 0x00      //null terminator
                        };

                    // Failures while writing are reported through Dus.Fatal instead of being
                    // thrown to the caller.
                    regScancodeMap.SetValue("Scancode Map", regVals, RegistryValueKind.Binary);
                }

                catch (Exception e)
                {
                    //instead of breaking the callchain with Assert,
                    //do a fatal
                    Dus.Fatal("Exception: " + e, Dus.SDSCat.Supp_Ldap);

                }
            }
            Dus.Trace2("Set reg scancode map succeeded");
        }

        public int GetCounterValue(Ixvera.IFace.Licenses.LicenseName counterLicense)
        {
            int counterValue = 0;

            // Unknown names give 0. With several entries, only the first one's counter is read,
            // and the extra ones are logged.
            if (mFeatureLicenseNames.Keys.Contains(counterLicense))
            {
                if (mFeatureLicenseNames[counterLicense].featureInfo.Count != 1)
                {
                    Dus.Trace2("More than one license for " + counterLicense.ToString());
                }

                counterValue = mLMAbstraction.GetCounterValue(mFeatureLicenseNames[counterLicense].featureInfo.First());
            }
            else
            {
                Dus.Trace2("Unknown feature " + counterLicense.ToString());
            }

            return counterValue;
        }
        
        public string GetProductCode(Ixvera.IFace.Licenses.LicenseName licenseName)
        {
            string productCode = String.Empty;

            // Unknown names give String.Empty, not null; with several entries, the first entry's
            // product code is used.
            if (mFeatureLicenseNames.Keys.Contains(licenseName))
            {
                if (mFeatureLicenseNames[licenseName].featureInfo.Count != 1)
                {
                    Dus.Trace2("More than one license for " + licenseName.ToString());
                }

                productCode = mFeatureLicenseNames[licenseName].featureInfo.First().ProductCode;
            }
            else
            {
                Dus.Trace2("Unknown feature " + licenseName.ToString());
                productCode = String.Empty;
            }
            return productCode;
        }

        public Ixvera.IFace.Systemconfig.LicenseType GetLicenseType()
        {
            switch (mProductLicenseType)
            {
                case ConfigLicenseType.WIBU:
                    return Ixvera.IFace.Systemconfig.LicenseType.WIBU;
                case ConfigLicenseType.Codemeter:
                    return Ixvera.IFace.Systemconfig.LicenseType.CODEMETER;
                default:
                    // Any other license type is reported as fatal and then an exception is thrown,
                    // so no value is returned.
                    Dus.Fatal("Invalid product license type: " + (int)mProductLicenseType);
                    throw new Exception();
            }
        }

        public string GetContainerId(Ixvera.IFace.Licenses.LicenseName ln)
        {
            Dus.Trace3("GetContainerId ");
            string containerId = string.Empty;

            using (mActiveObject.Lock())
            {
                // Returns the first non-empty container id among the entries of the name, or an
                // empty string.
                if (mFeatureLicenseNames.ContainsKey(ln))
                {
                    foreach (FeatureInfo featureInfo in mFeatureLicenseNames[ln].featureInfo)
                    {
                        containerId = mLMAbstraction.GetContainerId(featureInfo);

                        if (!String.IsNullOrEmpty(containerId))
                        {
                            Dus.Trace2("Found container ID: " + containerId);
                            break;
                        }
                    }
                }
                else
                {
                    Dus.Trace3("No base license found");
                }
            }
            return containerId;
        }

        public bool GetContainerContextFiles(string folder, out List<string> fileList)
        {
            Dus.Trace3("GetContainerContextFiles ");
            return mLMAbstraction.GetContextFiles(folder, out fileList);
        }

        public string GetBindingString()
        {
            Dus.Trace2("");
            return mLMAbstraction.GetBindingString();
        }

        public void RegisterLicenseObserver(ILicenseObserver observer)
        {
            Dus.Trace2("");

            // The observer is added under the lock, but the initial overview is fetched
            // afterwards, because GetLicenseOverview takes the lock itself.
            using (IActiveLock l = mActiveObject.Lock())
            {
                mOuterObservers.Get(l).Add(observer);
            }

            if (mStarted)
            {
                observer.SendUpdate(GetLicenseOverview());
            }
        }

        public void ClearLicenseObservers()
        {
            Dus.Trace2("");

            using (IActiveLock l = mActiveObject.Lock())
            {
                mOuterObservers.Get(l).Clear();
            }
        }

        public void RegisterSpeedObserver(SpeedObserver observer)
        {
            Dus.Trace2("");

            using (IActiveLock l = mActiveObject.Lock())
            {
                mOuterSpeedObservers.Get(l).Add(observer);
            }

            if (mStarted)
            {
                // The simplex speed is sent first, then duplex; each call takes the lock
                // separately.
                observer.SendUpdate(GetLicensedSpeed(false), GetLicensedSpeed(true));
            }
        }

        public void ClearSpeedObservers()
        {
            Dus.Trace2("");

            using (IActiveLock l = mActiveObject.Lock())
            {
                mOuterSpeedObservers.Get(l).Clear();
            }
        }

        private bool SetLicenseActivationState(List<FeatureInfo> optionInfo, IFace.Systemconfig.ActivationState activationState)
        {
            // Compound assignment still calls the back end for every entry after a failure. An
            // empty list returns true.
            bool success = true;
            foreach (FeatureInfo fi in optionInfo)
            {
                success &= mLMAbstraction.SetLicenseActivationState(fi, mConfigiToLicenseMonitorActivationState[activationState]);
            }
            return success;
        }

        public bool SetLicenseActivationState(Ixvera.IFace.Licenses.LicenseName licenseName, IFace.Systemconfig.ActivationState activationState)
        {
            bool result = false;
            // Before Start the name table is null, so the call returns false without touching the
            // back end.
            if (mFeatureLicenseNames != null && mFeatureLicenseNames.Keys.Contains(licenseName))
            {
                result = SetLicenseActivationState(mFeatureLicenseNames[licenseName].featureInfo, activationState);
                // Re-reads only this license so that observers hear about the new activation state
                // without a full refresh.
                UpdateLicenseInCache(licenseName);
            }
            return result;
        }

        public IFace.Systemconfig.ActivationState GetLicenseActivationState(Ixvera.IFace.Licenses.LicenseName licenseName)
        {
            if (mFeatureLicenseNames != null && mFeatureLicenseNames.Keys.Contains(licenseName))
            {
                // Returns the state cached by the last refresh, read without the lock.
                return mFeatureLicenseOverview[licenseName].ActivationState;
            }
            else
            {
                return IFace.Systemconfig.ActivationState.None;
            }
        }

        public bool IsLicenseDonglePresent()
        {
            OptionInfo baseLicenseOption;
            if (!mFeatureLicenseNames.TryGetValue(Ixvera.IFace.Licenses.LicenseName.BASE, out baseLicenseOption))
            {
                Dus.Trace2("No base license found");
                return false;
            }

            // Only a single BASE entry is checked; zero or several entries give false.
            if (baseLicenseOption.featureInfo.Count == 1)
            {
                return mLMAbstraction.IsLicenseDonglePresent(baseLicenseOption.featureInfo.First());
            }
            else
            {
                Dus.Trace2(string.Format("Found {0} entries for base license", baseLicenseOption.featureInfo.Count));
                return false;
            }
        }

        private void UpdateLicenseInCache(Ixvera.IFace.Licenses.LicenseName licenseName)
        {
            List<LicenseInfo> updatedLicenses = new List<LicenseInfo>();
            Dus.Assert(mFeatureLicenseNames.Keys.Contains(licenseName), "License doesn't exist");
            Dus.Assert(mFeatureLicenseOverview.Keys.Contains(licenseName), "License not present in cache");

            // The back end is read off the lock; only the compare, the notification and the store
            // happen under it.
            var licenseInfo = GetLicenseInformation(licenseName, mFeatureLicenseNames[licenseName].featureInfo);
            using (IActiveLock al = mActiveObject.Lock())
            {
                // Observers are told when either the licensed flag or the activation state differs
                // from the cache; the new value is stored in both cases.
                if ((mFeatureLicenseOverview[licenseName].IsLicensed != licenseInfo.IsLicensed) ||
                    (mFeatureLicenseOverview[licenseName].ActivationState != licenseInfo.ActivationState))
                {
                    updatedLicenses.Add(licenseInfo);
                    mOuterObservers.Get(al).ForEach(o => o.SendUpdate(updatedLicenses));
                }
                mFeatureLicenseOverview[licenseName] = licenseInfo;
            }
        }

        public LicenseSummaryFileCreationResult GetContainerSummaryFile(string folder, out List<string> fileList, SummaryFileType type, OptionalString productCode, bool enforceUserInformationPresence)
        {
            Dus.Trace2("");
            // Old zip files in the target folder are deleted before the new one is written.
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(folder, "*.zip"))
            {
                File.Delete(file);
            }

            fileList = new List<string>();
            bool generated = false;

            string containerId = string.Empty;
            switch (type)
            {
                case SummaryFileType.WIBU:
                    containerId = GetContainerId(type);
                    break;
                case SummaryFileType.EKOM:
                    // eKOM needs a product code and a held base license to find its dongle;
                    // without base, BaseLicenseRequired is returned before any files are touched.
                    Dus.Assert(!string.IsNullOrEmpty(productCode.Value), "eKOM product code can't be empty");
                    if (!IsBaseLicensed())
                    {
                        Dus.Trace2("System not base licensed, can't figure out the eKOM dongle id.");
                        return LicenseSummaryFileCreationResult.BaseLicenseRequired;
                    }
                    containerId = GetContainerIdFromProductCode(productCode.Value);
                    break;
                default:
                    throw new System.NotSupportedException();
            }

            if (String.IsNullOrEmpty(containerId))
            {
                Dus.Trace2("Could not find a dongle of type " + type);
                return LicenseSummaryFileCreationResult.DongleNotFound;
            }

            Dus.Trace2(string.Format("{0} container is {1}", type, containerId));

            // The fixed temp root and its per-container subfolder are emptied of files first, so
            // leftovers from earlier runs are not zipped.
            string WibuSummaryFilesTempPath = @"c:\temp\SummaryFile";
            string zipPrefix = "WibuTemp-";
            string tempSummaryFilesPath = string.Format("{0}\\{1}", WibuSummaryFilesTempPath, containerId);

            Directory.CreateDirectory(WibuSummaryFilesTempPath);
            Directory.CreateDirectory(tempSummaryFilesPath);
            foreach (string file in Directory.GetFiles(WibuSummaryFilesTempPath, "*.*"))
            {
                File.Delete(file);
            }
            foreach (string file in Directory.GetFiles(tempSummaryFilesPath, "*.*"))
            {
                File.Delete(file);
            }

            // For container id 1-23 the XML goes to c:\temp\SummaryFile\1-23\1-23.xml and the zip
            // is written as WibuTemp-1-23-SummaryFile.zip, later renamed to 1-23-SummaryFile.zip.
            string xmlFilePath = string.Format("{0}\\{1}\\{2}.xml", WibuSummaryFilesTempPath, containerId, containerId);
            string tempZipFileName = string.Format("{0}{1}-SummaryFile.zip", zipPrefix, containerId);
            string zipFilePath = string.Format("{0}\\{1}", folder, tempZipFileName);

            List<string> createdFiles;
            if (mLMAbstraction.GetContextFiles(WibuSummaryFilesTempPath, out createdFiles))
            {
                foreach (string createdFile in createdFiles)
                {
                    Dus.Trace2(string.Format("Context file: {0}", createdFile));
                    // Context files whose names start with the container id are moved into the
                    // container folder; all others are deleted. Without at least one match the
                    // result is GenerationFailure.
                    if (createdFile.StartsWith(containerId))
                    {
                        Dus.Trace2(string.Format("Context file has been created: {0}", createdFile));
                        string path = string.Format("{0}\\{1}", tempSummaryFilesPath, createdFile);
                        generated = true;
                        Dus.Trace2(string.Format("Moving {0} to {1}", createdFile, path));
                        File.Move(string.Format("{0}\\{1}", WibuSummaryFilesTempPath, createdFile), path);
                    }
                    else
                    {
                        Dus.Trace2(string.Format("Context file not relevant. Deleting {0}", createdFile));
                        File.Delete(string.Format("{0}\\{1}", WibuSummaryFilesTempPath, createdFile));
                    } 
                }
            }
            else
            {
                Dus.Trace2("Could not generate context files");
            }

            if (!generated)
            {
                return LicenseSummaryFileCreationResult.GenerationFailure;
            }

            SummaryFile summaryFile = new SummaryFile
            {
                ContainerType = SummaryFileContainerType.CmDongle,
                FormatVersion = "1.0",
                MachineSN = mPersistClient.GetSerialNumber()
            };

            switch (type)
            {
                case SummaryFileType.WIBU:
                    summaryFile.LicenseNumber = mPersistClient.GetLicenseNumber();
                    summaryFile.Fingerprint = mPersistClient.GetControllerHardwareHash();
                    break;
                case SummaryFileType.EKOM:
                    summaryFile.LicenseNumber = mPersistClient.GetEKomLicenseNumber();
                    summaryFile.Owner = new SummaryFileOwner
                    {
                        EmailAddress = mPersistClient.GetEKomUserEMail(),
                        Name = mPersistClient.GetEKomUserName()
                    };
                    if (enforceUserInformationPresence)
                    {
                        // When user data is enforced, an empty license number, email address or
                        // owner name stops creation with EKomUserDataMissingFailure.
                        if (summaryFile.LicenseNumber == string.Empty ||
                             summaryFile.Owner.EmailAddress == string.Empty ||
                             summaryFile.Owner.Name == string.Empty)
                        {
                            return LicenseSummaryFileCreationResult.EKomUserDataMissingFailure;
                        }
                    }
                    break;
                default:
                    throw new System.NotSupportedException();
            }

            // The XML is written into the container folder, so it is zipped together with the
            // moved context files.
            bool serialized = summaryFile.Serialize(xmlFilePath);
            if (!serialized)
            {
                Dus.Trace2(string.Format("Failed to save XML file at {0}", xmlFilePath));
                return LicenseSummaryFileCreationResult.GenerationFailure;
            }

            using (ZipFile zip = new ZipFile())
            {
                try
                {
                    // The empty archive path places every file at the root of the zip.
                    zip.AddFiles(Directory.GetFiles(tempSummaryFilesPath), "");
                }
                catch (Exception e)
                {
                    Dus.Trace2(string.Format("Failed to add files to zip ({0})", e));
                    return LicenseSummaryFileCreationResult.GenerationFailure;
                }
                zip.Save(zipFilePath);

                // The final name drops the prefix; an existing file of that name is replaced
                // without a backup.
                string fullZipName = zipFilePath.Replace(zipPrefix, "");
                string tempZipBaseName = tempZipFileName.Replace(zipPrefix, "");

                if (File.Exists(fullZipName) == false)
                {
                    File.Move(zipFilePath, fullZipName);
                }
                else
                {
                    //File.Move cannot overwrite on this framework, so replace the existing file
                    File.Replace(zipFilePath, fullZipName, null);
                }

                // The list holds the bare zip file name, not the full path.
                fileList.Add(tempZipBaseName);

                Dus.Trace2(string.Format("{0} exported ({1})", tempZipBaseName, fullZipName));
            }

            return LicenseSummaryFileCreationResult.Success;
        }

        public string GetContainerId(SummaryFileType type)
        {
            // The type argument is ignored; the container id always comes from the BASE license
            // entries.
            return GetContainerId(Ixvera.IFace.Licenses.LicenseName.BASE);
        }

        public bool GetLicenseNumberFromBaseLicense(out string LicenseNumber)
        {
            OptionInfo baseLicenseOption;
            if (!mFeatureLicenseNames.TryGetValue(Ixvera.IFace.Licenses.LicenseName.BASE, out baseLicenseOption))
            {
                Dus.Trace2("No base license found");
                LicenseNumber = string.Empty;
                return false;
            }

            // The license number is read only when there is exactly one BASE entry; an empty
            // number gives false.
            if (baseLicenseOption.featureInfo.Count == 1)
            {
                mLMAbstraction.GetLicenseNumberFromLicense(baseLicenseOption.featureInfo.First(), out LicenseNumber);
                if (string.IsNullOrEmpty(LicenseNumber))
                {
                    return false;
                }
                return true;
            }
            else
            {
                Dus.Trace2(string.Format("Found {0} entries for base license", baseLicenseOption.featureInfo.Count));
                LicenseNumber = string.Empty;
                return false;
            }
        }

        public bool UpdateLicenseNumberInPersist()
        {
            Dus.Trace2("");
            string licenseNumber = string.Empty;
            // When no license number is found, the persisted value is left unchanged.
            if (!GetLicenseNumberFromBaseLicense(out licenseNumber))
            {
                return false;
            }
            mPersistClient.SetLicenseNumber(licenseNumber);
            return true;
        }

        public void SerialNumberWasUpdated()
        {
            Dus.Trace2("");
            // The update runs on the active object, and a refresh follows only when the
            // binding-string update reports true.
            mActiveObject.Schedule(() =>
            {
                if (mLMAbstraction.UpdateBindingString()) 
                {
                    UpdateLicenseInformation();
                }
            });
        }

        public string GetContainerIdFromProductCode(string productCode, bool useLicenseBindingInfo = true, bool acceptEmptyDongles = true)
        {
            // Both flags default to true; LicenseConfig.GetContainerId passes false for binding
            // info and the base state for empty dongles.
            return mLMAbstraction.GetContainerIdFromProductCode(productCode, useLicenseBindingInfo, acceptEmptyDongles);
        }

        private LicenseMonitorAbstraction GetLicenseMonitorAbstraction(ConfigLicenseType mProductLicenseType)
        {
            switch (mProductLicenseType)
            {
                case ConfigLicenseType.WIBU:
                    // Both back ends share mActiveObject, which is why it is created before this
                    // method is called.
                    return new SOLicenseMonitorAbstraction(mActiveObject);
                case ConfigLicenseType.Codemeter:
                    return new WSOLicenseMonitorAbstraction(mActiveObject);
                default:
                    Dus.Fatal("Invalid product license type: " + mProductLicenseType);
                    return null;
            }
        }
    }
}
