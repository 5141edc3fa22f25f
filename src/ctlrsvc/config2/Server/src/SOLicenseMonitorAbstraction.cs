/*
 * Implements the license monitor on top of a native license library, reached through the nested So
 * class, and adds a file-based way to install a new license file. GetValidFeature takes one handle
 * through init, host-id trace, checkout, notice, serial number, days left and check-in, and each
 * later stage runs only while no earlier stage has set errorOccurred. On a virtual system, which
 * the constructor reads once from the persist client, one specific host-failure message is
 * overruled at several stages, and expiry data is fixed instead of queried. SetLicenseFile
 * validates, backs up, copies and, if the copy fails, restores the license file while holding the
 * active object's lock. The remaining overrides return empty, false or zero values.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    using Ixvera.IFace.AO;
    using Ixvera.IFace.Systemconfig;
    using Ixvera.Proglibs.Dus;

    /// <summary>
    /// Class that presents a very simple implementation for the license management for SO.
    /// </summary>
    /// <remarks>
    /// On SO licensing is really simple and not all functionalities used on NT are really needed.
    /// </remarks>
    internal class SOLicenseMonitorAbstraction : LicenseMonitorAbstraction
    {
        #region Private Variable
        /// <summary>
        /// Within the code shown, only the constructor uses this client, to learn whether the
        /// system is virtual.
        /// </summary>
        readonly PersistClient mPersistClient;

        /// <summary>
        /// Configuration server active object.
        /// </summary>
        readonly IActiveObject mActiveObject;
        /// <summary>
        /// Set once in the constructor. When true, GetValidFeature accepts the "l_host failure
        /// code" message at the checkout, notice and serial-number stages and skips the days-left
        /// query.
        /// </summary>
        private bool isVirtualSystem = false;


        #endregion

        #region Public events
        /// <summary>
        /// The accessors store nothing, so handlers added to this event are discarded and removing
        /// them has no effect.
        /// </summary>
        public override event EventHandler OnLicenseEvent
        {
            add
            {
            }
            remove
            {
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public SOLicenseMonitorAbstraction(IActiveObject activeObject)
        {
            // ConfigServer.Instance must already supply a persist client when this object is
            // built, because the virtual-system flag is read only here and is not refreshed later.
            this.mPersistClient = ConfigServer.Instance.GetPersistClient();
            this.mActiveObject = activeObject;

            this.isVirtualSystem = this.mPersistClient.IsVirtualSystem();
        }
        #endregion

        #region Public (inherited) Methods
        /// <summary>
        /// Returns false when init fails, or when the query fails with a message exactly equal to
        /// "Can't find license file". Any other query failure, and any successful query, counts as
        /// an existing file.
        /// </summary>
        internal override bool LicenseFileExists()
        {
            int LMhandle = 0;
            IntPtr LIB_message;
            LIB_message = new IntPtr();

            int nReturn = So.LicenseInit(ref LMhandle, ref LIB_message);
            // Each native message is read as an ANSI string right after its call, because the same
            // pointer variable is passed again to the next call.
            String osBuffer = Marshal.PtrToStringAnsi(LIB_message);
            if (nReturn == 0)
            {
                int LM_canUse = 0;
                // Uses the handle returned by init. Only the return code and message are examined;
                // the authorization value written into LM_canUse is not used.
                int nRet = So.LicenseQuery(LMhandle, "PDL_SRA_PCL5_VP6000", ref LM_canUse, ref LIB_message);
                osBuffer = Marshal.PtrToStringAnsi(LIB_message);
                if (nRet != 0)
                {
                    if (osBuffer != "Can't find license file")
                    {
                        // license error OTHER than no license file -> use trial license, flow must be the same!
                        return true;
                    }
                    else
                    {
                        // no license file at all -> cannot use trial license
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Get the state for the feature
        /// </summary>
        public override bool GetValidFeature(FeatureInfo featureInfo, out bool errorDetected, out String serialNumber, out String noticeText, out long daysLeft, out bool isCounter, out bool isExpirable, out int counterValue, out LicenseActivationState activationState)
        {
            // isValid becomes true only at checkout, either when the feature is authorized or
            // through the virtual-system overrule, and no later stage resets it. The return value
            // can therefore be true while errorDetected is also true, so callers need to read
            // both.
            bool isValid = false;
            bool errorOccurred = false;
            bool checkout = false;

            int LMcanUse = 0;
            String serialNumberInternal = "";
            String noticeTextInternal = "";
            String ocemgrdError = "";
            Int64 daysleftInternal = 0;
            int LMhandle = 0;

            activationState = LicenseActivationState.None;

            // errorDetected stays true unless every counted stage succeeds; the block near the end
            // of the method is the only place that clears it.
            errorDetected = true;

            // initialize return values and local variables
            serialNumber = "";
            noticeText = "";
            daysLeft = 0;

            if (!errorOccurred)
            {
                IntPtr LIB_message;
                LIB_message = new IntPtr();

                // LMhandle from init is passed to every later native call in this method. If init
                // fails, errorOccurred is set, and all stages after it, check-in included, are
                // skipped.
                int nReturn = So.LicenseInit(ref LMhandle, ref LIB_message);
                ocemgrdError = Marshal.PtrToStringAnsi(LIB_message);

                if (nReturn != 0)
                {
                    Dus.Trace2("Error in license init: " + ocemgrdError);
                    errorOccurred = true;
                }
            }

            // hostid read thing, for debugging only, no actual use
            if (!errorOccurred)
            {
                StringBuilder LM_hostid = new StringBuilder(128);
                IntPtr LIB_message2;
                LIB_message2 = new IntPtr();

                // A failure here is only traced and never sets errorOccurred. The size passed is
                // 127 against a StringBuilder capacity of 128, the same pattern the notice and
                // serial-number reads use.
                int nReturn = So.LicenseGetHostid(LM_hostid, 127, ref LIB_message2);
                ocemgrdError = Marshal.PtrToStringAnsi(LIB_message2);
                String hostid = LM_hostid.ToString();
                if (nReturn != 0)
                {
                    Dus.Trace2("Hostid could not be read, reason " + ocemgrdError);
                }
                else
                {
                    Dus.Trace2("Hostid is: " + hostid);
                }
            }

            // get errors when no license file is available by default
            if (!errorOccurred)
            {

                IntPtr LIB_message;
                LIB_message = new IntPtr();

                int nReturn = So.LicenseCheckout(LMhandle, featureInfo.FeatureName, ref LMcanUse, ref LIB_message);
                ocemgrdError = Marshal.PtrToStringAnsi(LIB_message);
                // The flag is set before the return code is checked, so check-in runs later even
                // when checkout failed.
                checkout = true;

                // Only a nonzero code at or below -1000000 takes the error branch. For example,
                // -1000005 does, while 0 or -5 fall through to the LMcanUse test, where any value
                // other than 1 is a failure.
                if (nReturn != 0 && nReturn <= -1000000)
                {
                    Dus.Trace2("Error in license checkout: Feature " + featureInfo.FeatureName + " is not authorized, reason " + ocemgrdError);

                    // On a virtual system this exact message is overruled and the feature is
                    // counted as valid. Any other message, or the same message on a physical
                    // system, stops the later stages.
                    if (isVirtualSystem && ocemgrdError == "l_host failure code")
                    {
                        Dus.Trace2("Overruled Error in license checkout: Feature " + featureInfo.FeatureName + " is not authorized, reason " + ocemgrdError + ". Because the system runs virtual.");
                        isValid = true;
                    }
                    else
                    {
                        errorOccurred = true;
                    }
                }
                else
                {
                    if (LMcanUse != 1)
                    {
                        Dus.Trace2("Feature " + featureInfo.FeatureName + " is not authorized, reason " + ocemgrdError);
                        errorOccurred = true;
                    }
                    else
                    {
                        Dus.Trace2("\t Feature " + featureInfo.FeatureName + " is authorized.");
                        isValid = true;
                    }
                }
            }

            // read license notice for the linux specific licenses
            if (!errorOccurred)
            {
                StringBuilder LMnoticetype = new StringBuilder(128);
                IntPtr LIB_message;
                LIB_message = new IntPtr();

                // Reads the notice text into a 128-character buffer. On success the text is
                // returned later as noticeText.
                int nReturn = So.LicenseGetNotice(LMhandle, LMnoticetype, 127, ref LIB_message);
                ocemgrdError = Marshal.PtrToStringAnsi(LIB_message);
                noticeTextInternal = LMnoticetype.ToString();
                if (nReturn != 0)
                {
                    Dus.Trace2("Type of license notice of feature " + featureInfo.FeatureName + " could not be read, reason " + ocemgrdError);

                    if (isVirtualSystem && ocemgrdError == "l_host failure code")
                    {
                        Dus.Trace2("Overruled Error in Type of license notice of feature " + featureInfo.FeatureName + " could not be read, reason " + ocemgrdError + " Because the system runs virtual.");
                        // Under the virtual-system overrule the notice text is replaced with
                        // "DEMO", whatever the buffer held.
                        noticeTextInternal = "DEMO";
                    }
                    else
                    {
                        errorOccurred = true;
                    }
                }
                else
                {
                    Dus.Trace2("Type of license of feature. " + featureInfo.FeatureName + " is: " + noticeTextInternal);
                }
            }

            // read license SERIALNUMBER for the linux specific licenses
            if (!errorOccurred)
            {
                StringBuilder LMsn = new StringBuilder(128);
                IntPtr LIB_message;
                LIB_message = new IntPtr();

                int nReturn = So.LicenseGetSN(LMhandle, LMsn, 127, ref LIB_message);
                ocemgrdError = Marshal.PtrToStringAnsi(LIB_message);
                // The buffer text is taken even when the call failed. Under the virtual-system
                // overrule, that text is what is returned as the serial number.
                serialNumberInternal = LMsn.ToString();
                if (nReturn != 0)
                {
                    Dus.Trace2("Error in get license number: License number of feature " + featureInfo.FeatureName + " could not be read, reason " + ocemgrdError);

                    if (isVirtualSystem && ocemgrdError == "l_host failure code")
                    {
                        Dus.Trace2("Overruled Error in get license number: License number of feature " + featureInfo.FeatureName + " could not be read, reason " + ocemgrdError + ". Because the system runs virtual.");
                    }
                    else
                    {
                        errorOccurred = true;
                    }
                }
                else
                {
                    Dus.Trace2("License number of feature. " + featureInfo.FeatureName + " is: " + serialNumberInternal);
                }
            }

            // isExpirable is an out parameter and must be assigned on every path. A physical
            // system starts it at false and sets it only after a successful days-left query; a
            // virtual system never calls the query.
            if (!isVirtualSystem)
            {
                isExpirable = false;
                // read days left license for the linux specific licenses
                if (!errorOccurred)
                {
                    IntPtr LIB_message;
                    LIB_message = new IntPtr();

                    int nReturn = So.LicenseGetDaysLeft(LMhandle, ref daysleftInternal, ref LIB_message);
                    ocemgrdError = Marshal.PtrToStringAnsi(LIB_message);
                    if (nReturn != 0)
                    {
                        Dus.Trace2("Error in query for days left: Days left for feature " + featureInfo.FeatureName + " could not be read, reason " + ocemgrdError);
                        errorOccurred = true;
                    }
                    else
                    {
                        Dus.Trace2("Days left for feature " + featureInfo.FeatureName + " is: " + daysleftInternal);

                        // Any value other than So.LICENSE_PERMANENT marks the license as
                        // expirable. An exact match leaves it not expirable, and daysLeft still
                        // returns that value.
                        if (daysleftInternal != So.LICENSE_PERMANENT)
                        {
                            isExpirable = true;
                        }
                        else
                        {
                            Dus.Trace2("License is not expirable.");
                        }
                    }
                }
            }
            else
            {
                // A virtual system always reports 10 days left and an expirable license, whatever
                // the license contains.
                daysleftInternal = 10;
                isExpirable = true;
            }


            // Check In
            if (checkout)
            {
                IntPtr LIB_message;
                LIB_message = new IntPtr();

                // Check-in runs whenever checkout was called, whatever the earlier results were. A
                // failure here is only traced and changes neither errorDetected nor the return
                // value.
                int nReturn = So.LicenseCheckin(LMhandle, ref LIB_message);
                ocemgrdError = Marshal.PtrToStringAnsi(LIB_message);
                if (nReturn != 0)
                {
                    Dus.Trace2("Error while checking in license " + featureInfo.FeatureName);
                }
            }

            // Outputs are copied only when no counted stage failed. Otherwise the caller receives
            // an empty serial number, an empty notice and zero days, even if some of these values
            // were read.
            if (!errorOccurred)
            {
                // Return info
                errorDetected = false;
                serialNumber = serialNumberInternal;
                noticeText = noticeTextInternal;
                daysLeft = daysleftInternal;
            }

            // Counter Column for Factory feature is not used on SO (no longer used on NT either)
            isCounter = false;
            counterValue = 0;

            return isValid;
        }

        /// <summary>
        /// Validation, backup, copy and restore all run inside the using block on
        /// mActiveObject.Lock(). OperationResultOk is returned only if isSuccessful was set inside
        /// that block; an invalid file gives OperationResultInternalFailure.
        /// </summary>
        public override LicenseInstallResult SetLicenseFile(String licenseFile)
        {
            bool isSuccessful = false;

            Dus.Trace3("SetLicenseFile ");

            using (mActiveObject.Lock())
            {
                Dus.Trace2("SetLicenseFile() " + licenseFile);
                String licenseFilePath = "";

                // replace the backslashes by a regular one so comparing of paths is easier
                licenseFilePath = "C:/IXVERA/REPRO/SWOPT/ocelmgrd.lic";
                // The fixed target path already uses forward slashes, so this Replace leaves it
                // unchanged.
                licenseFilePath = licenseFilePath.Replace('\\', '/');
                licenseFile.Replace('\\', '/');

                // check the license file for validity
                if (IsLicenseFileValid(licenseFile))
                {
                    // The current target is moved to a name ending in .backup before the copy, so
                    // RestoreLicenseFile can put it back if copying fails. An invalid file never
                    // reaches this point and leaves the target untouched.
                    BackupLicenseFile(licenseFilePath);

                    if (!IsLicenseFileCopied(licenseFilePath, licenseFile))
                    {
                        // If the copy fails, the backup is moved back before Dus.Fatal is called.
                        RestoreLicenseFile(licenseFilePath);
                        Dus.Fatal("Unable to set license file " + licenseFile);
                    }
                    isSuccessful = true;
                }
                else
                {
                    Dus.Trace1((Dus.SDSMsg)11904 + "license file " + licenseFile + " is not valid");
                }
            }
            if (isSuccessful)
            {
                return LicenseInstallResult.OperationResultOk;
            }
            else
            {
                return LicenseInstallResult.OperationResultInternalFailure;
            }
        }

        /// <summary>
        /// An existing backup is deleted first, because File.Move throws when the destination
        /// already exists. If there is no current target file, nothing is moved and no backup
        /// exists afterwards.
        /// </summary>
        void BackupLicenseFile(String licenseFilePath)
        {
            String Backup = ".backup";
            String licenseFilePathBackup = licenseFilePath + Backup;

            if (File.Exists(licenseFilePath))
            {
                if (File.Exists(licenseFilePathBackup))
                {
                    try
                    {
                        File.Delete(licenseFilePathBackup);
                    }
                    catch (Exception ex)
                    {
                        Dus.Fatal("Unable to remove " + licenseFilePathBackup + ex, Dus.SDSCat.UpdateSoft);
                    }
                }
                try
                {
                    File.Move(licenseFilePath, licenseFilePathBackup);
                }
                catch (Exception ex)
                {
                    Dus.Fatal("Unable to remove " + licenseFilePathBackup + ex, Dus.SDSCat.UpdateSoft);
                }
            }
        }

        /// <summary>
        /// Scans lines from the top. Lines starting with '#', a space or a tab are skipped, the
        /// first line starting with FEATURE ends the scan as valid, and any other line ends it as
        /// invalid, an empty line included. Example: the lines "# note", "" and "FEATURE x" give
        /// false because the empty line is reached first. A file with only comments also gives
        /// false, because no FEATURE line is seen.
        /// </summary>
        bool IsLicenseFileValid(String newLicenseFilePath)
        {
            bool isValid = true;
            bool featureSpotted = false;
            System.IO.StreamReader file = new System.IO.StreamReader(newLicenseFilePath);
            try
            {
                string newLicense;

                while ((newLicense = file.ReadLine()) != null)
                {
                    if (newLicense.StartsWith("#"))
                    {
                        Dus.Trace3("License file " + newLicenseFilePath + " contains comments " + newLicense);
                    }
                    else if (newLicense.StartsWith("FEATURE"))
                    {
                        Dus.Trace3("License file " + newLicenseFilePath + " contains Feature " + newLicense);
                        featureSpotted = true;
                        break;
                    }
                    else if (newLicense.StartsWith(" "))
                    {
                        Dus.Trace3("License file " + newLicenseFilePath + " starts with space " + newLicense);
                    }
                    else if (newLicense.StartsWith("\t"))
                    {
                        Dus.Trace3("License file " + newLicenseFilePath + " starts with tab " + newLicense);
                    }
                    else
                    {
                        Dus.Trace2("License file" + newLicenseFilePath + "contains illegal stuff " + newLicense);
                        isValid = false;
                        break;
                    }
                }
                file.Close();
            }
            catch (Exception ex)
            {
                // When reading throws, the exception goes to Dus.Fatal. If control returns, the
                // flags as set before the exception decide the result.
                Dus.Fatal("Exception: " + ex, Dus.SDSCat.UpdateSoft);
            }

            return isValid && featureSpotted;
        }

        /// <summary>
        /// The current target is deleted first, because File.Copy without overwrite throws when the
        /// destination exists. Only a failed copy returns false; a failed delete is passed to
        /// Dus.Fatal.
        /// </summary>
        bool IsLicenseFileCopied(String currentLicenseFilePath, String newLicenseFilePath)
        {
            bool isCopied = true;

            // remove.license file from destination
            if (File.Exists(currentLicenseFilePath))
            {
                try
                {
                    File.Delete(currentLicenseFilePath);
                }
                catch (Exception ex)
                {
                    Dus.Fatal("Unable to remove " + currentLicenseFilePath + "Exception: " + ex, Dus.SDSCat.UpdateSoft);
                }
            }

            // copy new license file to destination
            try
            {
                File.Copy(newLicenseFilePath, currentLicenseFilePath);
            }
            catch (Exception ex)
            {
                Dus.Trace2("Unable to copy file " + newLicenseFilePath + " to " + currentLicenseFilePath + ": " + ex);
                isCopied = false;
            }

            return isCopied;
        }

        /// <summary>
        /// Removes any file now at the target, then moves the backup back into place. Without a
        /// backup file it only traces, and the target stays as it is.
        /// </summary>
        void RestoreLicenseFile(String licenseFilePath)
        {
            String Backup = ".backup";
            String licenseFilePathBackup = licenseFilePath + Backup;

            if (File.Exists(licenseFilePathBackup))
            {
                // check whether the new license is in place
                if (File.Exists(licenseFilePath))
                {
                    try
                    {
                        File.Delete(licenseFilePath);
                    }
                    catch (Exception ex)
                    {
                        Dus.FatalException(ex);
                    }
                }

                try
                {
                    File.Move(licenseFilePathBackup, licenseFilePath);
                }
                catch (Exception ex)
                {
                    Dus.FatalException(ex);
                }
            }
            else
            {
                Dus.Trace2("No license backup file to restore " + licenseFilePathBackup);
            }
        }

        /// <summary>
        /// This and the members below report no data. GetContextFiles gives a null list, while
        /// GetEmptyContainers gives an empty, non-null one; both return false.
        /// </summary>
        public override bool GetContextFiles(String folder, out List<String> fileList)
        {
            fileList = null;
            return false;
        }

        public override int GetCounterValue(FeatureInfo productFeatureInfo)
        {
            return 0;
        }

        public override String GetContainerId(FeatureInfo featureInfo)
        {
            return (String.Empty);
        }

        public override String GetBindingString()
        {
            return (String.Empty);
        }

        public override void WaitForLicenseEvents()
        {
            return;
        }

        /// <summary>
        /// Activation state is not stored; the call always reports false, and GetValidFeature
        /// always returns None.
        /// </summary>
        public override bool SetLicenseActivationState(FeatureInfo featureInfo, LicenseActivationState activationState)
        {
            return false;
        }

        public override bool IsLicenseDonglePresent(FeatureInfo featureInfo)
        {
            return false;
        }
        public override bool UpdateBindingString()
        {
            return false;
        }
        public override bool GetEmptyContainers(out List<String> dongleIDs)
        {
            dongleIDs = new List<String>();
            return false;
        }

        public override void GetLicenseNumberFromLicense(FeatureInfo featureInfo, out String licenseNumber)
        {
            licenseNumber = String.Empty;
        }
        
        public override String GetContainerIdFromProductCode(String productCode, bool useLicenseBinding = true, bool acceptEmptyDongles = true)
        {
            return (String.Empty);
        }
        #endregion

        /// <summary>
        /// License interfaces
        /// </summary>
        internal class So
        {
            /// <summary>
            /// Every import uses the C calling convention. Callers treat a return of 0 as success,
            /// and they read the message pointer written to failreason with
            /// Marshal.PtrToStringAnsi.
            /// </summary>
            [DllImport("so.so.dll", EntryPoint = "license_init", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseInit(ref int handle, ref IntPtr failreason);

            [DllImport("so.so.dll", EntryPoint = "license_query", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseQuery(int handle, string featureName, ref int featureAuthorized, ref IntPtr failreason);

            [DllImport("so.so.dll", EntryPoint = "license_checkout", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseCheckout(int handle, string featureName, ref int authorized, ref IntPtr failreason);

            /// <summary>
            /// The StringBuilder is marshalled as a buffer that the native call fills. Callers pass
            /// a size one below its capacity.
            /// </summary>
            [DllImport("so.so.dll", EntryPoint = "license_get_notice", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseGetNotice(int handle, StringBuilder noticeBuffer, int bufferSize, ref IntPtr failreason);

            [DllImport("so.so.dll", EntryPoint = "license_get_sn", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseGetSN(int handle, StringBuilder snBuffer, int bufferSize, ref IntPtr failreason);

            [DllImport("so.so.dll", EntryPoint = "license_get_daysleft", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseGetDaysLeft(int handle, ref Int64 days, ref IntPtr failreason);

            [DllImport("so.so.dll", EntryPoint = "license_checkin", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseCheckin(int handle, ref IntPtr failreason);

            [DllImport("so.so.dll", EntryPoint = "license_get_hostid", CallingConvention = CallingConvention.Cdecl)]
            public static extern int LicenseGetHostid(StringBuilder noticeBuffer, int bufferSize, ref IntPtr failreason);


            /// <summary>
            /// GetValidFeature compares the days-left result with this value, and an exact match is
            /// treated as a non-expiring license.
            /// </summary>
            public static int LICENSE_PERMANENT = 365000;
        }
    }
}
