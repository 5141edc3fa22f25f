/*
 * Adapts the WSO library's WibuLicenseManager to the config server's license monitor interface.
 * The constructor builds a BindingInfo whose serial number and hardware hash come from the persist
 * client, and that binding is passed to the lookups in GetValidFeature, IsLicenseDonglePresent and
 * GetLicenseNumberFromLicense. Feature queries turn each WSO result into the out-parameters and
 * the true/false answer the caller expects, while SetLicenseFile installs either a single file or
 * a zipped chain of files. A blocking loop waits for WSO events, reloads the license list and
 * raises OnLicenseEvent through the active object. On virtual systems, dongle presence and absent
 * BASE_ features get spoofed answers.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.wso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using Ixvera.IFace.Systemconfig;
using Ixvera.IFace.AO;
using LicenseInfo = Ixvera.Proglibs.wso.LicenseInfo;

namespace Ixvera.Ctlrsvc.Config2
{
    public class WSOLicenseMonitorAbstraction : LicenseMonitorAbstraction
    {
        /// <summary>
        /// Static translation from WSO installation results to the config interface's
        /// LicenseInstallResult; SetLicenseFile reads it with the indexer, which throws
        /// KeyNotFoundException for a result not listed here.
        /// </summary>
        private static readonly IDictionary<LicenseInstallationResult, LicenseInstallResult> mWsoToConfigiInstallationResult = new Dictionary<LicenseInstallationResult, LicenseInstallResult>
        {
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_APPLICABLE,     LicenseInstallResult.applicable },
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_ERROR_IO,       LicenseInstallResult.error_io },
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_INVALID,        LicenseInstallResult.invalid },
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_INTERNAL_ERROR, LicenseInstallResult.internal_error },
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_SUCCESS,        LicenseInstallResult.success },
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_UNKNOWN,        LicenseInstallResult.unknown },
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_VALIDATION_ERROR, LicenseInstallResult.validation_error },
            { LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_INVALID_FORMAT, LicenseInstallResult.invalid_format },
        };

        /// <summary>
        /// Read once in the constructor and used by GetValidFeature; IsLicenseDonglePresent asks
        /// the persist client again on each call instead.
        /// </summary>
        private bool isVirtualSystem;
        private IActiveObject mActiveObject;
        private PersistClient mPersistClient;
        /// <summary>
        /// Binding passed to the license lookups; its serial number and hash are filled through
        /// callbacks set in the constructor.
        /// </summary>
        private BindingInfo mBindingInfo;
        /// <summary>
        /// Every license read, install, user-data write and event wait goes through this one WSO
        /// instance.
        /// </summary>
        private WibuLicenseManager mWso;
        /// <summary>
        /// Raised from WaitForLicenseEvents after each WSO event, scheduled on the active object
        /// rather than on the waiting thread.
        /// </summary>
        public override event EventHandler OnLicenseEvent;

        /// <summary>
        /// Re-reads binding data through BindingInfo and passes on its result; the constructor
        /// calls it once and ignores what it returns.
        /// </summary>
        public override bool UpdateBindingString()
        {
            Dus.Trace2("", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 38, "UpdateBindingString");
            return mBindingInfo.updateBindingInfo();
        }

        /// <summary>
        /// Maps each single ConfigLicenseBindingType flag to its WSO counterpart; GetWsoBindingType
        /// ORs together the entries for every flag set in the persisted value.
        /// </summary>
        Dictionary<ConfigLicenseBindingType, wsoLicenseBindingType> LicenseBindingTypeDictionary = new Dictionary<ConfigLicenseBindingType, wsoLicenseBindingType>()
        {
            { ConfigLicenseBindingType.None, wsoLicenseBindingType.None},
            { ConfigLicenseBindingType.SerialNumber, wsoLicenseBindingType.SerialNumber},
            { ConfigLicenseBindingType.HardwareHash, wsoLicenseBindingType.HardwareHash}
        };



        public WSOLicenseMonitorAbstraction(IActiveObject activeObject) : base()
        {
            mActiveObject = activeObject;
            // The persist client supplies the binding type, serial number, hash, first-boot flag
            // and virtual-system flag read here and in the callbacks.
            mPersistClient = ConfigServer.Instance.GetPersistClient();

            mBindingInfo = new BindingInfo();
            // The callbacks copy the hardware hash and serial number from the persist client into
            // mBindingInfo; they are assigned before UpdateBindingString runs, and the emptiness
            // check below reads the fields they write.
            mBindingInfo.updateHardwareHash = () =>
            {
                Dus.Trace2("", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 49, ".ctor");
                mBindingInfo.hardwareHash = mPersistClient.GetControllerHardwareHash();
            };
            mBindingInfo.updateSerialNumber = () => 
            {
                Dus.Trace2("", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 54, ".ctor");
                mBindingInfo.serialNumber = mPersistClient.GetSerialNumber();
            };

            // Throws if the persisted binding type contains no defined flag (see
            // GetWsoBindingType), so construction fails instead of running with no binding.
            mBindingInfo.bindingType = GetWsoBindingType(mPersistClient.GetProductLicenseBindingType());
            UpdateBindingString();

            // Empty binding data is only logged, and only outside first boot; construction
            // continues either way.
            if (mBindingInfo.bindingType != wsoLicenseBindingType.None)
            {
                if (string.IsNullOrEmpty(mBindingInfo.serialNumber) || string.IsNullOrEmpty(mBindingInfo.hardwareHash))
                {
                    if (!mPersistClient.IsFirstBoot())
                    {
                        Dus.SyslogMessage("Empty binding string but not first boot. Something might be wrong...", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 68, ".ctor");
                    }
                }
            }

            isVirtualSystem = mPersistClient.IsVirtualSystem();
            mWso = new WibuLicenseManager();
            // Loads the WSO license list once at start; WaitForLicenseEvents reloads it after each
            // event.
            mWso.ListAllAvailableLicenses();
        }

        /// <summary>
        /// Looks up the feature's product code with this controller's binding and flattens the WSO
        /// result into the out-parameters. It returns true for a valid license and for an absent
        /// BASE_ feature on a virtual system; every other result returns false. errorDetected is
        /// true only for a result not handled by a named case, which also blanks the serial number
        /// and sets the notice to RESALE.
        /// </summary>
        public override bool GetValidFeature(FeatureInfo featureInfo, out bool errorDetected, out string serialNumber, out string noticeText, out long daysLeft, out bool isCounter, out bool isExpirable, out int counterValue, out LicenseActivationState activationState)
        {
            Dus.Trace2("GetValidFeature : " + featureInfo.FeatureName + " - " + featureInfo.ProductCode, "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 81, "GetValidFeature");
            Dus.Trace2("Binding info:", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 82, "GetValidFeature");
            Dus.Trace2($"{mBindingInfo}", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 83, "GetValidFeature");
            // int.Parse throws for a product code that is not a whole number, before WSO is asked.
            int code = int.Parse(featureInfo.ProductCode);

            LicenseInfo licenseInfo = mWso.GetLicenseInfo(code, mBindingInfo);

            switch (licenseInfo.licenseResult)
            {
                case LicenseResult.LICENSE_RESULT_VALID_DEFAULT_SERVER:
                    {
                        Dus.Trace2("Feature valid", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 89, "GetValidFeature");
                        errorDetected = false;
                        serialNumber = mBindingInfo.serialNumber;
                        noticeText = licenseInfo.licenseNotice;
                        if (string.IsNullOrEmpty(noticeText))
                        {
                            noticeText = "NFR";
                            Dus.Trace2("No license notice, defaulting to NFR", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 96, "GetValidFeature");
                        }
                        isCounter = licenseInfo.isCounterLicense;
                        isExpirable = licenseInfo.isExpirableLicense;
                        counterValue = licenseInfo.licenseCounterValue;

                        // userData holds the text written by SetLicenseActivationState, so
                        // "Active" parses back to LicenseActivationState.Active; null, empty or
                        // unknown text gives None. Enum.TryParse also accepts numeric text, so "2"
                        // gives Active as well.
                        if (Enum.TryParse(licenseInfo.userData, out activationState))
                        {
                            Dus.Trace2("Activation state retrieved", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 103, "GetValidFeature");
                        }
                        else
                        {
                            Dus.Trace2("No activation state found", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 107, "GetValidFeature");
                            activationState = LicenseActivationState.None;
                        }

                        // Non-expirable licenses report 0 days left; expirable ones use
                        // GetRemainingDays, which also yields 0 once the date has passed.
                        if (licenseInfo.isExpirableLicense)
                        {
                            daysLeft = GetRemainingDays(licenseInfo.licenseExpirationDate);
                        }
                        else
                        {
                            daysLeft = 0;
                        }
                        return true;
                    }
                // Absent licenses return false, except that on a virtual system any BASE_ feature
                // is reported valid and expirable with a fixed 42 days left; all other outputs
                // keep the absent defaults set just above.
                case LicenseResult.LICENSE_RESULT_ABSENT:
                    {
                        Dus.Trace2("Feature absent", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 117, "GetValidFeature");
                        errorDetected = false;
                        serialNumber = mBindingInfo.serialNumber;
                        noticeText = "NFR";
                        daysLeft = 0;
                        isCounter = false;
                        isExpirable = false;
                        counterValue = 0;
                        activationState = LicenseActivationState.None;
                        if (isVirtualSystem && featureInfo.FeatureName.StartsWith("BASE_"))
                        {
                            Dus.Trace2($"Spoofing {featureInfo.FeatureName} for virtual system", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 129, "GetValidFeature");
                            isExpirable = true;
                            daysLeft = 42;
                            return true;
                        }
                        return false;
                    }
                // RESALE keeps the notice and the license's counter and expiry flags, but reports
                // zero days, a zero count and no activation state, and returns false.
                case LicenseResult.LICENSE_RESULT_RESALE:
                    {
                        Dus.Trace2("Feature expired", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 136, "GetValidFeature");
                        errorDetected = false;
                        serialNumber = mBindingInfo.serialNumber;
                        noticeText = licenseInfo.licenseNotice;
                        if (string.IsNullOrEmpty(noticeText))
                        {
                            noticeText = "NFR";
                            Dus.Trace2("No license notice, defaulting to RESALE", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 143, "GetValidFeature");
                        }
                        daysLeft = 0;
                        isCounter = licenseInfo.isCounterLicense;
                        isExpirable = licenseInfo.isExpirableLicense;
                        counterValue = 0;
                        activationState = LicenseActivationState.None;
                        return false;
                    }
                // To the caller, an invalid license looks the same as an absent one, but there is
                // no virtual-system exception.
                case LicenseResult.LICENSE_RESULT_INVALID:
                    {
                        Dus.Trace2("Invalid feature", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 152, "GetValidFeature");
                        errorDetected = false;
                        serialNumber = mBindingInfo.serialNumber;
                        noticeText = "NFR";
                        daysLeft = 0;
                        isCounter = false;
                        isExpirable = false;
                        counterValue = 0;
                        activationState = LicenseActivationState.None;
                        return false;
                    }
                default:
                    {
                        Dus.Trace2("Something went wrong...", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 164, "GetValidFeature");
                        errorDetected = true;
                        serialNumber = string.Empty;
                        noticeText = "RESALE";
                        daysLeft = 0;
                        isCounter = false;
                        isExpirable = false;
                        counterValue = 0;
                        activationState = LicenseActivationState.None;
                        return false;
                    }
            }
        }

        /// <summary>
        /// Installs either a single license file or a zip of sequential license files, and returns
        /// error_io when the path does not exist. For a zip, the newest file (last by name) is
        /// tried first. If WSO rejects it only as INVALID_FORMAT, the method walks back to the
        /// newest earlier file that WSO does not reject that way, then applies every later file in
        /// order.
        /// </summary>
        public override LicenseInstallResult SetLicenseFile(string licenseFile)
        {
            Dus.Trace2("SetLicenseFile " + licenseFile, "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 180, "SetLicenseFile");
            if (File.Exists(licenseFile))
            {
                List<string> licenseFiles = new List<string>();
                // Extraction folder under the OCETEMP environment variable; it is emptied first so
                // that files left by an earlier call do not join this call's list.
                string tmpPath = Environment.GetEnvironmentVariable("OCETEMP")+Path.DirectorySeparatorChar+"ctlrsvc"+Path.DirectorySeparatorChar+"licensesTmp";
                if (Directory.Exists(tmpPath))
                {
                    Directory.Delete(tmpPath, true);
                }

                // .zip file
                if (Ionic.Zip.ZipFile.IsZipFile(licenseFile))
                {
                    Dus.Trace2("Received a zip file", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 193, "SetLicenseFile");
                    if (Ionic.Zip.ZipFile.CheckZip(licenseFile))
                    {
                        Dus.Trace2("Zip file is correct", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 196, "SetLicenseFile");
                        var zip = Ionic.Zip.ZipFile.Read(licenseFile);
                        zip.ExtractAll(tmpPath);

                        // Only files directly in the folder are listed, and sorting them by name
                        // makes the last entry the one treated as newest.
                        licenseFiles = Directory.GetFiles(tmpPath).ToList();
                        licenseFiles.Sort((x, y) => string.Compare(x, y));
                        Dus.Trace2(licenseFiles.Count + " license files found", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 203, "SetLicenseFile");
                    }
                }
                else
                {
                    licenseFiles.Add(licenseFile);
                }

                LicenseInstallResult ret = LicenseInstallResult.unknown;
                // The last file is tried first; for a plain file it is the only one.
                LicenseInstallationResult wsoRet = mWso.SetWibuLicense(licenseFiles.Last());
                bool shouldStop = false;

                switch (wsoRet)
                {
                    case LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_SUCCESS:
                    case LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_APPLICABLE:
                        ret = mWsoToConfigiInstallationResult[wsoRet];
                        shouldStop = true;
                        break;
                    // INVALID_FORMAT on a zip with more than one file falls through to the search
                    // below; for a single file it is returned as the result.
                    case LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_INVALID_FORMAT:
                        if (licenseFiles.Count > 1)
                        {
                            shouldStop = false;
                        }
                        else
                        {
                            shouldStop = true;
                            ret = mWsoToConfigiInstallationResult[wsoRet];
                        }
                        break;
                    default:
                        ret = mWsoToConfigiInstallationResult[wsoRet];
                        shouldStop = true;
                        break;
                }

                if (shouldStop)
                {
                    Dus.Trace2(string.Format("License install done: {0}", ret), "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 258, "SetLicenseFile");
                    return ret;
                }

                // Last one was not applicable: try to find an applicable one
                List<string> reversedList = licenseFiles.GetRange(0, licenseFiles.Count - 1);
                // Worked example: a zip holds A, B and C, and C gives INVALID_FORMAT. Candidates
                // are tried as B, then A; if B also gives INVALID_FORMAT and A succeeds, index
                // becomes 0, and B and then C are applied in that order below.
                int index = -1;

                // Most recent are at the end of the list, reverse it
                reversedList.Reverse();

                // Search for an applicable one
                foreach (string file in reversedList)
                {
                    // Each attempt really calls SetWibuLicense, so the first file that does not
                    // give INVALID_FORMAT ends the search, whatever its result.
                    wsoRet = mWso.SetWibuLicense(file);
                    Dus.Trace2(string.Format("{0} : {1}", file, wsoRet), "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 270, "SetLicenseFile");
                    if (wsoRet != LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_INVALID_FORMAT)
                    {
                        index = licenseFiles.FindIndex(x => x == file);
                        break;
                    }
                }

                // Only SUCCESS continues. APPLICABLE or any error from the file that stopped the
                // search, or a search where every file gave INVALID_FORMAT, returns the fixed code
                // 8 cast to LicenseInstallResult.
                if (wsoRet == LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_SUCCESS)
                {
                    Dus.Trace2(string.Format("First applicable license found: ({0})", index), "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 280, "SetLicenseFile");
                }
                else
                {
                    Dus.Trace2("Failed to find an applicable license update.", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 284, "SetLicenseFile");
                    // if the last update was not successful, report the failure.
                    return (LicenseInstallResult)8;
                }

                // The files after the one that succeeded, up to and including the last file that
                // was rejected at first, are applied oldest first; any result other than SUCCESS
                // returns code 8.
                List<string> applicableList = licenseFiles.GetRange(index + 1, licenseFiles.Count - (index + 1));

                foreach (var file in applicableList)
                {
                    Dus.Trace2(string.Format("Applying {0}", file), "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 292, "SetLicenseFile");
                    wsoRet = mWso.SetWibuLicense(file);
                    if (wsoRet != LicenseInstallationResult.LICENSE_INSTALLATION_RESULT_SUCCESS)
                    {
                        Dus.Trace2("=> Failed", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 296, "SetLicenseFile");
                        return (LicenseInstallResult)8;
                    }
                }

                // Reached only when every applied file returned SUCCESS; the temp folder is
                // removed here, and other return paths leave it for the next call to clear.
                ret = mWsoToConfigiInstallationResult[wsoRet];

                // Clean tmp file directory
                if (Directory.Exists(tmpPath))
                {
                    Directory.Delete(tmpPath, true);
                }

                return ret;
            }
            return LicenseInstallResult.error_io;
        }

        /// <summary>
        /// Always true for this implementation, whatever is installed.
        /// </summary>
        internal override bool LicenseFileExists()
        {
            return true;
        }

        /// <summary>
        /// Has WSO write context files into folder with a WibuTemp- prefix, then renames each to
        /// drop the prefix, so WibuTemp-X.WibuCmRac becomes X.WibuCmRac, overwriting an older file
        /// of that name without a backup. fileList holds bare file names on success and is null
        /// when WSO reports failure.
        /// </summary>
        public override bool GetContextFiles(string folder, out List<string> fileList)
        {
            Directory.CreateDirectory(folder);

            // Leftover prefixed files from an earlier run are deleted first, so only files from
            // this WSO call are renamed and listed.
            var oldTempFiles = Directory.GetFiles(folder, "WibuTemp-*.WibuCmRac");
            foreach (var file in oldTempFiles)
            {
                File.Delete(file);
            }

            if (mWso.GetWibuContextFiles(folder, "WibuTemp-"))
            {
                fileList = new List<string>();

                var contextFiles = Directory.GetFiles(folder, "WibuTemp-*.WibuCmRac");

                foreach (var contextFile in contextFiles)
                {
                    var destContextFile = contextFile.Replace("WibuTemp-", "");

                    Dus.Trace2($"File: {contextFile}", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 340, "GetContextFiles");

                    // File.Move throws if the target exists, so an existing file is overwritten
                    // with File.Replace instead.
                    if (!File.Exists(destContextFile))
                    {
                        File.Move(contextFile, destContextFile);
                    }
                    else
                    {
                        File.Replace(contextFile, destContextFile, null);
                    }
                    fileList.Add(Path.GetFileName(destContextFile));
                }

                Dus.Trace2($"{fileList.Count} Context files successfully created at {folder}", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 351, "GetContextFiles");
                return true;
            }
            Dus.Trace2("Context file not created", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 356, "GetContextFiles");
            fileList = null;
            return false;
        }

        /// <summary>
        /// Returns WSO's counter for the product code. If the code is not an integer, TryParse
        /// leaves it at 0 and Dus.Assert is handed false.
        /// </summary>
        public override int GetCounterValue(FeatureInfo productFeatureInfo)
        {
            Dus.Assert(int.TryParse(productFeatureInfo.ProductCode, out int code), "ProductCode is not an int", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 366, "GetCounterValue");

            bool result;
            int value = mWso.GetLicenseCounterValue(code, out result);
            Dus.Trace2("Counter :" + productFeatureInfo.FeatureName + " - Value :" + value, "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 368, "GetCounterValue");

            return value;
        }

        /// <summary>
        /// Whole days until the date, truncated: an expiry 2.9 days ahead gives 2, one less than a
        /// day ahead gives 0, and any date already past gives 0.
        /// </summary>
        private int GetRemainingDays(DateTime date)
        {
            if (date >= DateTime.Now)
            {
                return (int)(date - DateTime.Now).TotalDays;
            }
            return 0;
        }

        /// <summary>
        /// Uses the defaults of GetContainerIdFromProductCode: no controller binding, and a single
        /// empty dongle may be returned.
        /// </summary>
        public override string GetContainerId(FeatureInfo featureInfo)
        {
            return GetContainerIdFromProductCode(featureInfo.ProductCode);
        }

        /// <summary>
        /// Returns only the hardware hash, never the serial number; a null hash becomes an empty
        /// string, so callers always get a string.
        /// </summary>
        public override string GetBindingString()
        {
            if (mBindingInfo.hardwareHash != null)
            {
                return mBindingInfo.hardwareHash;
            }
            return string.Empty;
        }

        /// <summary>
        /// Never returns: each pass blocks in WaitForWibuEvents, reloads the license list,
        /// schedules OnLicenseEvent on the active object and sleeps 100 ms, so it needs a thread of
        /// its own.
        /// </summary>
        public override void WaitForLicenseEvents()
        {
            while (true)
            {
                WibuEvent wibuEvent = mWso.WaitForWibuEvents();
                Dus.Trace2($"Received {wibuEvent} from wso", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 402, "WaitForLicenseEvents");
                
                // refresh list of licenses
                mWso.ListAllAvailableLicenses();

                // Nothing is scheduled when no handler is subscribed; handlers run later through
                // the active object, not on this thread.
                if (OnLicenseEvent != null)
                {
                    mActiveObject.Schedule(() =>
                    {
                        OnLicenseEvent.Invoke(this, EventArgs.Empty);
                    });
                }
                
                // The pause limits how fast back-to-back events are handled.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Translates a persisted flag combination one flag at a time. Example: SerialNumber |
        /// HardwareHash (6) matches SerialNumber (2) and HardwareHash (4) but not None (1), giving
        /// the OR of their two WSO values. A value with no defined flag, such as 0 or 8, leaves the
        /// result at zero, which is logged as fatal and thrown.
        /// </summary>
        private wsoLicenseBindingType GetWsoBindingType(ConfigLicenseBindingType bindingType)
        {
            wsoLicenseBindingType wsoBindingType = 0;

            // Because None is 1 rather than 0, it matches only when its bit is set, not for every
            // input.
            foreach(ConfigLicenseBindingType value in Enum.GetValues(typeof(ConfigLicenseBindingType)))
            {
                if ((bindingType & value) == value){
                    wsoBindingType |= LicenseBindingTypeDictionary[value];
                }
            }

            if (wsoBindingType == 0)
            {
                Dus.Fatal($"Invalid license binding type : {bindingType}", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 434, "GetWsoBindingType");
                throw new Exception();
            }

            return wsoBindingType;
        }

        /// <summary>
        /// Stores the state's name, such as "Inactive", as the product item's user data, where
        /// GetValidFeature reads it back. uint.Parse throws on a non-numeric or negative product
        /// code; true means WSO reported success.
        /// </summary>
        public override bool SetLicenseActivationState(FeatureInfo featureInfo, LicenseActivationState activationState)
        {
            Dus.Trace2("", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 442, "SetLicenseActivationState");
            var ret = mWso.WriteToProductItemUserData(uint.Parse(featureInfo.ProductCode), activationState.ToString());
            Dus.Trace2("WriteToProductItemUserData returned : " + ret.ToString(), "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 445, "SetLicenseActivationState");
            return ret == ProductItemAccessResult.PRODUCT_ITEM_ACCESS_RESULT_SUCCESS;
        }

        public override bool IsLicenseDonglePresent(FeatureInfo featureInfo)
        {
            // Most of the time, if the virtual system is using a simulated system id, it should have a dongle with fake licences on it.
            // However, for circuits where the system is just started without any file, a simulated closed system id can be used.
            // In these case, the system id will match a corresponding wibu key.
            // If we don't find any wibu key nor license, we already end up with dongle invalid, so we don't need to do extra tests 
            // besides just making sure it does not break anything. So...
            if (mPersistClient.IsVirtualSystem())
            {
                Dus.Trace2("Spoofing dongle presence for closed virtual simulated systems", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 454, "IsLicenseDonglePresent");
                return true;
            }

            // Outside virtual systems, any result other than ABSENT counts as present, so invalid
            // or RESALE licenses still report a dongle.
            LicenseInfo licenseInfo = mWso.GetLicenseInfo(int.Parse(featureInfo.ProductCode), mBindingInfo );
            return licenseInfo.licenseResult != LicenseResult.LICENSE_RESULT_ABSENT;
        }

        /// <summary>
        /// dongleIDs is always a new list that WSO fills. NOT_FOUND counts as success with the list
        /// as WSO left it, while the error results and any unlisted result return false.
        /// </summary>
        public override bool GetEmptyContainers(out List<string> dongleIDs)
        {
            dongleIDs = new List<string>();

            switch (mWso.GetEmptyIxveraDonglesPresent(ref dongleIDs))
            {
                case GetEmptyDonglesResult.GET_EMPTY_DONGLES_RESULT_ERROR_AMBIGUOUS:
                case GetEmptyDonglesResult.GET_EMPTY_DONGLES_RESULT_ERROR_MULTIPLE_EMPTY_DONGLES:
                case GetEmptyDonglesResult.GET_EMPTY_DONGLES_RESULT_SERIAL_NUMBER_NOT_DEFINED:
                    {
                        return false;
                    }
                case GetEmptyDonglesResult.GET_EMPTY_DONGLES_RESULT_NOT_FOUND:
                case GetEmptyDonglesResult.GET_EMPTY_DONGLES_RESULT_SUCCESS:
                    {
                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Queries with this controller's binding and copies licenseNumber whatever the lookup
        /// result was.
        /// </summary>
        public override void GetLicenseNumberFromLicense(FeatureInfo featureInfo, out string licenseNumber)
        {
            LicenseInfo licenseInfo = mWso.GetLicenseInfo(int.Parse(featureInfo.ProductCode), mBindingInfo );
            licenseNumber = licenseInfo.licenseNumber;
        }

        /// <summary>
        /// Finds the dongle ID that holds a product code, in up to three steps: a lookup with the
        /// controller binding or with none, a retry with no binding, and, if enabled, a single
        /// empty dongle. Valid and RESALE results both count as found. It returns an empty string
        /// when nothing qualifies, for example when no license matches and two empty dongles are
        /// present.
        /// </summary>
        public override string GetContainerIdFromProductCode(string productCode, bool useLicenseBindingInfo = false, bool acceptEmptyDongles = true)
        {
            Dus.Trace2($"Retrieving container ID for product code {productCode}", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 486, "GetContainerIdFromProductCode");

            BindingInfo bindingInfo = null;
            if (useLicenseBindingInfo)
            {
                bindingInfo = mBindingInfo;
            }
            else
            {
                bindingInfo = new BindingInfo()
                {
                    bindingType = wsoLicenseBindingType.None // Ignore dongle binding
                };
            }
            string serialNumber = string.Empty;

            // Strict search first
            // Empty dongles are considered as well, special case is managed outside to see if it can be used or not
            LicenseInfo licenseInfo = mWso.GetLicenseInfo(int.Parse(productCode), bindingInfo, true);

            if (licenseInfo.licenseResult == LicenseResult.LICENSE_RESULT_VALID_DEFAULT_SERVER || 
                licenseInfo.licenseResult == LicenseResult.LICENSE_RESULT_RESALE)
            {
                Dus.Trace2($"Dongle with product code {productCode} found : {licenseInfo.dongleId}", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 506, "GetContainerIdFromProductCode");
                // A hit on the first lookup returns at once and skips the empty-dongle search.
                return licenseInfo.dongleId;
            }
            else
            {
                // If strict search failed: try to find any license with the specified product code, regardless of the binding (use case: diskless systems)
                if (bindingInfo != null)
                {
                    Dus.Trace2($"No dongle with product code {productCode} found. Trying again without binding...", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 513, "GetContainerIdFromProductCode");
                    // The retry always drops binding; its dongle ID goes into serialNumber, so the
                    // empty-dongle search below is skipped when that ID is non-empty.
                    licenseInfo = mWso.GetLicenseInfo(int.Parse(productCode), new BindingInfo() { bindingType = wsoLicenseBindingType.None }, true);

                    if (licenseInfo.licenseResult == LicenseResult.LICENSE_RESULT_VALID_DEFAULT_SERVER ||
                        licenseInfo.licenseResult == LicenseResult.LICENSE_RESULT_RESALE)
                    {
                        if (licenseInfo.licenseResult == LicenseResult.LICENSE_RESULT_RESALE)
                        {
                            Dus.Trace2("Dongle with expired license found.", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 525, "GetContainerIdFromProductCode");

                        }
                        serialNumber = licenseInfo.dongleId;
                    }
                }
            }


            if (string.IsNullOrEmpty(serialNumber))
            {
                Dus.Trace2($"No dongle with product code {productCode}found", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 532, "GetContainerIdFromProductCode");
                if (acceptEmptyDongles)
                {
                    Dus.Trace2("Looking for an empty dongle...", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 535, "GetContainerIdFromProductCode");

                    List<string> emptyDongles;
                    // An empty dongle is accepted only when exactly one is found; zero or several
                    // leave serialNumber empty, as does a failure of GetEmptyContainers.
                    if (GetEmptyContainers(out emptyDongles))
                    {
                        if (emptyDongles.Count == 1)
                        {
                            serialNumber = emptyDongles.First();
                            Dus.Trace2($"Potential dongle found (empty) : {serialNumber}", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 542, "GetContainerIdFromProductCode");
                        }
                        else
                        {
                            Dus.Trace2($"Cannot determine license dongle ID: {emptyDongles.Count} empty dongles found", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 546, "GetContainerIdFromProductCode");
                        }
                    }
                    else
                    {
                        Dus.Trace2($"Failed to find any empty dongles", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 551, "GetContainerIdFromProductCode");
                        serialNumber = string.Empty;
                    }
                }
                else
                {
                    Dus.Trace2("Not looking for empty dongles. No dongle found.", "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\WSOLicenseMonitorAbstraction.cs", 557, "GetContainerIdFromProductCode");
                }
            }

            return serialNumber;
        }
    }
}
// vim: set et ts=4 sw=4:
