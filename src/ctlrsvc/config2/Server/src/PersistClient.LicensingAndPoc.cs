/*
 * Reads and writes licensing, Point-of-Care action, self-destruct counter, eKOM account and dongle
 * settings that are kept as resources in the persist tree. The license-name getters walk every
 * child of mResListSoftwareOptions, read its option type, restart flag and feature-name children,
 * and pass them to an AddFeatureInfoIfAvailable overload. That overload keeps only option types
 * found in its mRem2Config* map, and GetFeatureInfo converts each feature. The Point-of-Care and
 * self-destruct methods look their resource up by path in mPersistServerSession on every call,
 * while the license number, license type and eKOM values use the resources held in
 * mResSoftwareOptions and mResSystemConfig. Dongle flags are child resources under
 * RES_LIST_DONGLE, matched on the license name string.
 */
using Ixvera.IFace.Persisti;
using Ixvera.IFace.Systemconfig;
using Ixvera.ctlrsvc.Persist.Core;
using Ixvera.ctlrsvc.Persist.Types;
using Ixvera.Proglibs.Dus;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Ixvera.Ctlrsvc.Config2
{
    public partial class PersistClient
    {
        /// <summary>
        /// Overload for speed licenses; the compiler picks among the three overloads from the key
        /// type of the dictionary the caller passes.
        /// </summary>
        private void AddFeatureInfoIfAvailable(RemOptionTypeEnum option, bool needsRestart, List<IResource> remFeatureNames, ref IDictionary<ConfigSpeedLicense, OptionInfo> data)
        {
            // An option contributes only when both tests pass. Its type must have an entry in the
            // speed map, and it must have at least one feature name. An option with an empty
            // feature list leaves no key at all, rather than a key with an empty list.
            if (mRem2ConfigSpeedMap.ContainsKey(option) && remFeatureNames.Count != 0)
            {
                List<FeatureInfo> features = new List<FeatureInfo>();
                // The features keep the order of the child resources, so the first FeatureInfo in
                // the list matches the first feature-name child.
                foreach (var nameRes in remFeatureNames)
                {
                    var fname = GetFeatureInfo(nameRes);

                    features.Add(fname);
                    Dus.Trace2($"LicenseName. {fname.FeatureName} - {fname.ProductCode}");
                }
                // The map translates the persisted option type into the public license key. The
                // restart flag is stored once for the whole option, not per feature.
                data.Add(mRem2ConfigSpeedMap[option], new OptionInfo {RequiresReboot = needsRestart, featureInfo = features});
            }
        }

        /// <summary>
        /// The result holds one entry per software option whose type maps to a total-counter
        /// license. It is empty when no option matches or when the option list has no children.
        /// </summary>
        public void GetTotalCounterMultiplierLicenseNames(out IDictionary<ConfigTotalCounterLicense, OptionInfo> totalCounterNames)
        {
            totalCounterNames = new Dictionary<ConfigTotalCounterLicense, OptionInfo>();
            List<IResource> listResOptions = mResListSoftwareOptions.GetAllChildResources();
            foreach (IResource res in listResOptions)
            {
                // Despite its name, this holds the option's type code; the overload converts it to
                // RemOptionTypeEnum and uses it as the lookup key into the total-counter map.
                var isEnabled = res.GetIntAttribute(ATTR_OPTION_TYPE);
                // Every option resource is read as having a RES_LIST_SOFTWARE_FEATURE_NAMES child,
                // even options that this method later ignores.
                var remFeatureResources = res.GetChildResource(RES_LIST_SOFTWARE_FEATURE_NAMES).GetAllChildResources();
                var restartexists = res.GetBooleanAttribute(ATTR_NEEDS_RESTART);


                // Options whose type is not in the total-counter map are skipped inside the
                // overload, so this loop needs no filter of its own.
                AddFeatureInfoIfAvailable((RemOptionTypeEnum)isEnabled, restartexists, remFeatureResources, ref totalCounterNames);
            }
        }

        /// <summary>
        /// Overload for total-counter licenses; it works like the speed overload but uses
        /// mRem2ConfigTotalCounterMap.
        /// </summary>
        private void AddFeatureInfoIfAvailable(RemOptionTypeEnum option, bool needsRestart, List<IResource> remFeatureNames, ref IDictionary<ConfigTotalCounterLicense, OptionInfo> data)
        {
            if (mRem2ConfigTotalCounterMap.ContainsKey(option) && remFeatureNames.Count != 0) 
            {
                List<FeatureInfo> features = new List<FeatureInfo>();
                foreach (var nameRes in remFeatureNames)
                {
                    var fname = GetFeatureInfo(nameRes);

                    features.Add(fname);
                    Dus.Trace2($"ConfigTotalCounterLicense. {fname.FeatureName} - {fname.ProductCode}");
                }


                // The caller's Dictionary.Add throws if the key is already present. If two option
                // resources map to the same total-counter license, the second one makes the whole
                // call fail instead of overwriting the first.
                data.Add(mRem2ConfigTotalCounterMap[option], new OptionInfo { RequiresReboot = needsRestart, featureInfo = features });
            }
        }

        /// <summary>
        /// Same walk as the total-counter getter, but the options are filtered through the PDL map,
        /// so each option resource is matched against one map per call.
        /// </summary>
        public void GetPDLLicenseNames(out IDictionary<ConfigPDLLicense, OptionInfo> pdlNames)
        {
            pdlNames = new Dictionary<ConfigPDLLicense, OptionInfo>();
            List<IResource> listResOptions = mResListSoftwareOptions.GetAllChildResources();
            foreach (IResource res in listResOptions)
            {
                var isEnabled = res.GetIntAttribute(ATTR_OPTION_TYPE);
                var remFeatureResources = res.GetChildResource(RES_LIST_SOFTWARE_FEATURE_NAMES).GetAllChildResources();
                var restartexists = res.GetBooleanAttribute(ATTR_NEEDS_RESTART);


                AddFeatureInfoIfAvailable((RemOptionTypeEnum)isEnabled, restartexists, remFeatureResources, ref pdlNames);
            }
        }

        /// <summary>
        /// Overload for PDL licenses; it works like the other two but uses mRem2ConfigPDLMap and
        /// its own trace prefix.
        /// </summary>
        private void AddFeatureInfoIfAvailable(RemOptionTypeEnum option, bool needsRestart, List<IResource> remFeatureNames, ref IDictionary<ConfigPDLLicense, OptionInfo> data)
        {
            if (mRem2ConfigPDLMap.ContainsKey(option) && remFeatureNames.Count != 0) 
            {
                List<FeatureInfo> features = new List<FeatureInfo>();
                foreach (var nameRes in remFeatureNames)
                {
                    var fname = GetFeatureInfo(nameRes);

                    features.Add(fname);
                    Dus.Trace2($"ConfigPDLLicense. {fname.FeatureName} - {fname.ProductCode}");
                }


                // As with the other overloads, a second option mapping to the same PDL key makes
                // Dictionary.Add throw.
                data.Add(mRem2ConfigPDLMap[option], new OptionInfo { RequiresReboot = needsRestart, featureInfo = features });
            }
        }

        /// <summary>
        /// The output stays null when no option has the reset-billing-counters type, or when that
        /// option has no feature names, so callers must check for null.
        /// </summary>
        public void GetResetBillingCountersName(out OptionInfo resetBillingName)
        {
            List<IResource> listResOptions = mResListSoftwareOptions.GetAllChildResources();

            resetBillingName = null;
            bool needsResTart = false;
            foreach (IResource res in listResOptions)
            {
                var isEnabled = (RemOptionTypeEnum)res.GetIntAttribute(ATTR_OPTION_TYPE);
                var remFeatureResources = res.GetChildResource(RES_LIST_SOFTWARE_FEATURE_NAMES).GetAllChildResources();
                // This is read for every option, but it only reaches the result when the option
                // type matches below.
                needsResTart = res.GetBooleanAttribute(ATTR_NEEDS_RESTART);

                if (isEnabled == RemOptionTypeEnum.ROT_OTHER_PRODUCT_OPTIONS_RESET_BILLING_COUNTERS)
                {
                    foreach (var nameRes in remFeatureResources)
                    {
                        // Each pass replaces the previous result, so the last feature name wins.
                        // For example, with two feature children A and B the result holds only B.
                        // If several matching options exist, the last one that has features wins.
                        resetBillingName = new OptionInfo { RequiresReboot = needsResTart, featureInfo = new List<FeatureInfo> {GetFeatureInfo(nameRes)}};
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves Point-of-Care entries.
        /// </summary>
        /// <param name="enabledOnly">True to retrieve only enabled entries.</param>
        /// <returns>The retrieved entries.</returns>
        public List<PocEntry> GetEnabledPocEntries(bool enabledOnly)
        {
            // With enabledOnly false every action is returned, including disabled ones, and each
            // entry's Enabled field shows its state.
            Dus.Trace2($"GetEnabledPocEntries");

            bool success = false;

            List<PocEntry> pocEntries = new List<PocEntry>();

            // The action list is found by path on every call, so changes made through SetPocAction
            // show up in the next read without any cache to refresh.
            IResource resPocActions = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_LIST_KOM_ACTIONS", out success);
            Dus.Assert(success, "RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_LIST_KOM_ACTIONS not found");

            List<IResource> pocActions = resPocActions.GetAllChildResources();

            foreach (IResource res in pocActions)
            {
                if (!enabledOnly || res.GetBooleanAttribute(ATTR_ENABLED))
                {
                    // Each entry starts from its default value, so any field not assigned below
                    // keeps that default.
                    PocEntry pocEntry = default(PocEntry);

                    pocEntry.Id = res.GetIntAttribute(ATTR_ID);
                    pocEntry.Description = res.GetStringAttribute(ATTR_DESCRIPTION_STRING);
                    pocEntry.Enabled = res.GetBooleanAttribute(ATTR_ENABLED);
                    pocEntry.Configurable = res.GetBooleanAttribute(ATTR_CONFIGURABLE);
                    pocEntry.Mri = res.GetStringAttribute(ATTR_MRI_PATH);

                    // Entries are added in the order of the child resources; no sorting or removal
                    // of duplicate ids is done.
                    pocEntries.Add(pocEntry);
                }
            }

            return pocEntries;
        }

        /// <summary>
        /// Retrieves the given Point-of-Care action.
        /// </summary>
        /// <param name="id">The id of the Point-of-Care action.</param>
        /// <param name="pocAction">The retrieved Point-of-Care action parameters.</param>
        /// <returns>True if Point-of-Care action is found.</returns>
        public bool GetPocAction(int id, ref PocAction pocAction)
        {
            // The pocAction argument is changed only when an id matches. On a miss it keeps
            // whatever the caller put in it, and the method returns false.
            Dus.Trace2($"GetPocAction");

            bool success = false;
            bool pocActionFound = false;

            IResource resPocActions = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_LIST_KOM_ACTIONS", out success);
            Dus.Assert(success, "RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_LIST_KOM_ACTIONS not found");

            List<IResource> pocActions = resPocActions.GetAllChildResources();

            foreach (IResource res in pocActions)
            {
                // The loop does not stop at the first match. If two children share an id, the
                // values of the last one are kept.
                if (res.GetIntAttribute(ATTR_ID) == id)
                {
                    pocActionFound = true;

                    // The Mri path that GetEnabledPocEntries fills is not copied into pocAction
                    // here.
                    pocAction.Id = id;
                    pocAction.Description = res.GetStringAttribute(ATTR_DESCRIPTION_STRING);
                    pocAction.Enabled = res.GetBooleanAttribute(ATTR_ENABLED);
                    pocAction.Configurable = res.GetBooleanAttribute(ATTR_CONFIGURABLE);
                }
            }

            return pocActionFound;
        }

        /// <summary>
        /// Enables/disables a Point-of-Care action.
        /// </summary>
        /// <param name="id">The id of the Point-of-Care action to change.</param>
        /// <param name="enable">True to enable; false to disable.</param>
        public void SetPocAction(int id, bool enable)
        {
            // Nothing is reported back. If no child has the given id, the call changes nothing and
            // gives no sign of it.
            bool success = false;
            IResource resPocActions = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_LIST_KOM_ACTIONS", out success);
            Dus.Assert(success, "RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_LIST_KOM_ACTIONS not found");

            foreach (IResource resPocAction in resPocActions.GetAllChildResources())
            {
                // Every child carrying the id is updated, not only the first, so duplicate ids all
                // end up with the same Enabled value.
                if (resPocAction.GetIntAttribute(ATTR_ID) == id)
                {
                    Dus.Assert(resPocAction.HasAttribute(ATTR_ENABLED), "ATTR_ENABLED not found");
                    // This changes only the Enabled attribute and does not check the Configurable
                    // flag that the getters return.
                    resPocAction.SetBooleanAttribute(ATTR_ENABLED, enable);
                }
            }
        }

        /// <summary>
        /// Return if the current license type is flex or code meter like.
        /// </summary>
        /// <returns>Current product license type</returns>
        public ConfigLicenseType GetProductLicenseType()
        {
            Dus.Trace2($"GetProductLicenseType ");

            // The license type is read from the software-options resource held by the client, not
            // looked up by path.
            Dus.Assert(mResSoftwareOptions.HasAttribute(ATTR_PRODUCT_LICENSE_TYPE), "ATTR_PRODUCT_LICENSE_TYPE not found");

            RemProductLicenseTypeEnum productLicenseType = (RemProductLicenseTypeEnum)mResSoftwareOptions.GetIntAttribute(ATTR_PRODUCT_LICENSE_TYPE);
            Dus.Trace2($"GetProductLicenseType: {productLicenseType}");

            // Only FlexLM and Codemeter are mapped. Any other stored value goes to the default
            // branch, so a new enum member needs a case here.
            switch (productLicenseType)
            {
                case RemProductLicenseTypeEnum.FlexLM:
                    return ConfigLicenseType.Flexlm;
                case RemProductLicenseTypeEnum.Codemeter:
                    return ConfigLicenseType.Codemeter;
                default:
                    Dus.Fatal($"Invalid product license type : {productLicenseType}");
                    // The throw means no value is returned for an unknown type, even if Fatal were
                    // to return.
                    throw new System.Exception();
            }
        }
        /// <summary>
        /// Copies the name and product-code strings from one feature-name resource. Every
        /// license-name getter and the reset-billing lookup use it, so a change here affects all of
        /// them.
        /// </summary>
        public FeatureInfo GetFeatureInfo(IResource featureName)
        {
            var feature = featureName.GetStringAttribute(ATTR_FEATURE_NAME);
            var productLicenseId = featureName.GetStringAttribute(ATTR_PRODUCT_CODE);
            var info = new FeatureInfo {FeatureName = feature, ProductCode = productLicenseId };

            return info;
        }

        /// <summary>
        /// Returns the product license binding type the product uses to enforce or lock license.
        /// </summary>
        /// <returns>Current product license binding type</returns>
        public ConfigLicenseBindingType GetProductLicenseBindingType()
        {
            Dus.Trace2($"GetProductLicenseBindingType ");

            Dus.Assert(mResSoftwareOptions.HasAttribute(ATTR_LICENSE_BINDING_TYPE), "ATTR_LICENSE_BINDING_TYPE not found");

            RemLicenseBindingTypeEnum licenseBindingType = (RemLicenseBindingTypeEnum)mResSoftwareOptions.GetIntAttribute(ATTR_LICENSE_BINDING_TYPE);
            Dus.Trace2($"GetProductLicenseBindingType: {licenseBindingType}");

            // Each persisted binding type is translated to a ConfigLicenseBindingType value.
            switch (licenseBindingType)
            {
                case RemLicenseBindingTypeEnum.NoneBinding:
                    return ConfigLicenseBindingType.None;
                case RemLicenseBindingTypeEnum.SerialNumberBinding:
                    return ConfigLicenseBindingType.SerialNumber;
                case RemLicenseBindingTypeEnum.HardwareHashBinding:
                    return ConfigLicenseBindingType.HardwareHash;
                case RemLicenseBindingTypeEnum.SerialNumberAndHardwareHashBinding:
                    // The combined binding is returned as two bits ORed together. A caller that
                    // compares the result with SerialNumber alone gets false in this case and
                    // should test single bits instead, for example with HasFlag.
                    return ConfigLicenseBindingType.SerialNumber | ConfigLicenseBindingType.HardwareHash;
                default:
                    // As in GetProductLicenseType, unknown values are logged as fatal and then
                    // thrown, so no binding type is ever made up.
                    Dus.Fatal($"Invalid license binding type : {licenseBindingType}");
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Set the license number.
        /// </summary>
        /// <param name="licenseNumber">The license number.</param>
        public void SetLicenseNumber(string licenseNumber)
        {
            Dus.Trace2($"");

            Dus.Assert(mResSoftwareOptions.HasAttribute(ATTR_SOFTWARE_LICENSE_NUMBER), "ATTR_SOFTWARE_LICENSE_NUMBER not found");

            // A failed write is only traced. The caller gets no return value and no exception, so
            // it cannot tell whether the number was stored.
            if (!mResSoftwareOptions.SetStringAttribute(ATTR_SOFTWARE_LICENSE_NUMBER, licenseNumber))
            {
                Dus.Trace2("Failed to set license number");
            }
        }

        /// <summary>
        /// Get the license number.
        /// </summary>
        public string GetLicenseNumber()
        {
            Dus.Trace2($"");

            Dus.Assert(mResSoftwareOptions.HasAttribute(ATTR_SOFTWARE_LICENSE_NUMBER), "ATTR_SOFTWARE_LICENSE_NUMBER not found");

            // This reads the same attribute that SetLicenseNumber writes on mResSoftwareOptions.
            return mResSoftwareOptions.GetStringAttribute(ATTR_SOFTWARE_LICENSE_NUMBER);
        }

        /// <summary>
        /// Gets the number of running days.
        /// </summary>
        ///  <returns>The number of running days.</returns>
        public int GetRunningDays()
        {
            Dus.Trace2($"GetRunningDays");

            bool success;
            // All self-destruct values live as attributes of the single RES_SELFDESTRUCT resource,
            // which is found by path on every call.
            IResource resSelfDestruct = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_SELFDESTRUCT", out success);
            Dus.Assert(success, "RES_SELFDESTRUCT not found");

            Dus.Assert(resSelfDestruct.HasAttribute(ATTR_RUNNING_DAYS), "ATTR_RUNNING_DAYS not found");
            // ATTR_RUNNING_DAYS is a separate attribute from the no-backup counter, so the two
            // getters can return different values until SetRunningDays writes both.
            return resSelfDestruct.GetIntAttribute(ATTR_RUNNING_DAYS);
        }

        /// <summary>
        /// Gets the number of running days when there is no backup.
        /// </summary>
        ///  <returns>The number of running days when there is not a valid backup.</returns>
        public int GetRunningDaysNoBackUp()
        {
            Dus.Trace2($"GetRunningDaysNoBackup");

            bool success;
            IResource resSelfDestruct = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_SELFDESTRUCT", out success);
            Dus.Assert(success, "RES_SELFDESTRUCT not found");

            Dus.Assert(resSelfDestruct.HasAttribute(ATTR_RUNNING_DAYS_NO_BACKUP), "ATTR_RUNNING_DAYS_NO_BACKUP not found");
            // This counter is written only by SetRunningDays, which stores the same number used
            // for ATTR_RUNNING_DAYS.
            return resSelfDestruct.GetIntAttribute(ATTR_RUNNING_DAYS_NO_BACKUP);
        }

        /// <summary>
        /// Sets the number of running days.
        /// </summary>
        /// <param name="days">The number of running days.</param>
        public void SetRunningDays(int days)
        {
            // One value is written to both day counters, so afterwards GetRunningDays and
            // GetRunningDaysNoBackUp return the same number.
            Dus.Trace2($"SetRunningDays");

            bool success;
            IResource resSelfDestruct = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_SELFDESTRUCT", out success);
            Dus.Assert(success, "RES_SELFDESTRUCT not found");

            Dus.Assert(resSelfDestruct.HasAttribute(ATTR_RUNNING_DAYS), "ATTR_RUNNING_DAYS not found");

            // Each write is checked on its own. A failure is traced but does not stop the second
            // write, so the two counters can differ after a partial failure.
            if (!resSelfDestruct.SetIntAttribute(ATTR_RUNNING_DAYS, days))
            {
                Dus.Trace2("Failed to set runningDays number");
            }

            // The no-backup attribute is checked only after the first write has been tried.
            Dus.Assert(resSelfDestruct.HasAttribute(ATTR_RUNNING_DAYS_NO_BACKUP), "ATTR_RUNNING_DAYS_NO_BACKUP not found");
            if (!resSelfDestruct.SetIntAttribute(ATTR_RUNNING_DAYS_NO_BACKUP, days))
            {
                Dus.Trace2("Failed to set runningDaysNoBackup number");
            }
        }
        /// <summary>
        /// Gets the maximum running days.
        /// </summary>
        ///  <returns>The maximum running days.</returns>
        public int GetMaxRunningDays()
        {
            Dus.Trace2($"GetMaxRunningDays");

            bool success;
            IResource resSelfDestruct = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_SELFDESTRUCT", out success);
            Dus.Assert(success, "RES_SELFDESTRUCT not found");

            Dus.Assert(resSelfDestruct.HasAttribute(ATTR_MAX_RUNNING_DAYS), "ATTR_MAX_RUNNING_DAYS not found");
            // There is no setter for the maximum here; it is only read, and it is not compared
            // with the running-day counters in this file.
            return resSelfDestruct.GetIntAttribute(ATTR_MAX_RUNNING_DAYS);
        }

        /// <summary>
        /// Gets the SelfDestructEnabled flag.
        /// </summary>
        /// <returns>The SelfDestructEnabled flag.</returns>
        public bool GetSelfDestructEnabled()
        {
            Dus.Trace2($"GetMaxRunningDays");

            bool success;
            IResource resSelfDestruct = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_SELFDESTRUCT", out success);
            Dus.Assert(success, "RES_SELFDESTRUCT not found");

            Dus.Assert(resSelfDestruct.HasAttribute(ATTR_SELFDESTRUCT_ENABLED), "ATTR_SELFDESTRUCT_ENABLED not found");
            // Reads the enable flag from the same RES_SELFDESTRUCT resource as the day counters.
            return resSelfDestruct.GetBooleanAttribute(ATTR_SELFDESTRUCT_ENABLED);
        }


        /// <summary>
        /// Sets the eKOM license number.
        /// </summary>
        /// <param name="licenseNumber">The eKOM license number.</param>
        public void SetEKomLicenseNumber(string licenseNumber)
        {
            Dus.Trace2($"");

            // The eKOM values are stored on mResSystemConfig, not on the software-options resource
            // that holds the product license number.
            Dus.Assert(mResSystemConfig.HasAttribute(ATTR_EKOM_LICENSE_NUMBER), "ATTR_EKOM_LICENSE_NUMBER not found");

            // As with SetLicenseNumber, a rejected write is only traced and is not reported to the
            // caller.
            if (!mResSystemConfig.SetStringAttribute(ATTR_EKOM_LICENSE_NUMBER, licenseNumber))
            {
                Dus.Trace2("Failed to set eKOM license number");
            }
        }

        /// <summary>
        /// Get the eKOM license number.
        /// </summary>
        public string GetEKomLicenseNumber()
        {
            Dus.Trace2($"");

            Dus.Assert(mResSystemConfig.HasAttribute(ATTR_EKOM_LICENSE_NUMBER), "ATTR_EKOM_LICENSE_NUMBER not found");

            return mResSystemConfig.GetStringAttribute(ATTR_EKOM_LICENSE_NUMBER);
        }

        /// <summary>
        /// Sets the eKOM user name.
        /// </summary>
        /// <param name="userName">The eKOM user name.</param>
        public void SetEKomUserName(string userName)
        {
            Dus.Trace2($"");

            Dus.Assert(mResSystemConfig.HasAttribute(ATTR_EKOM_USER_NAME), "ATTR_EKOM_USER_NAME not found");

            // The user name is stored as given; the value is not checked here.
            if (!mResSystemConfig.SetStringAttribute(ATTR_EKOM_USER_NAME, userName))
            {
                Dus.Trace2("Failed to set eKOM user name");
            }
        }

        /// <summary>
        /// Get the eKOM user name.
        /// </summary>
        public string GetEKomUserName()
        {
            Dus.Trace2($"");

            Dus.Assert(mResSystemConfig.HasAttribute(ATTR_EKOM_USER_NAME), "ATTR_EKOM_USER_NAME not found");

            return mResSystemConfig.GetStringAttribute(ATTR_EKOM_USER_NAME);
        }

        /// <summary>
        /// Sets the eKOM user eMail.
        /// </summary>
        /// <param name="emailAddress">The eKOM user eMail.</param>
        public void SetEKomUserEMail(string emailAddress)
        {
            Dus.Trace2($"");

            Dus.Assert(mResSystemConfig.HasAttribute(ATTR_EKOM_USER_EMAIL), "ATTR_EKOM_USER_EMAIL not found");

            // The address is stored unchanged; its format is not checked here.
            if (!mResSystemConfig.SetStringAttribute(ATTR_EKOM_USER_EMAIL, emailAddress))
            {
                Dus.Trace2("Failed to set eKOM user email");
            }
        }

        /// <summary>
        /// Get the eKOM user eMail.
        /// </summary>
        public string GetEKomUserEMail()
        {
            Dus.Trace2($"");

            Dus.Assert(mResSystemConfig.HasAttribute(ATTR_EKOM_USER_EMAIL), "ATTR_EKOM_USER_EMAIL not found");

            // This returns the stored string exactly as SetEKomUserEMail wrote it.
            return mResSystemConfig.GetStringAttribute(ATTR_EKOM_USER_EMAIL);
        }

        /// <summary>
        /// Sets the dongle flag.
        /// </summary>
        /// <param name="licenseName">The shared license name.</param>
        public bool SetDongleFlag(Ixvera.IFace.Licenses.LicenseName licenseName)
        {
            // Returns true at once when the flag already exists, so repeated calls for the same
            // name add no second child.
            Dus.Trace2($"SetDongleFlag for {licenseName}");

            bool success = true;

            // The existence check and the later add are separate persist calls, with no lock
            // around them in this method.
            if (!IsDongleFlag(licenseName))
            {
                Dus.Trace2("No flag so add it");
                // The lookup writes into the same success variable that the method returns. A
                // missing dongle list therefore makes the result false without creating anything.
                var dongleRes = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SOFTWARE_OPTIONS/RES_LIST_DONGLE", out success);
                if (success)
                {
                    var cprop = new ResourceProperties()
                    {
                        Backup = BackupType.Attribute,
                    };
                    // The new child resource is created with backup set to Attribute, while the
                    // name attribute below is created with BackupType.None.
                    var dongleAttr = dongleRes.CreateChildResource(ctlrsvc.Persist.Types.ResourceIdentifier.RES_DEVICE_LICENSE_TYPE, cprop, out success);
                    if (success)
                    {
                        Dus.Trace2("Create attribute");
                        // The license name is stored as its ToString() text. IsDongleFlag and
                        // ClearDongleFlag match on the same text, so the conversion must stay the
                        // same in all three methods.
                        success = dongleAttr.CreateAttribute(new AttributeItem
                        {
                            Id = ctlrsvc.Persist.Types.AttributeIdentifier.ATTR_LICENSE_NAME,
                            Properties =
                                PersistProperties.CreateDefaultAttributeProperties(
                                    AccessType.CurrentLevelOnly,
                                    BackupType.None,
                                    false,
                                    false),
                            Value = licenseName.ToString()
                        });
                        // The child is attached to the list only after its name attribute has been
                        // created. The &= makes the result true only when both the attribute
                        // creation and the attach succeed.
                        success &= dongleRes.AddChildResource(dongleAttr);
                    }
                }
            }
            Dus.Trace2($"SetDongleFlag result: {success}");

            return success;
        }

        /// <summary>
        /// Clears the dongle flag.
        /// </summary>
        public bool ClearDongleFlag(Ixvera.IFace.Licenses.LicenseName licenseName)
        {
            Dus.Trace2($"ClearDongleFlag for {licenseName}");

            bool success;

            // The result is false either when the dongle list is missing or when the removal
            // reports failure, for example when no child carries that name.
            var dongleRes = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SOFTWARE_OPTIONS/RES_LIST_DONGLE", out success);
            if (success)
            {
                // Children are matched on the ToString() text of the license name, the same text
                // SetDongleFlag stores.
                success = dongleRes.RemoveChildResourceByAttributeValue(ATTR_LICENSE_NAME, licenseName.ToString());
            }
            Dus.Trace2($"Removed the resource for {licenseName}: result= {success}");

            return success;
        }
        /// <summary>
        /// Is the dongle flag set.
        /// </summary>
        /// <param name="licenseName">The shared license name.</param>
        public bool IsDongleFlag(Ixvera.IFace.Licenses.LicenseName licenseName)
        {
            Dus.Trace2($"IsDongleFlag for {licenseName}");
            bool success;
            // The same success variable first reports whether the dongle list exists and is then
            // overwritten by the child lookup, so true means both were found.
            var dongleRes = mPersistServerSession.GetResourceByPath(@"RES_CTLRSVC_SETTINGS/RES_SOFTWARE_OPTIONS/RES_LIST_DONGLE", out success);
            if (success)
            {
                // The matching resource is discarded; only the found flag from the out parameter
                // is used.
                dongleRes.GetChildResourceByAttributeValue(ATTR_LICENSE_NAME, licenseName.ToString(), out success);
                Dus.Trace2($"Looked for resource {licenseName} found? {success}");
            }
            return success;
        }

    }
}
