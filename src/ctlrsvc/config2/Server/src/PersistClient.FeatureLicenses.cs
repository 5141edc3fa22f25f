/*
 * Builds two lookup tables from the child resources of mResListSoftwareOptions: one keyed by
 * LicenseName and one keyed by ConfigSpeedLicense, both holding OptionInfo values. For each child,
 * both methods read the same three things: the option type integer, the boolean under
 * OPTIONS_USER_USE_PERIODS_Rsvc, and the children of the OPTION_ENABLED_FEATURES_TAG_Rsvc child.
 * GetFeatureLicenseNames maps the option type itself through a switch. It converts each
 * enabled-feature child with GetFeatureInfo and traces it. GetSpeedLicenseNames instead hands the
 * three values to AddFeatureInfoIfAvailable. Each call starts from a new dictionary and reads the
 * resources again, so nothing is cached between calls.
 */
using Ixvera.ctlrsvc.Persist.Types;
using Ixvera.IFace.Licenses;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Dus;
using System.Collections.Generic;

namespace Ixvera.Ctlrsvc.Config2
{
    public partial class PersistClient
    {
        /// <summary>
        /// Retrieves all license names for features from persistence.
        /// </summary>
        public void GetFeatureLicenseNames(out IDictionary<LicenseName, OptionInfo> featureNames)
        {
            // The out parameter gets a new, empty dictionary before any resource is read, so a
            // caller never sees entries from an earlier call. If the software-options list has no
            // children, the result is an empty dictionary rather than null.
            featureNames = new Dictionary<LicenseName, OptionInfo>();

            // GetSpeedLicenseNames below reads this same field. The children are fetched again on
            // every call, so a change in persistence between calls shows up in the next result.
            // The order of this list decides the order in which license entries are added.
            List<IResource> resListLicenseNames = mResListSoftwareOptions.GetAllChildResources();
            // The variable is declared outside the loop but assigned on every iteration before it
            // is used. So the flag of one resource never carries into the next, and the initial
            // false never reaches the dictionary.
            bool requiresReboot = false;

            foreach (IResource resLicenseName in resListLicenseNames)
            {
                // The stored integer is cast straight to RemOptionTypeEnum, and a C# enum cast
                // does not check the value. An integer with no named member, or a member this
                // switch does not list, simply reaches the default branch.
                RemOptionTypeEnum punoTag = (RemOptionTypeEnum)resLicenseName.GetIntAttribute((int)global::Ixvera.ctlrsvc.Persist.Types.TagIdEnum.OPTION_TYPE_TAG_Rsvc);
                // The value placed in each OptionInfo.RequiresReboot is this boolean attribute
                // read under OPTIONS_USER_USE_PERIODS_Rsvc. It is read for every resource,
                // including ones the switch later skips.
                requiresReboot = resLicenseName.GetBooleanAttribute((int)TagIdEnum.OPTIONS_USER_USE_PERIODS_Rsvc);
                // The enabled-features child and its children are fetched before the switch, so
                // this lookup runs for every resource, even option types that end in default and
                // are discarded. The list may be empty; the matching entry is then still added,
                // with an empty featureInfo list.
                List<IResource> resSpdLicenseNames = resLicenseName.GetChildResource((int)TagIdEnum.OPTION_ENABLED_FEATURES_TAG_Rsvc).GetAllChildResources();

                // Every listed case follows the same three steps: add a new OptionInfo under the
                // mapped LicenseName, then for each enabled-feature child convert it with
                // GetFeatureInfo, trace it and append it to that entry's list. Dictionary.Add
                // throws ArgumentException on an existing key. So if two resources carry the same
                // option type, the second one makes the whole call throw.
                switch (punoTag)
                {
                    // Worked example: take a child whose option type is
                    // OPTION_TYPE_BASE_ENABLED_Rsvc, whose user-use-periods flag is false and
                    // whose enabled-features child has two children. It yields
                    // featureNames[LicenseName.Base] = an OptionInfo with RequiresReboot false and
                    // a featureInfo list holding the two converted entries.
                    case RemOptionTypeEnum.OPTION_TYPE_BASE_ENABLED_Rsvc:
                        // The entry is inserted with an empty list first so that the loop below
                        // can append to it. The featureInfo of an entry created here is therefore
                        // never null.
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Base, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        // Features are appended in the order GetAllChildResources returns them. An
                        // empty list leaves the entry with no features and produces no trace
                        // output for it.
                        foreach (var item in resSpdLicenseNames)
                        {
                            // GetFeatureInfo turns one enabled-feature resource into a
                            // FeatureInfo. Its FeatureName and ProductCode are read right away for
                            // the trace, so a null result would throw on the next line.
                            FeatureInfo tmp = GetFeatureInfo(item);
                            // The trace text is the case's label, the feature name and the product
                            // code, with " - " between name and code. C# string concatenation
                            // turns a null FeatureName or ProductCode into an empty string rather
                            // than failing. The trace runs once per feature, before the append.
                            Dus.Trace2("LicenseName.Base " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2921, "GetFeatureLicenseNames");
                            // The entry is looked up again by key instead of through a local, and
                            // the lookup always succeeds because the Add above inserted that key.
                            // The append reaches the stored list whether OptionInfo is a class or
                            // a struct, because featureInfo holds a reference to the list created
                            // at insertion.
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Base].featureInfo.Add(tmp);
                        }

                        // C# does not allow fall-through between non-empty cases, so each case
                        // must end here. As a result, each resource fills exactly one entry.
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_SCAN2FILE_ENABLED_Rsvc:
                        // LicenseName.Scan2file appears three times: in this Add, in the trace
                        // label and in the indexer below. The three must change together, since
                        // indexing with a key that was never added throws KeyNotFoundException.
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Scan2file, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            // Each case's trace label is written out by hand and is not derived
                            // from the key. Renaming a LicenseName member leaves the old label in
                            // the log unless this string is edited too.
                            Dus.Trace2("LicenseName.Scan2file " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2932, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Scan2file].featureInfo.Add(tmp);
                        }
                        break;
                    // OPTION_TYPE_E_SHREDDING_ENABLED_Rsvc is stored under LicenseName.Eshredding.
                    // The two enums spell the name differently, so a search for one form will not
                    // find the other.
                    case RemOptionTypeEnum.OPTION_TYPE_E_SHREDDING_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Eshredding, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Eshredding " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2943, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Eshredding].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_DPLINK_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Dplink, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Dplink " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2954, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Dplink].featureInfo.Add(tmp);
                        }
                        break;
                    // Each font option type gets its own key: JAPANESE maps to FontJapanese here,
                    // and below CHN_SIMPLIFIED maps to FontSimplifiedChinese, CHN_TRADITIONAL to
                    // FontTraditionalChinese and KOREAN to FontKorean. Each is a separate entry
                    // with its own RequiresReboot flag and feature list.
                    case RemOptionTypeEnum.OPTION_TYPE_FONT_JAPANESE_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.FontJapanese, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.FontJapanese " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2965, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.FontJapanese].featureInfo.Add(tmp);
                        }

                        break;
                    // The option type and the key use different words here (CHN_SIMPLIFIED against
                    // FontSimplifiedChinese), so a search by the enum name alone will not find the
                    // key.
                    case RemOptionTypeEnum.OPTION_TYPE_FONT_CHN_SIMPLIFIED_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.FontSimplifiedChinese, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.FontSimplifiedChinese " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2976, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.FontSimplifiedChinese].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_FONT_CHN_TRADITIONAL_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.FontTraditionalChinese, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.FontTraditionalChinese " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2987, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.FontTraditionalChinese].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_FONT_KOREAN_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.FontKorean, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.FontKorean " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 2998, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.FontKorean].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_KODAK_TICKET_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.KodakTicket, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.KodakTicket " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3009, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.KodakTicket].featureInfo.Add(tmp);
                        }                        
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_MULTIPLE_QUEUES_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.MultipleQueues, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.MultipleQueues " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3020, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.MultipleQueues].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_DOCBOX_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Docbox, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Docbox " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3031, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Docbox].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_PAGEPROGRAMMING_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.PageProgramming, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.PageProgramming " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3042, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.PageProgramming].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_SCHEDULE_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Schedule, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Schedule " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3053, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Schedule].featureInfo.Add(tmp);
                        }
                        break;
                    // Each entry takes RequiresReboot only from its own resource, and no flag is
                    // combined across entries. Two license entries in the result may therefore
                    // disagree.
                    case RemOptionTypeEnum.OPTION_TYPE_ACCOUNTING_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Accounting, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Accounting " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3064, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Accounting].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_STREAMING_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Streaming, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Streaming " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3075, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Streaming].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_BLACK_SHEETS_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.BlackSheets, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.BlackSheets " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3086, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.BlackSheets].featureInfo.Add(tmp);
                        }
                        break;
                    // Worked example: take a resource with option type
                    // OPTION_TYPE_MICR_ENABLED_Rsvc, flag true and one enabled-feature child. It
                    // yields featureNames[LicenseName.Micr] with RequiresReboot true and a
                    // one-element featureInfo list, plus exactly one trace line starting with
                    // "LicenseName.Micr ".
                    case RemOptionTypeEnum.OPTION_TYPE_MICR_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Micr, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Micr " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3097, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Micr].featureInfo.Add(tmp);
                        }                        
                        break;
                    // OPTION_TYPE_COLORSCAN_ENABLED_Rsvc is stored under
                    // LicenseName.ColorScanning. The key is spelled longer than the enum member.
                    case RemOptionTypeEnum.OPTION_TYPE_COLORSCAN_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.ColorScanning, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.ColorScanning " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3108, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.ColorScanning].featureInfo.Add(tmp);
                        }
                        break;
                    // REMOTE_SERVICES maps to RemoteServices here, and MC_REMOTE_MANAGER maps
                    // further down to the separate key RemoteManager. The two never share an
                    // entry.
                    case RemOptionTypeEnum.OPTION_TYPE_REMOTE_SERVICES_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.RemoteServices, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.RemoteServices " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3119, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.RemoteServices].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_CONFIGURABLE_POC_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.ConfigurablePoc, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.ConfigurablePoc " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3130, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.ConfigurablePoc].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_CANON_SERVICE_INTEROPERABILITY_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.CanonServiceInteroperability, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.CanonServiceInteroperability " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3141, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.CanonServiceInteroperability].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_ADVANCED_COLOR_MANAGEMENT_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.AdvancedColorManagement, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.AdvancedColorManagement " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3152, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.AdvancedColorManagement].featureInfo.Add(tmp);
                        }
                        break;
                    // OPTION_TYPE_TP_IPDSPDF_ENABLED_Rsvc is stored under LicenseName.TpIpdspdf,
                    // with the same letters in a different case.
                    case RemOptionTypeEnum.OPTION_TYPE_TP_IPDSPDF_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.TpIpdspdf, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.TpIpdspdf " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3163, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.TpIpdspdf].featureInfo.Add(tmp);
                        }
                        break;
                    // OPTION_TYPE_APPE_PRT_PROCESSING_ENABLED_Rsvc is stored under
                    // LicenseName.AppeTrapping. Only the first part of the two names matches, so a
                    // search by the enum name will not find the key.
                    case RemOptionTypeEnum.OPTION_TYPE_APPE_PRT_PROCESSING_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.AppeTrapping, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.AppeTrapping " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3174, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.AppeTrapping].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_EXTENDED_KOM_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.ExtendedKom, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.ExtendedKom " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3185, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.ExtendedKom].featureInfo.Add(tmp);
                        }
                        break;
                    // Each region option type gets its own key: REGION_CN maps to RegionCn here,
                    // and REGION_KR maps to RegionKr in the next case.
                    case RemOptionTypeEnum.OPTION_TYPE_REGION_CN_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.RegionCn, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.RegionCn " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3196, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.RegionCn].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_REGION_KR_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.RegionKr, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.RegionKr " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3207, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.RegionKr].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_INTEGRITY_CHECK_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.IntegrityCheck, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.IntegrityCheck " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3218, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.IntegrityCheck].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_MC_REMOTE_MANAGER_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.RemoteManager, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.RemoteManager " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3229, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.RemoteManager].featureInfo.Add(tmp);
                        }
                        break;
                    // OPTION_TYPE_VPAC_ENABLED_Rsvc is stored under LicenseName.VolumePac. The two
                    // names share no common spelling.
                    case RemOptionTypeEnum.OPTION_TYPE_VPAC_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.VolumePac, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.VolumePac " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3240, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.VolumePac].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_TUNABLE_PROCESS_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.TunableProcess, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.TunableProcess " + tmp.FeatureName + " - " + tmp.ProductCode, 
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3251, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.TunableProcess].featureInfo.Add(tmp);
                        }
                        break;
                    // OPTION_TYPE_MO7INK_ENABLED_Rsvc maps to LicenseName.Mo7Ink, with the same
                    // letters in a different case.
                    case RemOptionTypeEnum.OPTION_TYPE_MO7INK_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.Mo7Ink, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.Mo7Ink " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3262, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.Mo7Ink].featureInfo.Add(tmp);
                        }
                        break;
                    case RemOptionTypeEnum.OPTION_TYPE_ROLLPLANNER_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.RollPlanner, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.RollPlanner " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3273, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.RollPlanner].featureInfo.Add(tmp);
                        }
                        break;
                    // OPTION_TYPE_EDK_ENABLED_Rsvc is stored under LicenseName.EncryptedDisk. The
                    // two names share no common spelling.
                    case RemOptionTypeEnum.OPTION_TYPE_EDK_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.EncryptedDisk, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.EncryptedDisk " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3284, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.EncryptedDisk].featureInfo.Add(tmp);
                        }
                        break;
                    // This is the last listed option type; any value not matched by now falls to
                    // default.
                    case RemOptionTypeEnum.OPTION_TYPE_PIN_CURING_ENABLED_Rsvc:
                        featureNames.Add(global::Ixvera.IFace.Licenses.LicenseName.PinCuring, new OptionInfo { RequiresReboot = requiresReboot, featureInfo = new List<FeatureInfo>() });
                        foreach (var item in resSpdLicenseNames)
                        {
                            FeatureInfo tmp = GetFeatureInfo(item);
                            Dus.Trace2("LicenseName.PinCuring " + tmp.FeatureName + " - " + tmp.ProductCode,
                                "DUS", "C:\\agent01\\_work\\5\\s\\ctlrsvc\\config2\\Server\\src\\PersistClient.cs", 3295, "GetFeatureLicenseNames");
                            featureNames[global::Ixvera.IFace.Licenses.LicenseName.PinCuring].featureInfo.Add(tmp);
                        }                        
                        break;                   
                    // An option type without a case, including any integer with no enum member,
                    // adds nothing and produces no trace. A new license type needs its own case
                    // here, following the three-step pattern, before it can appear in the result.
                    default:
                        break;
                }
            }           
        }

        /// <summary>
        /// Retrieves all license names for speed from persistence.
        /// </summary>
        public void GetSpeedLicenseNames(out IDictionary<ConfigSpeedLicense, OptionInfo> speedNames)
        {
            // As in the feature method, the out dictionary is a new empty one on each call. With
            // no child resources it is returned empty.
            speedNames = new Dictionary<ConfigSpeedLicense, OptionInfo>();
            // This reads the same source list as GetFeatureLicenseNames, fetched again here. Both
            // methods therefore see the same option resources when called back to back without a
            // change in persistence.
            List<IResource> resListLicenseNames = mResListSoftwareOptions.GetAllChildResources();
            // Each resource is passed on whole with no filtering in this loop. Which option types
            // produce speed entries is decided entirely inside AddFeatureInfoIfAvailable.
            foreach (IResource licenseNameResource in resListLicenseNames)
            {
                // C# evaluates the arguments left to right before the call. They are the option
                // type cast to RemOptionTypeEnum without a range check, the
                // OPTIONS_USER_USE_PERIODS_Rsvc flag, and the children of the enabled-features
                // child, which is fetched for every resource. speedNames is passed by ref so that
                // every iteration works on the caller's dictionary, and the helper could even
                // replace it.
                AddFeatureInfoIfAvailable((global::Ixvera.ctlrsvc.Persist.Types.RemOptionTypeEnum)licenseNameResource.GetIntAttribute((int)TagIdEnum.OPTION_TYPE_TAG_Rsvc),
                                             licenseNameResource.GetBooleanAttribute((int)TagIdEnum.OPTIONS_USER_USE_PERIODS_Rsvc),
                                             licenseNameResource.GetChildResource((int)TagIdEnum.OPTION_ENABLED_FEATURES_TAG_Rsvc).GetAllChildResources(),
                                             ref speedNames);
            }
        }
    }
}
