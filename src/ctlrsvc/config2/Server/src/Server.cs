/*
 * Keeps the controller's view of the printer configuration as one shared ConfigServer, reached
 * through Instance. At registration it parses system_capabilities.xml into ConfigMain, copies each
 * module's persisted presence and tray defaults from PersistClient into that model, indexes every
 * possible and every available resource in an MRI trie, picks an error bin and records a product
 * name. Lifecycle calls depend on each other's fields: OnPri2Init creates the PersistClient,
 * OnPri2InfraRegister blocks until NetworkInitializationDone is called and builds the license
 * monitor, and OnPri2Connect, OnPri2Start and OnPri2Stop rely on that monitor. Clients stage edits
 * through SetResource and SetDuotray, and Commit applies them to persistent storage and rebuilds
 * the model. Notifications to registered sessions go through the active object's Schedule, while
 * queries read the model under its Lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixvera.IFace.AO;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.Ctlrsvc.syscapi;

namespace Ixvera.Ctlrsvc.Config2
{
    /// <summary>
    /// Implements both configuration interfaces on one object, so the settings, module and tray
    /// queries and the lifecycle hooks all share the same ConfigMain, MRI trie and PersistClient.
    /// </summary>
    public class ConfigServer : ISystemConfig, IEngineConfigSpec
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode runs the factory once, even when several
        /// threads read Instance for the first time together.
        /// </summary>
        private readonly static Lazy<ConfigServer> lazyInstance =
               new Lazy<ConfigServer>(() => new ConfigServer());

        /// <summary>
        /// Used only for the Seneca2 family. UpdateProductName looks up the first six characters of
        /// the persisted config type here, so a config type starting with "VP6200" yields
        /// ProductName.Seneca120.
        /// </summary>
        private static Dictionary<string, ProductName> mSenecaProductDerivativeToFamily = new Dictionary<string, ProductName>
        {
            { "VP6160", ProductName.Seneca},
            { "VP6180", ProductName.SenecaPro},
            { "VP6200", ProductName.Seneca120},
            { "VP6220", ProductName.SenecaPro120},
            { "VP6250", ProductName.Seneca130},
            { "VP6270", ProductName.SenecaPro130},
            { "VP6320", ProductName.Seneca140},
            { "VP6330", ProductName.SenecaPro140}
        };

        /// <summary>
        /// Created in OnPri2Init and never replaced. Module presence, tray preferences, product
        /// name and mode flags are all read from it and written to it, so any method that touches
        /// it fails if OnPri2Init has not run.
        /// </summary>
        private PersistClient mPersistClient;


        /// <summary>
        /// Assigned only in OnPri2Start, and only when the license type is the insurance one;
        /// otherwise it stays null, which is why DisconnectFromClients calls Disconnect through ?..
        /// </summary>
        private InsuranceManager mInsuranceMgr;

        /// <summary>
        /// Built and started in OnPri2InfraRegister, observers cleared in OnPri2Stop, then stopped
        /// and set to null in DisconnectFromClients, after which GetLicenseMonitor asserts.
        /// </summary>
        private LicenseMonitor mLicenseMonitor;

        /// <summary>
        /// The session list lives inside the active object. Adds happen in a scheduled action, and
        /// every broadcast iterates it inside a scheduled action, so the list is only touched from
        /// work run by the active object.
        /// </summary>
        private readonly Inner<List<ConfigServerSession>> mServerSessions;

        /// <summary>
        /// Two ways in: Schedule queues an action (client broadcasts, session registration), and
        /// Lock() guards the synchronous reads and staged writes of the query and Commit methods.
        /// </summary>
        private IActiveObject mActiveObject;

        private readonly Object mMemberDataLock = new Object();

        /// <summary>
        /// Captured once in OnPri2InfraRegister from PersistClient.IsFirstBoot and returned
        /// unchanged by GetFirstBootCache afterwards.
        /// </summary>
        private bool mFirstBootCache;

        /// <summary>
        /// Created fresh by each ConnectToClients call. DisconnectFromClients and
        /// HandleLicenseExpired use it without a null check, so they need OnPri2Connect to have
        /// run.
        /// </summary>
        private Ssm2Client mSsmClient;

        /// <summary>
        /// The parsed capability file. Commit clears it and parses it again when a change is
        /// accepted, so adapters handed out earlier wrap objects from the previous parse.
        /// </summary>
        private ConfigMain mConfigMain;

        /// <summary>
        /// Indexes MRI paths to resource wrappers. IndexAllResources adds every resource in the
        /// file, and IndexAvailableResources marks the present ones as configured. GetResource sees
        /// both, while GetConfiguredResource sees only the configured ones.
        /// </summary>
        private MriTrie mMriTrie = new MriTrie();
        /// <summary>
        /// Staged module presence edits keyed by MRI. SetResource writes here, Commit consumes the
        /// entries and clears them, and a later SetResource for the same MRI overwrites the earlier
        /// value.
        /// </summary>
        private IDictionary<String, bool> mResourceConfig = new Dictionary<String, bool>();
        /// <summary>
        /// Staged duo-tray flags keyed by input-tray MRI, filled by SetDuotray and applied and
        /// cleared by Commit.
        /// </summary>
        private IDictionary<String, bool> mDuoTrayConfig = new Dictionary<String, bool>();
        /// <summary>
        /// Chosen by SetErrorBin. It can be null when no tray qualifies, and GetErrorBinForJob
        /// dereferences it.
        /// </summary>
        private OutputTray_Type mErrorBin;
        /// <summary>
        /// The tray used instead of mErrorBin when a job's own destination is the error bin.
        /// SetErrorBin makes it equal to mErrorBin when no distinct second choice exists.
        /// </summary>
        private OutputTray_Type mSecondBestErrorBin;

        /// <summary>
        /// Created at the end of OnPri2InfraRegister, so GetSettingsServer returns null before
        /// that.
        /// </summary>
        private Settings mConfigSettings;

        /// <summary>
        /// Starts as color. SetScannerType overwrites it, and Commit resets it to color after every
        /// commit.
        /// </summary>
        private Scanner mScannerType;

        /// <summary>
        /// Created in OnPri2Init and discarded in OnPri2Stop, so GetRunningDays asserts after a
        /// stop.
        /// </summary>
        private RunningDays mRunningDays;

        /// <summary>
        /// Completed by NetworkInitializationDone. OnPri2InfraRegister blocks on its Task, and a
        /// second SetResult would throw InvalidOperationException.
        /// </summary>
        private TaskCompletionSource<object> mNetworkInitialized = new TaskCompletionSource<object>();

        public ConfigServer()
        {
            // The active object must exist before CreateInner can wrap the session list in it.
            mActiveObject = ActiveObjectFactory.CreateActiveObject();
            mServerSessions = mActiveObject.CreateInner(new List<ConfigServerSession>());
            // Set the default
            mScannerType = Scanner.ModuleScannerColor;
        }

        public static ConfigServer Instance
        {
            // Reading Value triggers the one-time construction on first use.
            get { return lazyInstance.Value; }
        }

        public void OnPri2Init()
        {
            // The PersistClient has to exist before OnPri2InfraRegister, which reads the
            // first-boot flag and module presence from it.
            mPersistClient = new PersistClient();
            mPersistClient.OnPri2Init();

            mRunningDays = new RunningDays();
        }

        public void OnPri2Connect()
        {
            // OnPri2Connect dereferences mLicenseMonitor, so OnPri2InfraRegister must already have
            // constructed it.
            Dus.Trace2("OnPri2Connect");
            // The Ssm2Client is created here, before the insurance branch below uses it to
            // register the system mode.
            ConnectToClients();

            mLicenseMonitor.OnConnect();
            if (mLicenseMonitor.GetLicenseType() == LicenseType.LicenseTypeInsurance)
            {
                mSsmClient.RegisterSystemMode();
            }

        }

        public void OnPri2Prepare()
        {
            // The caller blocks on this completion until the scheduled action has run, so both
            // notifications are queued or sent before OnPri2Prepare returns.
            TaskCompletionSource<object> completion = new TaskCompletionSource<object>();

            mActiveObject.Schedule(() =>
            {
                Dus.Trace2("OnPri2Prepare");
                SendControllerConfigurationChangedToClients();
                // Schedule also the M&L mode, so that clients get this info before R9.1 sends a SuspendLongIdleTimer.
                SendMAndLModeChangedToClients();
                completion.SetResult(null);
            });
            completion.Task.Wait();
        }

        public void OnPri2Start()
        {
            Dus.Trace2("OnPri2Start");

            // A Thm power-saving device forces DisableS3Mode to true in persistent storage on
            // every start, whatever was stored before.
            if (ControllerConfig.RetrievePowerSavingDevice() == PowersavingDevice.Thm)
            {
                Dus.Trace1("Overrule the DisableS3Mode to true");
                mPersistClient.SetDisableS3Mode(true);
            }
            // The insurance manager exists only for insurance licenses; for other licenses
            // mInsuranceMgr stays null.
            if (mLicenseMonitor.GetLicenseType() == LicenseType.LicenseTypeInsurance)
            {
                mInsuranceMgr = InsuranceManager.Instance;
                mInsuranceMgr.Start();
            }
        }

        public void OnPri2Stop()
        {
            Dus.Trace2("OnPri2Stop");
            // Observers are cleared here, while the monitor still exists, because
            // DisconnectFromClients later stops it and sets it to null.
            mLicenseMonitor.ClearLicenseObservers();

            mRunningDays.ClearRunningDaysObservers();
            mRunningDays.Stop();
            // After this, a second OnPri2Stop without a new OnPri2Init would throw on the null
            // mRunningDays.
            mRunningDays = null;
        }

        public void OnPri2Disconnect()
        {
            Dus.Trace2("OnPri2Disconnect");
            DisconnectFromClients();
        }

        public void OnPri2Terminate()
        {
            Dus.Trace2("OnPri2Terminate");

            // TearDown only writes a trace line.
            TearDown();
        }

        private void ConnectToClients()
        {
            Dus.Trace2("ConnectToClients");

            // A new client replaces any earlier one on each connect.
            mSsmClient = new Ssm2Client();

            mSsmClient.Connect();
        }

        private void DisconnectFromClients()
        {
            Dus.Trace1("DisconnectFromClients");

            // Unregisters from the Ssm2Client created in ConnectToClients; this needs
            // OnPri2Connect to have run first.
            mSsmClient.UnregisterClient();
            mInsuranceMgr?.Disconnect();

            // The license monitor may already be null from an earlier disconnect, hence the guard.
            if (mLicenseMonitor != null)
            {
                mLicenseMonitor.Stop();
                mLicenseMonitor = null;
            }
        }

        private void ReadModuleConfig()
        {
            Dus.Trace2("ReadModuleConfig");

            // For every module in the file: make sure a persistent entry exists, copy its
            // persisted presence into the in-memory model (updateRem false, so nothing is written
            // back), then fill in tray defaults that are not yet stored.
            List<Module_Type> modules = mConfigMain.GetAllModules();
            foreach (Module_Type module in modules)
            {
                // Creating the entry first makes the next GetModulePresent read a stored value for
                // modules that have never been seen.
                mPersistClient.AddModuleIfNotExists(module.name);
                bool present = mPersistClient.GetModulePresent(module.name);
                Dus.Trace2("Module " + module.name + " present " + present);
                SetModulePresent(module.name, present, false);
                SetDefaultOutputTraySettings(module);
                SetDefaultInputTraySettings(module);
            }
        }

        private void SetDefaultOutputTraySettings(Module_Type module)
        {
            // Maps the direction strings of the capability file to enum values. The lookups use
            // the indexer with default case-sensitive comparison, so any value outside these keys,
            // such as lowercase "up", throws KeyNotFoundException.
            IDictionary<string, FeedDirection> FeedDirMap = new Dictionary<string, FeedDirection>()
            {
                {"LEF", FeedDirection.FeedDirectionLef},
                {"SEF", FeedDirection.FeedDirectionSef},
                {"NONE", FeedDirection.FeedDirectionUndefined}
            };

            IDictionary<string, FaceDirection> FaceDirMap = new Dictionary<string, FaceDirection>()
            {
                {"UP", FaceDirection.FaceDirectionFaceUp},
                {"DOWN", FaceDirection.FaceDirectionFaceDown},
                {"NONE", FaceDirection.FaceDirectionUndefined}
            };
            IDictionary<string, HeaderDirection> HeaderDirMap = new Dictionary<string, HeaderDirection>()
            {
                {"UP", HeaderDirection.HeaderDirectionHeaderUp},
                {"DOWN", HeaderDirection.HeaderDirectionHeaderDown},
                {"NONE", HeaderDirection.HeaderDirectionUndefined}
            };

            IDictionary<string, SheetOrder> SheetOrderMap = new Dictionary<string, SheetOrder>()
            {
                {"NORMAL", SheetOrder.SheetOrderNormal},
                {"REVERSE", SheetOrder.SheetOrderReverse},
                {"NONE", SheetOrder.SheetOrderUndefined}
            };

            // A persisted value is overwritten only while it is still unset (Undefined, or 0 for
            // the staple limit). Preferences a user has changed survive every restart and every
            // Commit rebuild.
            foreach (OutputTray_Type tray in module.OutputTrays)
            {
                if (mPersistClient.GetPreferredFeedDirection(module.name, tray.name) == FeedDirection.FeedDirectionUndefined)
                {
                    mPersistClient.SetPreferredFeedDirection(module.name, tray.name, FeedDirMap[tray.defaultFeedDirection]);
                }

                if (mPersistClient.GetPreferredFaceDirection(module.name, tray.name) == FaceDirection.FaceDirectionUndefined)
                {
                    mPersistClient.SetPreferredFaceDirection(module.name, tray.name, FaceDirMap[tray.defaultFaceDirection]);
                }

                if (mPersistClient.GetPreferredHeaderDirection(module.name, tray.name) == HeaderDirection.HeaderDirectionUndefined)
                {
                    mPersistClient.SetPreferredHeaderDirection(module.name, tray.name, HeaderDirMap[tray.defaultHeaderDirection]);
                }

                if (mPersistClient.GetPreferredSheetOrder(module.name, tray.name) == SheetOrder.SheetOrderUndefined)
                {
                    mPersistClient.SetPreferredSheetOrder(module.name, tray.name, SheetOrderMap[tray.defaultSheetOrder]);
                }

                if (mPersistClient.GetPreferredMaxSheetsInStapledSet(module.name, tray.name) == 0)
                {
                    // A missing default becomes "0" on the in-memory tray object. Writing 0 leaves
                    // the value looking unset, so it is checked again next time. A non-numeric
                    // default makes int.Parse throw FormatException.
                    if (tray.defaultMaxSheetsInStapledSet == null)
                    {
                        tray.defaultMaxSheetsInStapledSet = "0";
                    }
                    mPersistClient.SetPreferredMaxSheetsInStapledSet(module.name, tray.name, int.Parse(tray.defaultMaxSheetsInStapledSet));
                }
            }
        }

        private void SetDefaultInputTraySettings(Module_Type module)
        {
            foreach (InputTray_Type tray in module.InputTrays)
            {
                // Writes false only when the stored flag reads false, so a stored true is never
                // touched.
                if (!mPersistClient.GetHasDuoTray(module.name, tray.name))
                {
                    mPersistClient.SetHasDuoTray(module.name, tray.name, false);
                }
            }
        }

        /// <summary>
        /// Pushes one presence flag down to the module and to all of its input trays, output trays
        /// and waste bins. It also stamps each of them with the module's name, which Commit later
        /// uses to map a tray or bin MRI back to its owning module.
        /// </summary>
        private void SetModulePresent(String moduleName, bool present, bool updateRem)
        {
            Module_Type module = mConfigMain.GetModuleByName(moduleName);
            module.present = present;
            foreach (InputTray_Type inputTray in module.InputTrays)
            {
                inputTray.present = present;
                inputTray.moduleName = module.name;
            }

            foreach (OutputTray_Type outputTray in module.OutputTrays)
            {
                outputTray.present = present;
                outputTray.moduleName = module.name;
            }

            foreach (WasteBin_Type wasteBin in module.WasteBins)
            {
                wasteBin.present = present;
                wasteBin.moduleName = module.name;
            }
            // ReadModuleConfig passes false because the value came from PersistClient; writing it
            // back would be redundant.
            if (updateRem)
            {
                mPersistClient.SetModulePresent(moduleName, present);
            }
        }

        private void InitPrinterConfig()
        {
            Dus.Trace2("InitPrinterConfig");
            // The engine is always stored as present before modules are read, so ReadModuleConfig
            // copies true into the engine module as well.
            mPersistClient.SetModulePresent(mConfigMain.GetEngine().name, true);
            ReadModuleConfig();
        }

        private void SetErrorBin()
        {
            OutputTray_Type errorTray = null;
            OutputTray_Type secondBestErrorTray = null;

            // The fixed tray "Seneca_ErrorBin" wins whenever the file defines it and it is
            // present. In that case the second-best search below is skipped, so both fields end up
            // holding the same tray.
            if (mConfigMain.HasOutputTray("Seneca_ErrorBin"))
            {
                errorTray = mConfigMain.GetOutputTray("Seneca_ErrorBin");
                if (!errorTray.present)
                {
                    errorTray = null;
                }
            }

            if (errorTray == null)
            {
                List<OutputTray_Type> availableTrays = mConfigMain.GetAvailableOutputTrays();
                if (availableTrays.Count > 0)
                {
                    // Sorts ascending by errorBinPreference. OrderBy is stable, so among equal
                    // preferences the tray listed first wins. Example: A(1), B(1), C(2) gives
                    // error bin A and second best C, because B shares A's preference.
                    var bestOrderedTrays = from o in availableTrays orderby o.errorBinPreference select o;
                    errorTray = bestOrderedTrays.First();
                    // The query is deferred and re-sorts on each Count and First call. It yields
                    // nothing when every available tray shares the winner's preference.
                    var secondBestTrays = bestOrderedTrays.Where(o => o.errorBinPreference != errorTray.errorBinPreference);
                    if (secondBestTrays.Count() > 0)
                    {
                        secondBestErrorTray = secondBestTrays.First();
                    }
                }
            }

            // The fallback means a chosen error bin always has a non-null second choice. If there
            // is no tray at all, both stay null.
            if (secondBestErrorTray == null)
            {
                secondBestErrorTray = errorTray;
            }

            mErrorBin = errorTray;
            mSecondBestErrorBin = secondBestErrorTray;
        }

        /// <summary>
        /// Writes a product name into PersistClient based on the persisted family type. Seneca and
        /// Legacy choose by licensed speed, Seneca2 by config type prefix, the listed newer
        /// families keep whatever is stored, and any other family is fatal.
        /// </summary>
        private void UpdateProductName(int speed, string configType)
        {
            Dus.Trace2($"Configtype:{configType} speed:{speed}");
            FamilyType familyType = mPersistClient.GetFamilyType();
            Dus.Trace2($"Familytype:{familyType}");

            switch (familyType)
            {
                case FamilyType.FamilyTypeSeneca:
                    // The seneca is speed type i.e the rounded speed should match the productName
                    if (speed < 115)
                    {
                        mPersistClient.SetProductName(ProductName.SenecaSpeed110);
                    }
                    else if (speed < 120)
                    {
                        mPersistClient.SetProductName(ProductName.Device120);
                    }
                    else if (speed < 130)
                    {
                        mPersistClient.SetProductName(ProductName.SenecaSpeed120);
                    }
                    else if (speed < 135)
                    {
                        mPersistClient.SetProductName(ProductName.Encore120);
                    }
                    else if (speed < 140)
                    {
                        mPersistClient.SetProductName(ProductName.SenecaSpeed130);
                    }
                    else
                    {
                        mPersistClient.SetProductName(ProductName.Encore130);
                    }
                    break;
                case FamilyType.FamilyTypeSeneca2:
                    // The seneca2 values are not speed type i.e mapped using pdl
                    Dus.Assert(configType.Length >= 6, $"Invalid configtype length:{configType}");
                    // If the assert above does not stop execution, a config type shorter than six
                    // characters makes Substring throw ArgumentOutOfRangeException. An unknown
                    // prefix likewise makes the dictionary indexer throw KeyNotFoundException.
                    string senecaDerivative = configType.Substring(0, 6);
                    Dus.Assert(mSenecaProductDerivativeToFamily.ContainsKey(senecaDerivative), $"Unknown config type :{configType}");
                    mPersistClient.SetProductName(mSenecaProductDerivativeToFamily[senecaDerivative]);
                    break;
                case FamilyType.FamilyTypeLegacy:
                    // Two bands only: below 250 is PrimeLink130, and 250 or more (for example 300)
                    // is PrimeLink155.
                    if (speed < 250)
                    {
                        mPersistClient.SetProductName(ProductName.PrimeLink130);
                    }
                    else
                    {
                        mPersistClient.SetProductName(ProductName.PrimeLink155);
                    }
                    break;
                // For these families the stored product name is left unchanged.
                case FamilyType.FamilyTypeColoRado:
                case FamilyType.FamilyTypeLisblon:
                case FamilyType.FamilyTypeLions:
                case FamilyType.FamilyTypeTracerotti:
                case FamilyType.FamilyTypePulp:
                case FamilyType.FamilyTypeElvis:
                case FamilyType.FamilyTypeMontblanc:
                    break;
                default:
                    Dus.Fatal("Invalid family type " + familyType);
                    break;
            }
        }

        private void TearDown()
        {
            Dus.Trace1("TearDown");
        }

        /// <summary>
        /// Registers every resource the file describes, whether present or not, so Commit and name
        /// lookups by MRI can resolve absent items. One item may list several MRIs; each one gets
        /// its own wrapper around the same underlying model object.
        /// </summary>
        private void IndexAllResources()
        {
            // Index all the resources of the current configuration
            foreach (Module_Type module in mConfigMain.GetAllModules())
            {
                var mrisOfModule = module.mri;
                Dus.Trace3(mrisOfModule);
                // Splitting on ';' and dropping empty entries means "a;b;" registers "a" and "b",
                // and an empty mri string registers nothing.
                foreach (string mriOfModule in mrisOfModule.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    IModularResource moduleResource = new ModuleResource(module);
                    Dus.Trace2("IndexAllresources adding resource for module: " + module.name);
                    mMriTrie.AddResource(mriOfModule, ref moduleResource);
                }
            }
            foreach (InputTray_Type inputTray in mConfigMain.GetAllInputTrays())
            {
                foreach (string mriOfInputTray in inputTray.mri.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    IModularResource inputTrayResource = new InputTrayResource(inputTray);
                    Dus.Trace2("IndexAllresources adding resource for input tray: " + inputTray.name);
                    mMriTrie.AddResource(mriOfInputTray, ref inputTrayResource);
                }
            }
            foreach (OutputTray_Type outputTray in mConfigMain.GetAllOutputTrays())
            {
                // Output trays take their MRIs from the name entry tagged EngineName. If several
                // are tagged that way the last one wins, and if none is, the string stays empty
                // and the tray is not indexed.
                string mrisOfOutputTray = "";
                for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                {
                    // search the original engine name the tray
                    if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.EngineName)
                    {
                        mrisOfOutputTray = outputTray.Names.Items[nameIndex].name;
                    }
                }
                foreach (string mriOfOutputTray in mrisOfOutputTray.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    IModularResource outputTrayResource = new OutputTrayResource(outputTray);
                    Dus.Trace2("IndexAllresources adding resource for output tray:" + outputTray.name);
                    mMriTrie.AddResource(mriOfOutputTray, ref outputTrayResource);
                }
            }
            foreach (WasteBin_Type wasteBin in mConfigMain.GetAllWasteBins())
            {
                foreach (string mriOfWasteBin in wasteBin.mri.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Dus.Trace2("IndexAllresources adding resource for wasteBin:" + wasteBin.name);
                    IModularResource wasteBinResource = new WasteBinResource(wasteBin);
                    mMriTrie.AddResource(mriOfWasteBin, ref wasteBinResource);
                }
            }
            // The controller has no entry in the file, so it is added under the fixed path
            // "/controller". Commit treats it as fatal if anyone tries to configure it.
            IModularResource controllerResource = new ControllerResource();
            mMriTrie.AddResource("/controller", ref controllerResource);
        }

        /// <summary>
        /// Walks the same structure as IndexAllResources, but only over the available items, and
        /// marks each MRI as configured. Both callers run it after IndexAllResources, and the
        /// MRI-based getters and GetMriInfo see only what this method configured.
        /// </summary>
        private void IndexAvailableResources() {
            // Index all the resources of the current configuration
            foreach (Module_Type module in mConfigMain.GetAvailableModules())
            {
                foreach (string mriOfModule in module.mri.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    mMriTrie.ConfigureResource(mriOfModule, new ModuleResource(module));
                }
            }
            foreach (InputTray_Type inputTray in mConfigMain.GetAvailableInputTrays())
            {
                foreach (string mriOfInputTray in inputTray.mri.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    mMriTrie.ConfigureResource(mriOfInputTray, new InputTrayResource(inputTray));
                }
            }
            foreach (OutputTray_Type outputTray in mConfigMain.GetAvailableOutputTrays())
            {
                string mrisOfOutputTray = "";
                for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                {
                    // search the original engine name the tray
                    if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.EngineName)
                    {
                        mrisOfOutputTray = outputTray.Names.Items[nameIndex].name;
                    }
                }
                foreach (string mriOfOutputTray in mrisOfOutputTray.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    mMriTrie.ConfigureResource(mriOfOutputTray, new OutputTrayResource(outputTray));
                }
            }
            foreach (WasteBin_Type wasteBin in mConfigMain.GetAvailableWasteBins())
            {
                foreach (string mriOfWasteBin in wasteBin.mri.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    mMriTrie.ConfigureResource(mriOfWasteBin, new WasteBinResource(wasteBin));
                }
            }
            mMriTrie.ConfigureResource("/controller", new ControllerResource());
        }

        private String GetDefaultConfigurationFile()
        {
            // With OCEROOT="D:\root" the result is "D:\root\bin\system_capabilities.xml". If the
            // variable is set but empty, Path.Combine ignores the empty first part and returns the
            // relative path "bin\system_capabilities.xml".
            String OCEROOT = Environment.GetEnvironmentVariable("OCEROOT");
            if (OCEROOT == null)
            {
                return "C:\\ixvera\\repro\\bin\\system_capabilities.xml";
            }
            else
            {
                return Path.Combine(OCEROOT, "bin", "system_capabilities.xml");
            }
        }

        public IServerSession RegisterClient(String clientName)
        {
            Dus.Trace2("Register client:" + clientName);
            ConfigServerSession serverSession = null;
            try
            {
                // The session is built and returned at once, but its addition to the list is only
                // queued. A broadcast scheduled before that queued add will not reach it.
                serverSession = new ConfigServerSession(mActiveObject, clientName);
                mActiveObject.Schedule(() =>
                {
                    mServerSessions.Value.Add(serverSession);
                });
            }
            catch (Exception e)
            {
                Dus.Fatal("Exception: " + e, Dus.SDSCat.Sdr);
            }
            return serverSession;
        }

        public ISettings GetSettingsServer(string name)
        {
            // The name argument is ignored; every caller gets the one Settings object, which is
            // null before OnPri2InfraRegister.
            return mConfigSettings;
        }

        public PersistClient GetPersistClient()
        {
            // Set in OnPri2Init.
            Dus.Assert(mPersistClient != null, "PersistClient cannot be null.");
            return mPersistClient;
        }

        public Ssm2Client GetSsm2Client()
        {
            // Set in OnPri2Connect.
            Dus.Assert(mSsmClient != null, "Ssm2Client cannot be null.");
            return mSsmClient;
        }


        public LicenseMonitor GetLicenseMonitor()
        {
            // Set in OnPri2InfraRegister and cleared again in DisconnectFromClients.
            Dus.Assert(mLicenseMonitor != null, "LicenseMonitor cannot be null.");
            return mLicenseMonitor;
        }


        public ConfigMain GetConfigMain()
        {
            // Set in OnPri2InfraRegister.
            Dus.Assert(mConfigMain != null, "ConfigMain cannot be null.");
            return mConfigMain;
        }

        public RunningDays GetRunningDays()
        {
            // Available between OnPri2Init and OnPri2Stop.
            Dus.Assert(mRunningDays != null, "RunningDays cannot be null.");
            return mRunningDays;
        }

        public void SendControllerConfigurationChangedToClients()
        {
            // The list is read when the action runs, not when this method is called, so sessions
            // whose add was queued earlier are included.
            mActiveObject.Schedule(() =>
            {
                Dus.Trace2("SendControllerConfigurationChangedToClients");
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendControllerConfigurationChanged();
                }
            });
        }

        private void SendMAndLModeChangedToClients()
        {
            // DetermineIfInMAndLMode may write the mode back to PersistClient before the value is
            // broadcast.
            bool newVal = DetermineIfInMAndLMode();
            Dus.Trace2("SendMAndLModeChangedClients (" + newVal + ")");
            // Not scheduled. Both callers, OnPri2Prepare and SetMAndLMode, run this inside a
            // scheduled action.
            foreach (ConfigServerSession serverSession in mServerSessions.Value)
            {
                serverSession.SendMAndLModeChanged(newVal);
            }
        }

        public void SendUpgradingAllowedChangedToClients()
        {
            Dus.Trace2("SendUpgradingAllowedChangedToClients");
            // Same queued broadcast pattern as the other Send methods; each session handles the
            // change itself.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendUpgradingAllowedChanged();
                }
            });
        }

        public void SetSerialNumber(string serialNumber)
        {
            Dus.Trace2("");
            // The serial number is stored first, so the license monitor sees the new number when
            // it is told about the change, and clients are notified last.
            mPersistClient.SetSerialNumber(serialNumber);
            mLicenseMonitor.SerialNumberWasUpdated();
            SendControllerConfigurationChangedToClients();
        }

        public void OnPri2InfraRegister()
        {
            Dus.Trace2("");
            // The first-boot flag is read once here, before the configuration work below, and then
            // served from the cache.
            mFirstBootCache = mPersistClient.IsFirstBoot();

            mLicenseMonitor = LicenseMonitor.Construct();

            // Blocks registration until some other caller invokes NetworkInitializationDone, so
            // the license monitor only starts after the network is up.
            mNetworkInitialized.Task.Wait();

            mLicenseMonitor.Start();

            mConfigMain = new ConfigMain();
            // Clearing before parsing lets this sequence match the rebuild in Commit, which runs
            // the same steps on a used ConfigMain.
            mConfigMain.Clear();

            mConfigMain.ParseFile(GetDefaultConfigurationFile());

            // Presence flags from PersistClient are copied into the model before anything is
            // indexed or an error bin is chosen from it.
            InitPrinterConfig();
            IndexAllResources(); // all modules which are possible on current printer
            IndexAvailableResources(); // all modules present in this printer
            // Constraints are built only after both index passes, as Commit does in its rebuild.
            mConfigMain.BuildConstraints(true, true);

            SetErrorBin();

            // The product name is derived from the licensed speed and the stored config type, so
            // it depends on the license monitor having been started above.
            var speed = mLicenseMonitor.GetLicensedSpeed(true);
            var configType = mPersistClient.GetConfigType();
            UpdateProductName(speed, configType);

            // This session is not added to mServerSessions, so the Settings object's session
            // receives none of the broadcasts.
            ConfigServerSession dummySession = new ConfigServerSession(mActiveObject, "internal (dummy) session");
            mConfigSettings = new Settings(dummySession);
        }

        internal void SetMAndLMode(bool newVal)
        {
            // The compare, write and notify run together as one scheduled action. Calling again
            // with the value already stored writes nothing and sends nothing.
            mActiveObject.Schedule(() =>
            {
                if (mPersistClient.IsInMAndLMode() != newVal)
                {
                    Dus.Trace2("SetMAndLMode to " + newVal);
                    mPersistClient.SetInMAndLMode(newVal);
                    SendMAndLModeChangedToClients();
                }
            });
        }

        internal bool DetermineIfInMAndLMode()
        {
            // R&D mode forces M&L on and takes precedence. A base license without lock forces it
            // off. Otherwise the stored value is returned unchanged. Either forced case is also
            // written to PersistClient.
            if (mPersistClient.IsInRAndDMode())
            {
                mPersistClient.SetInMAndLMode(true);
            }
            else if (mLicenseMonitor.IsBaseLicensedNoLock())
            {
                mPersistClient.SetInMAndLMode(false);
            }
            return mPersistClient.IsInMAndLMode();
        }

        public void NetworkInitializationDone()
        {
            Dus.Trace2("");
            // Releases the wait in OnPri2InfraRegister. A second call throws
            // InvalidOperationException from SetResult.
            mNetworkInitialized.SetResult(null);
        }

        public bool GetFirstBootCache()
        {
            return mFirstBootCache;
        }

        public bool IsScannerPresent()
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                bool isScannerPresent = false;
                // A file without a "Scanner" module reports false rather than failing.
                if (mConfigMain.HasModule("Scanner"))
                {
                    isScannerPresent = mConfigMain.GetModuleByName("Scanner").present;
                }
                return isScannerPresent;
            }
        }

        public Scanner GetScannerType()
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Default is Color (prior to scanner install or non-scan printer)
                Scanner scannerPresent = Scanner.ModuleScannerColor;
                if (mConfigMain.HasModule("Scanner"))
                {
                    Module_Type scanner = mConfigMain.GetModuleByName("Scanner");
                    // Only the exact string "true" counts as color. Any other value, including
                    // null or "True", gives black and white, and an absent scanner keeps the color
                    // default.
                    if (scanner.present == true)
                    {
                        scannerPresent = (scanner.color == "true") ? Scanner.ModuleScannerColor
                                                                   : Scanner.ModuleScannerBw;
                    }
                }
                return scannerPresent;
            }
        }

        public bool IsAdfPresent()
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                bool isAdfPresent = false;
                if (mConfigMain.HasModule("ADF"))
                {
                    isAdfPresent = mConfigMain.GetModuleByName("ADF").present;
                }
                return isAdfPresent;
            }
        }

        public Module_Type GetScannerModule()
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Unlike IsScannerPresent, this does not check HasModule first, so the result for
                // a file without that module is whatever ConfigMain.GetModuleByName returns.
                return mConfigMain.GetModuleByName("Scanner");
            }
        }

        public Module_Type GetAdfModule()
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Same as GetScannerModule: no HasModule check, so the result for a missing "ADF"
                // is up to ConfigMain.
                return mConfigMain.GetModuleByName("ADF");
            }
        }

        public Module_Type GetPrinterModule()
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Returns the raw model object rather than an adapter, so callers see later
                // changes to its present flag.
                return mConfigMain.GetEngine();
            }
        }

        public String GetPunchKitRegionType(String puncher)
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Punch kits are modules at the imposition position of type "PUNCHKIT" whose
                // referenceModule is this puncher. Presence is read from PersistClient, not from
                // the in-memory flag.
                Module_Type punchModule = mConfigMain.GetModuleByName(puncher);

                List<Module_Type> allModules = mConfigMain.GetAllModules();
                    var ret = from module in allModules
                              where module.position == ModulePosition.ModulePositionImposition && module.moduletype == "PUNCHKIT" &&
                                     module.referenceModule == punchModule && mPersistClient.GetModulePresent(module.name)
                              select module;
                // The query is deferred and runs again for each Count and for First. Exactly one
                // match is expected, and its name is returned as the region type.
                Dus.Assert(ret.Count() > 0, "Punchkit not configured for puncher " + puncher);
                Dus.Assert(ret.Count() == 1, "Multiple punchkits are enabled");
                return ret.First().name;
            }
        }

        public void SetPunchKitRegionType(String puncher, String newType)
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Marks every punch kit for this puncher absent and then marks newType present,
                // only in persistent storage. The in-memory present flags stay as they are until
                // InitPrinterConfig runs again.
                Module_Type punchModule = mConfigMain.GetModuleByName(puncher);

                var ret = from module in mConfigMain.GetAllModules()
                          where module.position == ModulePosition.ModulePositionImposition && module.moduletype == "PUNCHKIT" &&
                                 module.referenceModule == punchModule
                          select module;
                foreach (Module_Type curr in ret)
                {
                    mPersistClient.SetModulePresent(curr.name, false);
                }
                // newType is used as a module name as given; nothing here checks that it is one of
                // the kits just cleared.
                mPersistClient.SetModulePresent(newType, true);
            }
        }

        public CommitResult Commit()
        {
            using (mActiveObject.Lock())
            {
                // Commit turns staged MRI edits into per-module presence, rejects the result when
                // no output tray would remain, writes changes to PersistClient, and rebuilds the
                // whole model and index if anything changed.
                IDictionary<String, bool> modPresentCfg = new Dictionary<String, bool>();
                bool noOutputTrays = true;
                List<OutputTray_Type> outputTrays = new List<OutputTray_Type>();
                // The engine's own trays count first. An engine with at least one output tray
                // never triggers rejection, whatever the staged edits are.
                noOutputTrays = mConfigMain.GetEngine().OutputTrays.ToList().Count == 0;

                foreach (KeyValuePair<String, bool> entry in mResourceConfig)
                {
                    // GetResource, not GetConfiguredResource, so MRIs of currently absent
                    // resources can be switched on.
                    IModularResource modRes = mMriTrie.GetResource(entry.Key);
                    Dus.Assert(modRes != null, "Unsupported resource [mri=" + entry.Key + "].");
                    String modName = "";
                    switch (modRes.GetMriInfo())
                    {
                        case MriInfo.MriInfoInputTray:
                            // A tray or bin MRI resolves to its owning module through the
                            // moduleName stamped by SetModulePresent, so enabling or disabling one
                            // tray changes its whole module.
                            modName = ((InputTrayResource)modRes).mInputTray.moduleName;
                            break;
                        case MriInfo.MriInfoOutputTray:
                            if (entry.Value != false)
                            {
                                noOutputTrays = false;
                            }
                            modName = ((OutputTrayResource)modRes).mOutputTray.moduleName;
                            break;
                        case MriInfo.MriInfoWasteBin:
                            modName = ((WasteBinResource)modRes).mWasteBin.moduleName;
                            break;
                        case MriInfo.MriInfoModule:
                            var moduleResource = ((ModuleResource)modRes);
                            // Only an enabled module with output trays can clear noOutputTrays
                            // here. Because the check requires noOutputTrays to still be true, a
                            // tray-less module never sets it back. Example: engine with no trays,
                            // staged {finisher: true} where the finisher has two trays, so the
                            // commit is not rejected.
                            if (noOutputTrays && entry.Value != false)
                            {
                                outputTrays = new List<OutputTray_Type>();
                                noOutputTrays = moduleResource.mModule.OutputTrays.ToList().Count == 0;
                            }
                            modName = moduleResource.mModule.name;
                            break;
                        case MriInfo.MriInfoEngine:
                            modName = ((ModuleResource)modRes).mModule.name;
                            break;
                        case MriInfo.MriInfoController:
                            Dus.Fatal("Controller module cannot be configured");
                            break;
                        default:
                            Dus.Fatal("Unknown mriType value " + modRes.GetMriInfo());
                            break;
                    }
                    // Two MRIs that resolve to the same module must agree. Staging a tray true and
                    // its module false fails this assert.
                    if (modPresentCfg.ContainsKey(modName))
                    {
                        Dus.Assert(entry.Value == modPresentCfg[modName],
                                   "Inconsistent configuration [mri=" + entry.Key + ", present=" + entry.Value + " (was " + modPresentCfg[modName] + ")].");
                    }
                    modPresentCfg[modName] = entry.Value;
                }
                // The result stays cfg_not_changed unless a persisted value actually differs from
                // the staged one.
                CommitResult rc = CommitResult.cfg_not_changed;
                if (noOutputTrays)
                {
                    Dus.Trace2("Configuration not changed [no output trays].");
                    rc = CommitResult.cfg_rejected;
                }
                else
                {
                    // Only modules whose stored presence differs are written, so re-staging the
                    // current state yields cfg_not_changed.
                    foreach (KeyValuePair<String, bool> entry in modPresentCfg)
                    {
                        if (entry.Value == false)
                        {
                            if (mPersistClient.GetModulePresent(entry.Key))
                            {
                                Dus.Trace2("Configuration changed [module=" + entry.Key + ", present=false].");
                                mPersistClient.SetModulePresent(entry.Key, false);
                                rc = CommitResult.cfg_changed;
                            }
                        }
                    }
                    // Removal must come before any add module config change, otherwise we risk breaking the rule of maximum 1 output tray per engine or amount of virtual burst wires!
                    foreach (KeyValuePair<String, bool> entry in modPresentCfg)
                    {
                        if (entry.Value != false)
                        {
                            if (!mPersistClient.GetModulePresent(entry.Key))
                            {
                                Dus.Trace2("Configuration changed [module=" + entry.Key + ", present=true].");
                                mPersistClient.SetModulePresent(entry.Key, true);
                                rc = CommitResult.cfg_changed;
                            }
                        }
                    }
                    // Each key is cast to InputTrayResource without a type check, so staging a
                    // duo-tray flag for a non-input-tray MRI throws InvalidCastException.
                    foreach (KeyValuePair<String, bool> entry in mDuoTrayConfig)
                    {
                        IModularResource modRes = mMriTrie.GetResource(entry.Key);
                        Dus.Assert(modRes != null, "Unsupported resource [mri=" + entry.Key + "].");
                        InputTrayResource inputTrayResource = (InputTrayResource)modRes;
                        String modName = inputTrayResource.mInputTray.moduleName;
                        String inputTrayName = inputTrayResource.mInputTray.name;
                        if (mPersistClient.GetHasDuoTray(modName, inputTrayName) != entry.Value)
                        {
                            mPersistClient.SetHasDuoTray(modName, inputTrayName, entry.Value);
                            rc = CommitResult.cfg_changed;
                        }
                    }

                    // The rebuild repeats the model steps of OnPri2InfraRegister: clear the trie
                    // and model, parse, copy presence, index both passes, build constraints and
                    // choose the error bin. The product name and Settings object are not
                    // recomputed.
                    if (rc == CommitResult.cfg_changed)
                    {
                        // Keep it simple, just build it completely new
                        mMriTrie.Clear();
                        // Cleared before the rebuild, and SetErrorBin below assigns it again,
                        // possibly null.
                        mErrorBin = null;
                        mConfigMain.Clear();

                        mConfigMain.ParseFile(GetDefaultConfigurationFile());

                        InitPrinterConfig();
                        IndexAllResources();
                        IndexAvailableResources();

                        mConfigMain.BuildConstraints(true, true);

                        SetErrorBin();

                        // Clients are told only when the rebuild happened; rejected or unchanged
                        // commits send nothing.
                        SendEngineConfigurationChangedToClients();
                    }
                }
                // The staged edits are dropped in every outcome, including rejection, so a
                // rejected request must be staged again in full.
                mResourceConfig.Clear();
                mDuoTrayConfig.Clear();
                // The staged scanner type goes back to the color default after each commit.
                mScannerType = Scanner.ModuleScannerColor;
                return rc;
            }
        }

        public void SendEngineConfigurationChangedToClients()
        {
            Dus.Trace3("");
            // Queued like the other broadcasts; sessions see the change after Commit has released
            // the lock and the action runs.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendEngineConfigurationChanged();
                }
            });
        }

        public void SendExternalFinisherRecoveryStrategyChangedToClients()
        {
            Dus.Trace3("");
            // Each of these Send methods queues one action that forwards the same change to every
            // session registered at the time it runs.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendExternalFinisherRecoveryStrategyChanged();
                }
            });

        }

        public void SendExternalSheetFinisherRecoveryStrategyChangedToClients()
        {
            Dus.Trace3("");
            // Same queued fan-out, for the sheet finisher's recovery strategy.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendExternalSheetFinisherRecoveryStrategyChanged();
                }
            });
        }

        public void SendExternalFinisherTypeChangedToClients()
        {
            Dus.Trace3("");
            // Same queued fan-out, for the finisher type.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendExternalFinisherTypeChanged();
                }
            });


        }

        public void SendExternalSheetFinisherTypeChangedToClients()
        {
            Dus.Trace3("");
            // Same queued fan-out, for the sheet finisher type.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendExternalSheetFinisherTypeChanged();
                }
            });

        }

        public void SendExternalFinisherNameChangedToClients()
        {
            Dus.Trace3("");
            // Same queued fan-out, for the finisher name.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendExternalFinisherNameChanged();
                }
            });
        }

        public void SendExternalSheetFinisherNameChangedToClients()
        {
            Dus.Trace3("");
            // Same queued fan-out, for the sheet finisher name.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendExternalSheetFinisherNameChanged();
                }
            });
        }

        public void SendSpiralCleanerWarningThresholdChangedToClients(int warningThreshold)
        {
            Dus.Trace3("");
            // The threshold is captured by the closure, so every session receives the value passed
            // in this call, even if another call follows before the action runs.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendSpiralCleanerWarningThresholdChanged(warningThreshold);
                }
            });
        }

        public void SendPunchKitChangedToClients()
        {
            Dus.Trace3("SendPunchKitChangedToClients");
            // Same queued fan-out, for punch kit changes.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendPunchKitChangedToClients();
                }
            });
        }

        public void SendCcdChangedToClients()
        {
            Dus.Trace3("");
            // Same queued fan-out, for CCD changes.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendCcdChanged();
                }
            });
        }

        public void SendFillStackToMinLevelChangedToClients()
        {
            Dus.Trace3("");
            // Same queued fan-out, for the fill-stack-to-minimum setting.
            mActiveObject.Schedule(() =>
            {
                foreach (ConfigServerSession serverSession in mServerSessions.Value)
                {
                    serverSession.SendFillStackToMinLevelChanged();
                }
            });
        }

        public List<IModule> GetAllModules()
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                List<IModule> retVal = new List<IModule>();
                // Includes absent modules, sorted by name, with a new adapter per module on each
                // call.
                var myList = from module in mConfigMain.GetAllModules() orderby module.name select module;

                foreach (Module_Type module in myList)
                {
                    retVal.Add(new ModuleAdapter(module));
                }
                return retVal;
            }
        }

        // The present modules are from the system_capabilities.xml. The evaluation of the contraints has been done by the Configuration Manager, so that the active transport information are known
        public List<IModule> GetAvailableModules()
        {
            // Filters the full module list by the in-memory present flag, which was last set from
            // PersistClient by InitPrinterConfig.
            Dus.Trace3(" ");
            using (mActiveObject.Lock())
            {
                List<IModule> retVal = new List<IModule>();
                var myList = from module in mConfigMain.GetAllModules() orderby module.name select module;

                foreach (Module_Type module in myList)
                {
                    if (module.present)
                    {
                        retVal.Add(new ModuleAdapter(module));
                    }
                }
                return retVal;
            }
        }

        public IModule GetModuleByName(String name)
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                // Wraps whatever ConfigMain returns for the name in a new adapter.
                return new ModuleAdapter(mConfigMain.GetModuleByName(name));
            }
        }

        public List<IOutputTray> GetAllOutputTrays()
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                List<IOutputTray> retVal = new List<IOutputTray>();
                // All trays in the file, present or not, sorted by tray name.
                var myList = from outputTray in mConfigMain.GetAllOutputTrays() orderby outputTray.name select outputTray;

                foreach (OutputTray_Type outputTray in myList)
                {
                    retVal.Add(new OutputTrayAdapter(outputTray));
                }
                return retVal;
            }
        }

        public List<IOutputTray> GetAvailableOutputTrays()
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                List<IOutputTray> retVal = new List<IOutputTray>();
                // Only the trays ConfigMain reports as available, sorted by name.
                var myList = from outputTray in mConfigMain.GetAvailableOutputTrays() orderby outputTray.name select outputTray;

                foreach (OutputTray_Type outputTray in myList)
                {
                    retVal.Add(new OutputTrayAdapter(outputTray));
                }
                return retVal;
            }
        }

        public List<IInputTray> GetAvailableInputTrays()
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                List<IInputTray> retVal = new List<IInputTray>();
                // Available input trays, sorted by name.
                var myList = from inputTray in mConfigMain.GetAvailableInputTrays() orderby inputTray.name select inputTray;

                foreach (InputTray_Type inputTray in myList)
                {
                    retVal.Add(new InputTrayAdapter(inputTray));
                }
                return retVal;
            }
        }

        public List<IInputTray> GetAllInputTrays()
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                List<IInputTray> retVal = new List<IInputTray>();
                // Every input tray in the file, sorted by name.
                var myList = from inputTray in mConfigMain.GetAllInputTrays() orderby inputTray.name select inputTray;

                foreach (InputTray_Type inputTray in myList)
                {
                    retVal.Add(new InputTrayAdapter(inputTray));
                }
                return retVal;
            }
        }

        /// <summary>
        /// Resolves a tray name by the first kind the caller filled in, checked in this fixed
        /// order: internal, presentation, tray number, JDF, OJT, XPIF, XJT, KDK, MRI, PS. The
        /// obsolete kinds and an empty request are fatal. enabledTraysFlg limits the search to
        /// available trays, but the internal-name and MRI branches ignore it.
        /// </summary>
        private List<OutputTray_Type> GetInternOutputTraysByName(TrayNamesOptional name, bool enabledTraysFlg)
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                string nameType = "";
                string nameValue = "";
                List<OutputTray_Type> retVal = new List<OutputTray_Type>();
                List<OutputTray_Type> outputTrays = new List<OutputTray_Type>();

                if (enabledTraysFlg == true)
                {
                    outputTrays = mConfigMain.GetAvailableOutputTrays();
                }
                else
                {
                    outputTrays = mConfigMain.GetAllOutputTrays();
                }

                if (name.HasInternalName)
                {
                    // Looked up directly in ConfigMain, so an absent tray can be returned even
                    // when only enabled trays were requested.
                    retVal.Add(mConfigMain.GetOutputTray(name.InternalName));
                }
                else if (name.HasPresentationName)
                {
                    nameType = "PresentationName";
                    nameValue = name.PresentationName;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                        {
                            // A tray is added once per matching name entry, so a tray listing the
                            // same presentation name twice appears twice in the result.
                            if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.PresentationName && (nameValue == outputTray.Names.Items[nameIndex].name))
                            {
                                retVal.Add(outputTray);
                            }
                        }
                    }
                }
                else if (name.HasTrayNumber)
                {
                    nameType = "TrayNumber";
                    int trayNumberValue = name.TrayNumber.Value;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        // Each candidate's engine number is parsed as an integer, so a tray with a
                        // non-numeric number makes Int32.Parse throw FormatException.
                        if (trayNumberValue == Int32.Parse(outputTray.Names.EngineNumber.number))
                        {
                            retVal.Add(outputTray);
                        }
                    }
                }
                else if (name.HasJdf)
                {
                    nameType = "JdfName";
                    nameValue = name.Jdf;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                        {
                            if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.JdfName && (nameValue == outputTray.Names.Items[nameIndex].name))
                            {
                                retVal.Add(outputTray);
                            }
                        }
                    }
                }
                else if (name.HasOjt) // OJT
                {
                    nameType = "OjtName";
                    nameValue = name.Ojt;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                        {
                            if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.OjtName && (nameValue == outputTray.Names.Items[nameIndex].name))
                            {
                                retVal.Add(outputTray);
                            }
                        }
                    }
                }
                else if (name.HasXpif) // XPIF
                {
                    nameType = "XpifName";
                    nameValue = name.Xpif;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                        {
                            if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.XpifName && (nameValue == outputTray.Names.Items[nameIndex].name))
                            {
                                retVal.Add(outputTray);
                            }
                        }
                    }
                }
                else if (name.HasXjt) // XJT
                {
                    nameType = "XjtName";
                    nameValue = name.Xjt;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                        {
                            if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.XjtName && (nameValue == outputTray.Names.Items[nameIndex].name))
                            {
                                retVal.Add(outputTray);
                            }
                        }
                    }
                }
                else if (name.HasKdk) // KDK
                {
                    nameType = "KdkName";
                    nameValue = name.Kdk;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                        {
                            if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.KdkName && (nameValue == outputTray.Names.Items[nameIndex].name))
                            {
                                retVal.Add(outputTray);
                            }
                        }
                    }
                }
                else if (name.HasMri)
                {
                    var nameMri = name.Mri;
                    // Uses GetResource, which covers every indexed tray, so this branch also
                    // returns trays that are not available.
                    IModularResource outputTrayResource = mMriTrie.GetResource(nameMri);
                    Dus.Assert(outputTrayResource != null, "Module not known [mri=" + nameMri + "].");
                    Dus.Assert(outputTrayResource.GetMriInfo() == MriInfo.MriInfoOutputTray,
                               "Not an output tray [mri=" + nameMri + "] type=" + outputTrayResource.GetMriInfo() + "].");
                    OutputTrayResource nameTray = (OutputTrayResource)outputTrayResource;
                    retVal.Add(nameTray.mOutputTray);
                }
                else if (name.HasPs) // PS
                {
                    nameType = "PsName";
                    nameValue = name.Ps;
                    foreach (OutputTray_Type outputTray in outputTrays)
                    {
                        for (int nameIndex = 0; nameIndex < outputTray.Names.Items.Length; nameIndex++)
                        {
                            if (outputTray.Names.ItemsElementName[nameIndex] == ItemsChoiceType.PsName && (nameValue == outputTray.Names.Items[nameIndex].name))
                            {
                                retVal.Add(outputTray);
                            }
                        }
                    }
                }
                else if (name.HasPdf)
                {
                    Dus.Fatal("getOutputTrayByName Pdf is OBSOLETE");
                }
                else if (name.HasXps)
                {
                    Dus.Fatal("getOutputTrayByName Xps is OBSOLETE");
                }
                else if (name.HasPjl)
                {
                    Dus.Fatal("getOutputTrayByName Pjl is OBSOLETE");
                }
                else if (name.HasPcl)
                {
                    Dus.Fatal("getOutputTrayByName Pcl is OBSOLETE");
                }
                else
                {
                    Dus.Fatal("getOutputTrayByName TrayNamesOptional NOT IMPLENTED YET");
                }
                Dus.Trace3("GetInternOutputTraysByName: " + nameType);
                return retVal;
            }
        }

        /// <summary>
        /// Picks from available trays the match with the lowest traybyNamePreference parsed as an
        /// integer. Example: matches with "2" and "1" return the "1" tray. List.Sort is not stable,
        /// so matches with equal preference come back in no fixed order.
        /// </summary>
        public IOutputTray GetAvailableOutputTrayByName(TrayNamesOptional name)
        {
            Dus.Trace3("");
            bool enabledTraysFlg = true;
            List<OutputTray_Type> outputTrayList = GetInternOutputTraysByName(name, enabledTraysFlg);
            if (outputTrayList.Count() == 0)
            {
                Dus.Fatal("getOutputTrayByName  Requested tray does not exist");
            }
            else
            {
                // sort the trays by user preference, before chosing the first one.
                outputTrayList.Sort((x, y) => int.Parse(x.traybyNamePreference).CompareTo(int.Parse(y.traybyNamePreference)));
            }
            return new OutputTrayAdapter(outputTrayList.First());
        }

        /// <summary>
        /// Searches all trays and takes the first match in ConfigMain order, without sorting by
        /// preference.
        /// </summary>
        public IOutputTray GetOutputTrayByName(TrayNamesOptional name)
        {
            Dus.Trace3("");
            bool enabledTraysFlg = false;
            List<OutputTray_Type> outputTrayList = GetInternOutputTraysByName(name, enabledTraysFlg);
            if (outputTrayList.Count() == 0)
            {
                Dus.Fatal("getOutputTrayByName  Requested tray does not exist");
            }
            return new OutputTrayAdapter(outputTrayList.First());
        }

        public bool HasAvailableOutputTrayByName(TrayNamesOptional name)
        {
            Dus.Trace3("");
            bool retVal = false;
            bool enabledTraysFlg = true;
            // A request using one of the obsolete name kinds still hits the fatal branch inside
            // the search instead of returning false.
            if ((GetInternOutputTraysByName(name, enabledTraysFlg).Count()) > 0)
            {
                retVal = true;
            }
            return retVal;
        }

        public Module_Type GetEngine()
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                return mConfigMain.GetEngine();
            }
        }

        public IInputTray GetInputTrayByMri(string mri)
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                // Only configured MRIs resolve. The exact type comparison rejects a resource of
                // any other type, and a miss yields an adapter wrapping null rather than null
                // itself.
                IModularResource modRes = mMriTrie.GetConfiguredResource(mri);
                InputTray_Type inputTray = null;
                if (modRes != null && modRes.GetType() == typeof(InputTrayResource))
                {
                    inputTray = (modRes as InputTrayResource).mInputTray;
                }
                return new InputTrayAdapter(inputTray);
            }
        }

        public IModule GetModuleByMri(string mri)
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                // Same configured-only lookup, for modules; a miss gives an adapter around null.
                IModularResource modRes = mMriTrie.GetConfiguredResource(mri);
                Module_Type module = null;
                if (modRes != null && modRes.GetType() == typeof(ModuleResource))
                {
                    module = (modRes as ModuleResource).mModule;
                }
                return new ModuleAdapter(module);
            }
        }

        public IWasteBin GetWasteBinByMri(string mri)
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                // Same configured-only lookup, for waste bins.
                IModularResource modRes = mMriTrie.GetConfiguredResource(mri);
                WasteBin_Type wasteBin = null;
                if (modRes != null && modRes.GetType() == typeof(WasteBinResource))
                {
                    wasteBin = (modRes as WasteBinResource).mWasteBin;
                }
                return new WasteBinAdapter(wasteBin);
            }
        }

        public IWasteBin GetWasteBinByName(string name)
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                // Searches all bins, present or not. The first bin with the name wins, and a miss
                // gives an adapter around null.
                return new WasteBinAdapter(mConfigMain.GetAllWasteBins().FirstOrDefault(wasteBin => wasteBin.name == name));
            }
        }

        public List<IWasteBin> GetAvailableWasteBins()
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                // Available bins only, sorted by name.
                var wastebin = from bin in mConfigMain.GetAvailableWasteBins() orderby bin.name select bin;
                List<IWasteBin> retVal = new List<IWasteBin>();

                foreach (WasteBin_Type wasteBin in wastebin)
                {
                    retVal.Add(new WasteBinAdapter(wasteBin));
                }
                return retVal;
            }
        }

        public IOutputTray GetErrorBin()
        {
            Dus.Trace3("GetErrorBin ");
            using (mActiveObject.Lock())
            {
                // The adapter wraps null when SetErrorBin found no tray.
                return new OutputTrayAdapter(mErrorBin);
            }
        }

        public IOutputTray GetErrorBinForJob(string jobDestination)
        {
            Dus.Trace3("");
            using (mActiveObject.Lock())
            {
                // A job already going to the error bin is redirected to the second choice.
                // Example: error bin A, second C: a job for A gets C, a job for B gets A. With no
                // chosen error bin, mErrorBin.name throws NullReferenceException.
                if (mErrorBin.name == jobDestination)
                {
                    return new OutputTrayAdapter(mSecondBestErrorBin);
                }
                else
                {
                    return new OutputTrayAdapter(mErrorBin);
                }
            }
        }

        public void HandleLicenseExpired()
        {
            Dus.Trace2("Requesting reboot");
            // Requests a restart without confirmation through the client created in OnPri2Connect.
            mSsmClient.ShutdownRequest(Ixvera.IFace.Ssm2i.ShutdownMode.ShutdownModeRestartNoConfirm);
        }

        public MriInfo GetMriInfo(string mri)
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                IModularResource modRes = mMriTrie.GetConfiguredResource(mri);
                // MRIs that are unknown, or known but not configured, both report MriInfoUnknown.
                return (modRes != null) ? modRes.GetMriInfo() : MriInfo.MriInfoUnknown;
            }
        }

        public void SetResource(string mri, bool present)
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Only staged; nothing changes until Commit, which validates and applies all
                // staged entries together.
                mResourceConfig[mri] = present;
            }
        }

        public void SetScannerType(Scanner scannerType)
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Staged under the lock; Commit resets it to color afterwards.
                mScannerType = scannerType;
            }
        }

        public void SetDuotray(string mri, bool duotray)
        {
            Dus.Trace2("");
            using (mActiveObject.Lock())
            {
                // Staged like SetResource; Commit writes it only if it differs from the stored
                // flag and only when the commit is not rejected.
                mDuoTrayConfig[mri] = duotray;
            }
        }
    }
}
