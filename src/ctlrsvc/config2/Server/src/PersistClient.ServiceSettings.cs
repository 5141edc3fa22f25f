/*
 * Reads and writes controller settings held as typed attributes on persisted resources, and turns
 * some of them into the config-side types callers use. Most accessors follow the same pattern:
 * trace the call, assert with Dus.Assert that the attribute exists, then read or write it on one
 * of the shared resource fields (mResSystemConfig, mResourceServicesSettings, mRoot or
 * mResListModules). Grouped settings such as the BST modification and the DDI info are fetched by
 * path through mPersistServerSession, one resource per group. Enumerated settings are stored as
 * integers, cast to a Rem enum and translated through the matching mRem2Config map. Optional
 * settings fall back to a default value when their resource or attribute is absent.
 */
using System;
using Ixvera.ctlrsvc.Persist.Types;
using Ixvera.IFace.Persisti;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2
{
    public partial class PersistClient
    {
        #region SystemConfig

        #region HasHadBaseLicense

        /// <summary>
        /// Gets the value of the 'HasHadBaseLicense'.
        /// </summary>
        public bool GetHasHadBaseLicense()
        {
            // Only the call is traced, not the value returned.
            Dus.Trace2("GetHasHadBaseLicense");

            // The attribute is asserted to exist before it is read, so a store that lacks it is
            // reported under this message rather than at the read.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_HAS_HAD_BASE_LICENSE), "ATTR_HAS_HAD_BASE_LICENSE not found");
            return mResSystemConfig.GetBooleanAttribute(PersistConst.ATTR_HAS_HAD_BASE_LICENSE);
        }

        /// <summary>
        /// Sets the value of the 'HasHadBaseLicense'.
        /// </summary>
        /// <param name="baseLicensed">Wether base-license is manually removed?</param>
        public void SetHasHadBaseLicense(bool baseLicensed)
        {
            // Only a true value is written, so calling with false leaves the stored flag as it is.
            // After true has been stored once, this method cannot reset it, and the trace and
            // assertion also run only on the true path.
            if (baseLicensed)
            {
                Dus.Trace2("SetHasHadBaseLicense: " + baseLicensed);
                Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_HAS_HAD_BASE_LICENSE), "ATTR_HAS_HAD_BASE_LICENSE not found");
                mResSystemConfig.SetBooleanAttribute(PersistConst.ATTR_HAS_HAD_BASE_LICENSE, baseLicensed);
            }
        }
        #endregion

        #region M&L environment
        /// <summary>
        /// Gets the value of the 'in M&L mode'.
        /// </summary>
        public bool IsInMAndLMode()
        {
            Dus.Trace2("IsInMAndLMode");

            // Same check-then-read pattern as the other flags on mResSystemConfig.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_M_AND_L_MODE), "ATTR_M_AND_L_MODE not found");
            return mResSystemConfig.GetBooleanAttribute(PersistConst.ATTR_M_AND_L_MODE);
        }

        /// <summary>
        /// Sets the value of the 'in M&L mode'.
        /// </summary>
        /// <param name="inMode">Whether the system is in M&L mode.</param>
        public void SetInMAndLMode(bool inMode)
        {
            // Traces the requested value before the assertion, so the log shows what was attempted
            // even when the attribute is missing.
            Dus.Trace2("SetInMAndLMode (" + inMode + ")");

            // The write happens only after the attribute's presence has been asserted, so this
            // setter updates an existing attribute and never adds one.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_M_AND_L_MODE), "ATTR_M_AND_L_MODE not found");
            mResSystemConfig.SetBooleanAttribute(PersistConst.ATTR_M_AND_L_MODE, inMode);
        }

        /// <summary>
        /// Gets the value of the 'in R&D mode'.
        /// </summary>
        public bool IsInRAndDMode()
        {
            Dus.Trace2("IsInRAndDMode");

            // This group has no matching setter, so this file only reads the R&D flag.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_R_AND_D_MODE), "ATTR_R_AND_D_MODE not found");
            return mResSystemConfig.GetBooleanAttribute(PersistConst.ATTR_R_AND_D_MODE);
        }
        #endregion

        #region First Boot
        /// <summary>
        /// Is first boot activated?
        /// </summary>
        public bool IsFirstBoot()
        {
            Dus.Trace2("IsFirstBoot");

            // The first-boot flag is only read here.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_FIRST_BOOT), "ATTR_FIRST_BOOT not found");
            return mResSystemConfig.GetBooleanAttribute(PersistConst.ATTR_FIRST_BOOT);
        }
        #endregion

        #region Autoconfig Environment
        /// <summary>
        /// Stores the autoconfiguration environment as a single boolean rather than as the enum
        /// value. ProductionEnvironment becomes false and TestEnvironment becomes true.
        /// </summary>
        public void SetAutoconfigurationEnvironment(AutoconfigEnvironment environment)
        {
            Dus.Trace2("SetAutoconfigurationEnvironment " + environment);

            // The assertion runs before the switch, so even an unknown enum value is checked
            // against the stored attribute first.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT), "ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT not found");

            switch (environment)
            {
                case AutoconfigEnvironment.ProductionEnvironment:
                    mResSystemConfig.SetBooleanAttribute(PersistConst.ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT, false);
                    break;
                case AutoconfigEnvironment.TestEnvironment:
                    mResSystemConfig.SetBooleanAttribute(PersistConst.ATTR_AUTOCONFIG_USE_TEST_ENVIRONMENT, true);
                    break;
                // Any other value, such as an integer cast to AutoconfigEnvironment, is passed to
                // Dus.Fatal and nothing is written.
                default:
                    Dus.Fatal("Unknown autoconfig environment value" + environment);
                    break;
            }
        }
        #endregion

        #region BST Types
        /// <summary>
        /// Returns the stored BST modification through an out parameter, always as a freshly built
        /// BstModification, so the caller's earlier instance is never modified.
        /// </summary>
        public void GetEnabledBstModification(out BstModification enabledBstModification)
        {
            Dus.Trace2("GetEnabledBstModification");

            bool found;
            // Looks the resource up by a literal path under the settings and system-config
            // resources, not through mResSystemConfig. The found flag reports whether the path
            // resolved.
            IResource bstModificationResource = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_BST_MODIFICATION", out found);


            // Every attribute read below depends on this resource having been found.
            Dus.Assert(found, "RES_BST_MODIFICATION not found");

            enabledBstModification = new BstModification();
            // Field mapping: Id comes from the type index, Name from the compatibility name,
            // Description from the marketing name, and Enabled from the enabled flag.
            // SetEnabledModification uses the same mapping, so a value written there reads back
            // field for field.
            enabledBstModification.Id = bstModificationResource.GetIntAttribute(PersistConst.ATTR_TYPE_INDEX);
            enabledBstModification.Name = bstModificationResource.GetStringAttribute(PersistConst.ATTR_COMPATIBILITY_NAME);
            enabledBstModification.Description = bstModificationResource.GetStringAttribute(PersistConst.ATTR_IXVERA_MARKETING_NAME);
            enabledBstModification.Enabled = bstModificationResource.GetBooleanAttribute(PersistConst.ATTR_ENABLED);
        }

        /// <summary>
        /// Writes all four fields of the given modification onto the single stored resource at the
        /// same path the getter reads. The previous values are overwritten, not merged.
        /// </summary>
        public void SetEnabledModification(BstModification enabledModification)
        {
            Dus.Trace2("SetEnabledModification");

            bool found;
            IResource bstModificationResource = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_BST_MODIFICATION", out found);


            // The writes below require the resource to exist, because this method never creates
            // it.
            Dus.Assert(found, "RES_BST_MODIFICATION not found");

            bstModificationResource.SetIntAttribute(PersistConst.ATTR_TYPE_INDEX, enabledModification.Id);
            bstModificationResource.SetStringAttribute(PersistConst.ATTR_COMPATIBILITY_NAME, enabledModification.Name);
            bstModificationResource.SetStringAttribute(PersistConst.ATTR_IXVERA_MARKETING_NAME, enabledModification.Description);
            bstModificationResource.SetBooleanAttribute(PersistConst.ATTR_ENABLED, enabledModification.Enabled);
        }
        #endregion BST Types
        #endregion SystemConfig

        #region DDI Info
        /// <summary>
        /// Spreads one DdiInfo over three resources: the DDI info resource keeps the memory size,
        /// while two child resources keep the DLL and firmware versions. Each version is stored as
        /// major, minor and svn integers.
        /// </summary>
        public void SetDdiInfo(DdiInfo ddiInfo)
        {
            Dus.Trace2("SetDdiInfo");

            bool found;

            // Paths are built by joining the constants with SEPARATOR. The two version resources
            // sit one level below the DDI info resource.
            IResource resDdiInfo = mPersistServerSession.GetResourceByPath(PersistConst.RES_CTLRSVC_SETTINGS + PersistConst.SEPARATOR + PersistConst.RES_DDI_INFO, out found);
            Dus.Assert(found, "RES_DDI_INFO not found");

            IResource resDllVersion = mPersistServerSession.GetResourceByPath(PersistConst.RES_CTLRSVC_SETTINGS + PersistConst.SEPARATOR + PersistConst.RES_DDI_INFO + PersistConst.SEPARATOR + PersistConst.RES_DLL_VERION, out found);
            Dus.Assert(found, "RES_DLL_VERION not found");

            IResource resFwVersion = mPersistServerSession.GetResourceByPath(PersistConst.RES_CTLRSVC_SETTINGS + PersistConst.SEPARATOR + PersistConst.RES_DDI_INFO + PersistConst.SEPARATOR + PersistConst.RES_FW_VERION, out found);
            Dus.Assert(found, "RES_FW_VERION not found");

            // The DLL and firmware resources use the same three attribute ids. They are told apart
            // only by which resource they sit on.
            resDllVersion.SetIntAttribute(PersistConst.ATTR_IXVERA_MAJOR_VERSION, ddiInfo.DllVersion.Major);
            resDllVersion.SetIntAttribute(PersistConst.ATTR_IXVERA_MINOR_VERSION, ddiInfo.DllVersion.Minor);
            resDllVersion.SetIntAttribute(PersistConst.ATTR_IXVERA_SVN_VERSION, ddiInfo.DllVersion.Svn);

            resFwVersion.SetIntAttribute(PersistConst.ATTR_IXVERA_MAJOR_VERSION, ddiInfo.FwVersion.Major);
            resFwVersion.SetIntAttribute(PersistConst.ATTR_IXVERA_MINOR_VERSION, ddiInfo.FwVersion.Minor);
            resFwVersion.SetIntAttribute(PersistConst.ATTR_IXVERA_SVN_VERSION, ddiInfo.FwVersion.Svn);

            // The memory size is written last and lives on the parent resource, not on a version
            // child.
            resDdiInfo.SetIntAttribute(PersistConst.ATTR_MEMORY_SIZE, ddiInfo.MemorySize);
        }

        /// <summary>
        /// Mirrors SetDdiInfo. It resolves the same three paths and fills a new DdiInfo from the
        /// same attributes, so the versions and memory size round-trip. For example, stored DLL
        /// attributes 3, 1 and 42 come back as DllVersion.Major 3, Minor 1 and Svn 42.
        /// </summary>
        public DdiInfo GetDdiInfo()
        {
            DdiInfo ddiInfo = new DdiInfo();

            bool found;
            IResource resDdiInfo = mPersistServerSession.GetResourceByPath(PersistConst.RES_CTLRSVC_SETTINGS + PersistConst.SEPARATOR + PersistConst.RES_DDI_INFO, out found);
            Dus.Assert(found, "RES_DDI_INFO not found");

            IResource resDllVersion = mPersistServerSession.GetResourceByPath(PersistConst.RES_CTLRSVC_SETTINGS + PersistConst.SEPARATOR + PersistConst.RES_DDI_INFO + PersistConst.SEPARATOR + PersistConst.RES_DLL_VERION, out found);
            Dus.Assert(found, "RES_DLL_VERION not found");

            IResource resFwVersion = mPersistServerSession.GetResourceByPath(PersistConst.RES_CTLRSVC_SETTINGS + PersistConst.SEPARATOR + PersistConst.RES_DDI_INFO + PersistConst.SEPARATOR + PersistConst.RES_FW_VERION, out found);
            Dus.Assert(found, "RES_FW_VERION not found");

            // Writes into the DllVersion and FwVersion members of the DdiInfo created above,
            // without assigning new version objects.
            ddiInfo.DllVersion.Major = resDllVersion.GetIntAttribute(PersistConst.ATTR_IXVERA_MAJOR_VERSION);
            ddiInfo.DllVersion.Minor = resDllVersion.GetIntAttribute(PersistConst.ATTR_IXVERA_MINOR_VERSION);
            ddiInfo.DllVersion.Svn = resDllVersion.GetIntAttribute(PersistConst.ATTR_IXVERA_SVN_VERSION);

            ddiInfo.FwVersion.Major = resFwVersion.GetIntAttribute(PersistConst.ATTR_IXVERA_MAJOR_VERSION);
            ddiInfo.FwVersion.Minor = resFwVersion.GetIntAttribute(PersistConst.ATTR_IXVERA_MINOR_VERSION);
            ddiInfo.FwVersion.Svn = resFwVersion.GetIntAttribute(PersistConst.ATTR_IXVERA_SVN_VERSION);

            ddiInfo.MemorySize = resDdiInfo.GetIntAttribute(PersistConst.ATTR_MEMORY_SIZE);

            return ddiInfo;
        }
        #endregion

        #region SalesConfig
        /// <summary>
        /// Gets the value of the 'contact person for service'.
        /// </summary>
        public string GetContactPersonForService()
        {
            Dus.Trace2("GetContactPersonForService");
            // The getter asserts that the attribute exists and traces the value it read, in
            // addition to the call.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_IXVERA_CONTACT_PERSON_FOR_SERVICE), "ATTR_IXVERA_CONTACT_PERSON_FOR_SERVICE not found");
            string contactPerson = mResSystemConfig.GetStringAttribute(PersistConst.ATTR_IXVERA_CONTACT_PERSON_FOR_SERVICE);
            Dus.Trace2("GetContactPersonForService: " + contactPerson);
            return contactPerson;
        }

        /// <summary>
        /// Sets the value of the 'contact person for service'.
        /// </summary>
        public void SetContactPersonForService(string contactName)
        {
            Dus.Trace2("SetContactPersonForService: " + contactName);
            // Unlike the getter, this setter checks nothing before writing.
            mResSystemConfig.SetStringAttribute(PersistConst.ATTR_IXVERA_CONTACT_PERSON_FOR_SERVICE, contactName);
        }

        /// <summary>
        /// Gets the value of the 'contact website for service'.
        /// </summary>
        public string GetContactWebsiteForService()
        {
            Dus.Trace2("GetContactWebsiteForService");
            // Same read-and-trace pattern as the contact person, using the website attribute.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_IXVERA_CONTACT_WEBSITE_FOR_SERVICE), "ATTR_IXVERA_CONTACT_WEBSITE_FOR_SERVICE not found");
            string contactWebsite = mResSystemConfig.GetStringAttribute(PersistConst.ATTR_IXVERA_CONTACT_WEBSITE_FOR_SERVICE);
            Dus.Trace2("GetContactWebsiteForService: " + contactWebsite);
            return contactWebsite;
        }

        /// <summary>
        /// Sets the value of the 'contact website for service'.
        /// </summary>
        public void SetContactWebsiteForService(string contactWebsite)
        {
            Dus.Trace2("SetContactWebsiteForService: " + contactWebsite);
            // As with the contact person, the write is not preceded by a presence check.
            mResSystemConfig.SetStringAttribute(PersistConst.ATTR_IXVERA_CONTACT_WEBSITE_FOR_SERVICE, contactWebsite);
        }
        #endregion

        #region ServiceSettings
        /// <summary>
        /// Is Virtual System
        /// </summary>
        public bool IsVirtualSystem()
        {
            // This reads from mResourceServicesSettings, not from mResSystemConfig like most other
            // accessors here.
            Dus.Trace2("IsVirtualSystem");
            Dus.Assert(mResourceServicesSettings.HasAttribute(PersistConst.ATTR_COMPUTER_TYPE), "ATTR_COMPUTER_TYPE not found");
            string consoleType = mResourceServicesSettings.GetStringAttribute(PersistConst.ATTR_COMPUTER_TYPE);
            Dus.Trace2("GetConsoleType: " + consoleType);

            // CompareTo is a culture-sensitive, case-sensitive comparison. Only an exact "VIRTUAL"
            // yields 0 and so true; values such as "virtual" or "PHYSICAL" return false.
            if (consoleType.CompareTo("VIRTUAL") != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the entries in the marker registry by the number of its child resources. It
        /// returns 0 when the registry resource is absent, so a missing registry and an empty one
        /// look the same to callers.
        /// </summary>
        public int GetEngineMarkersCount()
        {
            Dus.Trace2("GetEngineMarkersCount");
            int nofMarkers = 0;     // default value

            // The resource is taken from the engine-independent child of mRoot, despite the local
            // variable's name.
            IResource resDeviceManagement = mRoot.GetChildResource(PersistConst.RES_ENGINE_INDEPENDENT);
            if (resDeviceManagement.HasChildResource(PersistConst.RES_MARKER_REGISTRY))
            {
                // The count reflects only direct children of the registry.
                nofMarkers = resDeviceManagement.GetChildResource(PersistConst.RES_MARKER_REGISTRY).GetNofChildResources();
            }

            return nofMarkers;
        }
        #endregion ServiceSettings

        #region ConsoleSettings
        /// <summary>
        /// Gets the value of the 'Remote Bitmap Compression Type'
        /// </summary>
        /// <returns>BitmapFormat</returns>
        public BitmapFormat GetBitmapFormat()
        {
            Dus.Trace2("GetBitmapFormat");

            // The compression type is stored as an integer.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_BITMAP_COMPRESSION_TYPE), "ATTR_BITMAP_COMPRESSION_TYPE not found");

            // The stored integer is cast straight to RemBitmapCompressionTypeEnum. The cast does
            // not check that the value is a defined member.
            RemBitmapCompressionTypeEnum remBitmapCompressionType
                = (RemBitmapCompressionTypeEnum)mResSystemConfig.GetIntAttribute(PersistConst.ATTR_BITMAP_COMPRESSION_TYPE);

            // Translates the stored Rem value into the BitmapFormat callers expect, using the
            // mRem2ConfigBitmapCompressionType map.
            return mRem2ConfigBitmapCompressionType[remBitmapCompressionType];
        }

        /// <summary>
        /// Gets the value of the 'Remote Bitmap Alignment'
        /// </summary>
        /// <returns>Value of the bitmap alignment</returns>
        public int GetBitmapAlignment()
        {
            Dus.Trace2("GetBitmapAlignment");

            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_BITMAP_ALIGNMENT), "ATTR_BITMAP_ALIGNMENT not found");
            // Returned as stored, with no translation or range check.
            return mResSystemConfig.GetIntAttribute(PersistConst.ATTR_BITMAP_ALIGNMENT);
        }

        /// <summary>
        /// Gets the value of the 'Remote Max Toner Coverage'
        /// </summary>
        /// <returns>Value of the max toner coverage from the remote</returns>
        public int GetNormalMaxTonerCoverage()
        {
            Dus.Trace2("GetNormalMaxTonerCoverage");

            // The three max-toner-coverage getters differ only in which attribute they read:
            // normal, graphics or text.
            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_NORMAL_MAX_TONER_COVERAGE), "TTR_NORMAL_MAX_TONER_COVERAGE not found");

            // The coverage value is passed through unchanged.
            return mResSystemConfig.GetIntAttribute(PersistConst.ATTR_NORMAL_MAX_TONER_COVERAGE);
        }

        /// <summary>
        /// Gets the value of the 'Remote Max Toner Coverage'
        /// </summary>
        /// <returns>Value of the max toner coverage from the remote</returns>
        public int GetGraficsMaxTonerCoverage()
        {
            Dus.Trace2("GetGraficsMaxTonerCoverage");

            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_GRAPHICS_MAX_TONER_COVERAGE), "ATTR_GRAPHICS_MAX_TONER_COVERAGE not found");

            // Read from the graphics attribute on mResSystemConfig.
            return mResSystemConfig.GetIntAttribute(PersistConst.ATTR_GRAPHICS_MAX_TONER_COVERAGE);
        }

        /// <summary>
        /// Gets the value of the 'Remote Max Toner Coverage'
        /// </summary>
        /// <returns>Value of the max toner coverage from the remote</returns>
        public int GetTextMaxTonerCoverage()
        {
            Dus.Trace2("GetTextMaxTonerCoverage");

            Dus.Assert(mResSystemConfig.HasAttribute(PersistConst.ATTR_TEXT_MAX_TONER_COVERAGE), "ATTR_TEXT_MAX_TONER_COVERAGE not found");

            // Read from the text attribute on mResSystemConfig.
            return mResSystemConfig.GetIntAttribute(PersistConst.ATTR_TEXT_MAX_TONER_COVERAGE);
        }

        /// <summary>
        /// Gets the value of the 'Remote Image Smoothing Depending on Target Text'
        /// </summary>
        /// <returns>SmoothingTargetText</returns>
        public SmoothingTargetText GetSmoothingTargetText()
        {
            Dus.Trace2("GetSmoothingTargetText");

            // The image-processing settings are a child of mRoot rather than part of the system
            // config. The next four getters look this child up again on every call.
            IResource resImageProcessorSettings = mRoot.GetChildResource(PersistConst.RES_IMAGE_PROCESSING);

            Dus.Assert(resImageProcessorSettings.HasAttribute(PersistConst.ATTR_SMOOTHING_TARGET_TEXT), "ATTR_SMOOTHING_TARGET_TEXT not found");

            // The integer is cast to the Rem enum and mapped, following the same scheme as
            // GetBitmapFormat.
            RemSmoothingTargetTextEnum remSmoothingTargetText
                = (RemSmoothingTargetTextEnum)resImageProcessorSettings.GetIntAttribute(PersistConst.ATTR_SMOOTHING_TARGET_TEXT);

            return mRem2ConfigSmoothingTargetText[remSmoothingTargetText];
        }

        /// <summary>
        /// Gets the value of the 'Remote Print Sharpness'
        /// </summary>
        /// <returns>PrintSharpness</returns>
        public PrintSharpness GetPrintSharpness()
        {
            Dus.Trace2("GetPrintSharpness");

            IResource resImageProcessorSettings = mRoot.GetChildResource(PersistConst.RES_IMAGE_PROCESSING);

            Dus.Assert(resImageProcessorSettings.HasAttribute(PersistConst.ATTR_PRINT_SHARPNESS), "ATTR_PRINT_SHARPNESS not found");

            // Translated through mRem2ConfigPrintSharpness.
            RemPrintSharpnessEnum remPrintSharpness
                = (RemPrintSharpnessEnum)resImageProcessorSettings.GetIntAttribute(PersistConst.ATTR_PRINT_SHARPNESS);

            return mRem2ConfigPrintSharpness[remPrintSharpness];
        }

        /// <summary>
        /// Gets the value of the 'Remote Thin Line Control'
        /// </summary>
        /// <returns>ThinLineControl</returns>
        public ThinLineControl GetThinLineControl()
        {
            Dus.Trace2("GetThinLineControl");

            IResource resImageProcessorSettings = mRoot.GetChildResource(PersistConst.RES_IMAGE_PROCESSING);

            Dus.Assert(resImageProcessorSettings.HasAttribute(PersistConst.ATTR_THIN_LINE_CONTROL), "ATTR_THIN_LINE_CONTROL not found");

            // Translated through mRem2ConfigThinLineControl.
            RemThinLineControlEnum remThinLineControl
                = (RemThinLineControlEnum)resImageProcessorSettings.GetIntAttribute(PersistConst.ATTR_THIN_LINE_CONTROL);

            return mRem2ConfigThinLineControl[remThinLineControl];
        }

        /// <summary>
        /// Gets the value of the 'Remote Image Compression Rate'
        /// </summary>
        /// <returns>ImageCompression</returns>
        public ImageCompression GetImageCompression()
        {
            Dus.Trace2("GetImageCompression");

            IResource resImageProcessorSettings = mRoot.GetChildResource(PersistConst.RES_IMAGE_PROCESSING);

            Dus.Assert(resImageProcessorSettings.HasAttribute(PersistConst.ATTR_IMAGE_COMPRESSION_RATE), "ATTR_IMAGE_COMPRESSION_RATE not found");

            // Translated through mRem2ConfigImageCompression.
            RemImageCompressionRateEnum remImageCompression
                = (RemImageCompressionRateEnum)resImageProcessorSettings.GetIntAttribute(PersistConst.ATTR_IMAGE_COMPRESSION_RATE);

            return mRem2ConfigImageCompression[remImageCompression];
        }


        /// <summary>
        /// Reports whether the credit device under the image-processing resource is enabled, and
        /// returns false when that child is absent.
        /// </summary>
        public bool GetCcdStatus()
        {
            Dus.Trace2("GetCcdStatus");

            IResource resDeviceManagement = mRoot.GetChildResource(PersistConst.RES_IMAGE_PROCESSING);

            bool found = false;
            bool enabled = false;
            // Looks the child up with the literal path "RES_CREDIT_DEVICE". The found flag decides
            // whether the enabled attribute is read at all.
            IResource ccd = resDeviceManagement.GetChildResourceByPath("RES_CREDIT_DEVICE", out found);
            if (found)
            {
                enabled = ccd.GetBooleanAttribute(PersistConst.ATTR_ENABLED);
            }
            else
            {
                Dus.Trace2("No Credit Device found on Rem");
            }
            return enabled;
        }

        /// <summary>
        /// Sets the enabled flag on the copy-count-device child of the image-processing resource,
        /// if that child exists. When it is absent, only a trace is written and nothing is created.
        /// </summary>
        public void SetCcdStatus(bool enabled)
        {
            Dus.Trace2("SetCcdStatus");

            IResource resDeviceManagement = mRoot.GetChildResource(PersistConst.RES_IMAGE_PROCESSING);
            if (resDeviceManagement.HasChildResource(PersistConst.RES_COPY_COUNT_DEVICE))
            {
                IResource resCopyCountDevice = resDeviceManagement.GetChildResource(PersistConst.RES_COPY_COUNT_DEVICE);
                resCopyCountDevice.SetBooleanAttribute(PersistConst.ATTR_ENABLED, enabled);
                if (enabled)
                {
                    Dus.Trace2("Switch the Copy Count Device back on");
                }
                else
                {
                    Dus.Trace2("Switch the Copy Count Device back off");
                }
                // Reads the flag back after writing it, so the trace reports the value actually
                // stored and not just the argument.
                string state = resCopyCountDevice.GetBooleanAttribute(PersistConst.ATTR_ENABLED) ? "Enabled" : "Disabled";
                Dus.Trace2("Credit device is temporarily: " + state);
            }
            else
            {
                Dus.Trace2("No Credit device found");
            }
        }

        /// <summary>
        /// Returns true only when the fill-stack-to-min resource exists under
        /// engine-independent/paper-path-control, carries the enabled attribute, and that attribute
        /// is true. Every other combination returns false.
        /// </summary>
        public bool GetFillStackToMinLevel()
        {
            Dus.Trace2("GetFillStackToMinLevel");

            bool enabled = false;
            IResource resJobEngine = mRoot.GetChildResource(PersistConst.RES_ENGINE_INDEPENDENT).GetChildResource(PersistConst.RES_PAPER_PATH_CONTROL);
            if (resJobEngine.HasChildResource(PersistConst.RES_FILL_STACK_TO_MIN))
            {
                IResource resFillStackToMin = resJobEngine.GetChildResource(PersistConst.RES_FILL_STACK_TO_MIN);
                // The && short-circuit means the boolean is never read when the attribute is
                // missing.
                enabled = resFillStackToMin.HasAttribute(PersistConst.ATTR_ENABLED) && resFillStackToMin.GetBooleanAttribute(PersistConst.ATTR_ENABLED);
            }

            return enabled;
        }

        /// <summary>
        /// Updates the flag only when both the resource and its enabled attribute already exist.
        /// Otherwise the call does nothing, without creating either of them or writing a trace.
        /// </summary>
        public void SetFillStackToMinLevel(bool enabled)
        {
            Dus.Trace2("SetFillStackToMinLevel");

            IResource resJobEngine = mRoot.GetChildResource(PersistConst.RES_ENGINE_INDEPENDENT).GetChildResource(PersistConst.RES_PAPER_PATH_CONTROL);
            if (resJobEngine.HasChildResource(PersistConst.RES_FILL_STACK_TO_MIN))
            {
                IResource resFillStackToMin = resJobEngine.GetChildResource(PersistConst.RES_FILL_STACK_TO_MIN);
                if (resFillStackToMin.HasAttribute(PersistConst.ATTR_ENABLED))
                {
                    resFillStackToMin.SetBooleanAttribute(PersistConst.ATTR_ENABLED, enabled);
                    Dus.Trace2("SetFillStackToMinLevel to: " + enabled);
                }
            }
        }
        #endregion

        #region ServiceModules

        /// <summary>
        /// Gets the external finisher name
        /// </summary>
        /// <returns>finisher name</returns>
        public string GetExternalFinisherName()
        {
            Dus.Trace2("GetExternalFinisherName");

            // The external finisher is identified in the module list by this module-name attribute
            // value.
            string moduleName = "ExternalFinisher";
            string finisherName = "";

            bool found = false;
            // Searches mResListModules for the child whose module-name attribute equals
            // "ExternalFinisher". The found flag tells whether such a module exists.
            IResource resModule = mResListModules.GetChildResourceByAttributeValue(PersistConst.ATTR_MODULE_NAME, moduleName, out found);

            // Both the module and its marketing-name attribute must be present. Otherwise the
            // empty string set above is returned.
            if (found && resModule.HasAttribute(PersistConst.ATTR_IXVERA_MARKETING_NAME))
            {
                finisherName = resModule.GetStringAttribute(PersistConst.ATTR_IXVERA_MARKETING_NAME);
            }

            return finisherName;
        }

        /// <summary>
        /// Sets the external finisher name
        /// </summary>
        /// <param name="name">finisher name</param>
        public void SetExternalFinisherName(string name)
        {
            Dus.Trace2("SetExternalFinisherName");

            string moduleName = "ExternalFinisher";
            // Obtains the module through GetModuleAndCreateIfNotExist, unlike the getter, which
            // only searches for it.
            IResource resModule = GetModuleAndCreateIfNotExist(moduleName);

            // SetStringAttribute is used only when the attribute is already present. Otherwise the
            // value is added through CreateAttribute with an AttributeItem carrying the same id.
            if (resModule.HasAttribute(PersistConst.ATTR_IXVERA_MARKETING_NAME))
            {
                resModule.SetStringAttribute(PersistConst.ATTR_IXVERA_MARKETING_NAME, name);
            }
            else
            {
                AttributeItem attrItem = new AttributeItem
                {
                    Id = PersistConst.ATTR_IXVERA_MARKETING_NAME,
                    Value = name
                };

                resModule.CreateAttribute(attrItem);
            }
        }

        /// <summary>
        /// Works out the finisher type in three steps, each overriding the one before. It starts
        /// with ExFinisherPostPress, is replaced by the system-config OEM type if that attribute
        /// exists, and is replaced again by the ExternalFinisher module's OEM type if that module
        /// and attribute exist. For example, if the system config maps to one type and the module
        /// to another, the module's type is returned.
        /// </summary>
        public ExternalFinisherType GetExternalFinisherType()
        {
            Dus.Trace2("GetExternalFinisherType");

            ExternalFinisherType externalFinisherType = ExternalFinisherType.ExFinisherPostPress;      //default value

            if (mResSystemConfig.HasAttribute(PersistConst.ATTR_TYPE_OEM))
            {
                // The integer is cast to RemTypeOEMEnum and translated with
                // mRem2ConfigExternalFinisherType, the same map used for the module value below.
                RemTypeOEMEnum remFinisherType = (RemTypeOEMEnum)mResSystemConfig.GetIntAttribute(PersistConst.ATTR_TYPE_OEM);
                externalFinisherType = mRem2ConfigExternalFinisherType[remFinisherType];
                Dus.Trace2("Default external finisher type from SystemConfig: " + externalFinisherType);
            }


            string moduleName = "ExternalFinisher";
            bool found = false;
            // Uses the same lookup by module name as GetExternalFinisherName.
            IResource resModule = mResListModules.GetChildResourceByAttributeValue(PersistConst.ATTR_MODULE_NAME, moduleName, out found);

            if (found && resModule.HasAttribute(PersistConst.ATTR_TYPE_OEM))
            {
                // A module-level OEM type takes precedence over whatever the system config
                // produced.
                RemTypeOEMEnum remFinisherType = (RemTypeOEMEnum)resModule.GetIntAttribute(PersistConst.ATTR_TYPE_OEM);
                externalFinisherType = mRem2ConfigExternalFinisherType[remFinisherType];
            }

            return externalFinisherType;
        }

        #endregion Service Modules
    }
}
