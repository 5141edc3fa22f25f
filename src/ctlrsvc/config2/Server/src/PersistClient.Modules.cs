/*
 * Reads and writes configuration values kept as attributes on persistence resources, mostly on
 * module entries in mResListModules that are matched by their ATTR_NAME value, and also on the
 * system-config resource, the software-config resource and the system shared data resource. Most
 * setters first find or create the target resource. They then either set the attribute if it
 * already exists, or create it and write the real value, so callers never have to create
 * attributes first. Many getters return a fixed default (empty string, 0, NONE, OFF, false,
 * FACE_UNDEFINED) when the module or attribute is missing. Enum values pass between config-side
 * types and stored REM-side integers through mapping dictionaries.
 */
using System.Collections.Generic;
using Ixvera.IFace.Persisti;
using Ixvera.IFace.Systemconfig;
using Ixvera.Proglibs.Dus;
using Ixvera.ctlrsvc.Persist.Types;

namespace Ixvera.Ctlrsvc.Config2
{
    public partial class PersistClient
    {
        /// <summary>
        /// Stores the external finisher type as an integer in ATTR_OEM_TYPE of the
        /// "ExternalFinisher" module entry. The value is converted through
        /// getPersistExternalFinisherType. The module entry and the attribute are both created when
        /// missing.
        /// </summary>
        public void SetExternalFinisherType(ExternalFinisherType name)
        {
            var moduleName = "ExternalFinisher";
            // The returned module is used without any found or null check, so the rest of the
            // method relies on this helper always handing back a usable resource.
            var module = GetModuleAndCreateIfNotExist(moduleName);
        
            if (module.HasAttribute(ATTR_OEM_TYPE))
            {
                module.SetIntAttribute(ATTR_OEM_TYPE, (int) getPersistExternalFinisherType(name));
            }
            else
            {
                Dus.Trace2("SetExternalFinisherType: creating attribute ATTR_OEM_TYPE with value " + name);
                // A missing attribute is created with a placeholder value of "1". The
                // SetIntAttribute call right after it writes the real converted type, so both
                // branches end with the same stored value.
                Dus.Assert(module.CreateAttribute(
                    new AttributeItem
                    {
                        Id = ATTR_OEM_TYPE,
                        Properties = new AttributeProperties {Access = AccessType.RW_ALL},
                        Value = "1" //does not matter - all SetAttribute functions will change the value
                    }
                ), "Could not create attribute ATTR_OEM_TYPE");
                module.SetIntAttribute(ATTR_OEM_TYPE, (int) getPersistExternalFinisherType(name));
            }
        }
        
        /// <summary>
        /// Returns the sheet finisher's name, kept in ATTR_COMMENT of the "SheetFinishingDevice"
        /// module entry. Returns "" when the entry or the attribute is missing. Unlike the setter,
        /// it never creates anything.
        /// </summary>
        public string GetExternalSheetFinisherName()
        {
            Dus.Trace2("GetExternalSheetFinisherName");
            var moduleName = "SheetFinishingDevice";
            var ret = "";

            var foundExternalSheetFinisher = false;
            // The out flag is checked before the returned resource is used, because a missing
            // entry must not be dereferenced.
            var externalSheetFinisher = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName,
                out foundExternalSheetFinisher);
            if (foundExternalSheetFinisher && externalSheetFinisher.HasAttribute(ATTR_COMMENT))
            {
                ret = externalSheetFinisher.GetStringAttribute(ATTR_COMMENT);
            }

            return ret;
        }

        /// <summary>
        /// Writes the name into ATTR_COMMENT, creating the module entry if needed. When the
        /// attribute is missing, it is created with the name as its value, so no separate set call
        /// follows in that branch.
        /// </summary>
        public void SetExternalSheetFinisherName(string name)
        {
            Dus.Trace2("SetExternalSheetFinisherName");
            var moduleName = "SheetFinishingDevice";
            var module = GetModuleAndCreateIfNotExist(moduleName);
            if (module.HasAttribute(ATTR_COMMENT))
            {
                module.SetStringAttribute(ATTR_COMMENT, name);
            }
            else
            {
                var attr = new AttributeItem
                {
                    Id = ATTR_COMMENT
                };
                attr.Value = name;
                module.CreateAttribute(attr);
            }
        }

        /// <summary>
        /// Resolves the sheet finisher type in two steps, where a later step overrides an earlier
        /// one. It starts at NONE, replaces that with the system-wide ATTR_SFD_TYPE from
        /// mResSystemConfig if present, then replaces it again with the module entry's own
        /// ATTR_SFD_TYPE if present. Example: the system value maps to type A and the module value
        /// maps to type B, so the result is B. With no module entry the result is A, and with
        /// neither attribute it is NONE.
        /// </summary>
        public ExternalSheetFinisherType GetExternalSheetFinisherType()
        {
            Dus.Trace2("GetExternalSheetFinisherType");
            var moduleName = "SheetFinishingDevice";
            var ret = ExternalSheetFinisherType.NONE;
            if (mResSystemConfig.HasAttribute(ATTR_SFD_TYPE))
            {
                // The stored integer is cast to the REM enum and translated through
                // mRem2ConfigExternalSheetFinisherType, the same map used for the module value
                // below.
                var value = (RemTypeSfdEnum)mResSystemConfig.GetIntAttribute(ATTR_SFD_TYPE);
                ret = mRem2ConfigExternalSheetFinisherType[value];
                Dus.Trace2("Default external sheet finisher type from SystemConfig: " + ret);
            }

            var foundExternalSheetFinisher = false;
            var externalSheetFinisher = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName,
                out foundExternalSheetFinisher);
            if (foundExternalSheetFinisher && externalSheetFinisher.HasAttribute(ATTR_SFD_TYPE))
            {
                var value = (RemTypeSfdEnum)externalSheetFinisher.GetIntAttribute(ATTR_SFD_TYPE);
                ret = mRem2ConfigExternalSheetFinisherType[value];
            }

            return ret;
        }
        
        /// <summary>
        /// Writes ATTR_SFD_TYPE on the "SheetFinishingDevice" module entry, creating the entry and
        /// attribute when missing. Because GetExternalSheetFinisherType prefers the module value, a
        /// value set here overrides the system-config default on later reads.
        /// </summary>
        public void SetExternalSheetFinisherType(ExternalSheetFinisherType name)
        {
            var moduleName = "SheetFinishingDevice";
            var module = GetModuleAndCreateIfNotExist(moduleName);
        
            if (module.HasAttribute(ATTR_SFD_TYPE))
            {
                module.SetIntAttribute(ATTR_SFD_TYPE, (int) getPersistExternalSheetFinisherType(name));
            }
            else
            {
                Dus.Trace2("SetExternalFinisherType: creating attribute ATTR_SFD_TYPE with value " + name);
                // The placeholder "1" only exists so the attribute can be created. The next
                // SetIntAttribute writes the value converted by
                // getPersistExternalSheetFinisherType.
                Dus.Assert(module.CreateAttribute(
                    new AttributeItem
                    {
                        Id = ATTR_SFD_TYPE,
                        Properties = new AttributeProperties {Access = AccessType.RW_ALL},
                        Value = "1" //does not matter - all SetAttribute functions will change the value
                    }
                ), "Could not create attribute ATTR_SFD_TYPE");
                module.SetIntAttribute(ATTR_SFD_TYPE, (int) getPersistExternalSheetFinisherType(name));
            }
        }
        
        /// <summary>
        /// Reads the spiral cleaner warning threshold from
        /// ATTR_PRINT_HEAD_POSITION_MAINTENANCE_PRINT_COUNT on the system config, returning 0 when
        /// the attribute is missing.
        /// </summary>
        public int GetSpiralCleanerWarningThreshold()
        {
            Dus.Trace2("GetSpiralCleanerWarningThreshold");
            var warningThreshold = 0;

            if (mResSystemConfig.HasAttribute(ATTR_PRINT_HEAD_POSITION_MAINTENANCE_PRINT_COUNT))
            {
                warningThreshold = mResSystemConfig.GetIntAttribute(ATTR_PRINT_HEAD_POSITION_MAINTENANCE_PRINT_COUNT);
            }

            return warningThreshold;
        }

        /// <summary>
        /// Writes the threshold only when the attribute already exists on the system config. It
        /// never creates the attribute, so on a configuration without it the call changes nothing
        /// and the getter keeps returning 0.
        /// </summary>
        public void SetSpiralCleanerWarningThreshold(int warningThreshold)
        {
            Dus.Trace2("SetSpiralCleanerWarningThreshold");
            if (mResSystemConfig.HasAttribute(ATTR_PRINT_HEAD_POSITION_MAINTENANCE_PRINT_COUNT))
            {
                Dus.Trace2("Cleaner Warning Threshold set to " + warningThreshold);
                mResSystemConfig.SetIntAttribute(ATTR_PRINT_HEAD_POSITION_MAINTENANCE_PRINT_COUNT, warningThreshold);
            }
        }

        /// <summary>
        /// Returns the external finisher's recovery strategy. The stored REM integer is translated
        /// with mRem2ConfigRecoveryStrategy. The result defaults to OFF when the "ExternalFinisher"
        /// entry or its ATTR_RECOVERY_STRATEGY attribute is missing.
        /// </summary>
        public RecoveryStrategy GetExternalFinisherRecoveryStrategy()
        {
            Dus.Trace2("GetExternalFinisherRecoveryStrategy");
            var moduleName = "ExternalFinisher";
            var ret = RecoveryStrategy.OFF;
            var foundExternalFinisher = false;
            var externalFinisher = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName,
                out foundExternalFinisher);
            if (foundExternalFinisher && externalFinisher.HasAttribute(ATTR_RECOVERY_STRATEGY))
            {
                var remRecoveryStrategy =
                    (RemErrorRecoveryStrategyEnum) externalFinisher.GetIntAttribute(ATTR_RECOVERY_STRATEGY);
                ret = mRem2ConfigRecoveryStrategy[remRecoveryStrategy];
            }

            return ret;
        }
        
        /// <summary>
        /// Stores the strategy as a REM integer produced by mConfig2RemRecoveryStrategy, creating
        /// the module entry and attribute when needed. The getter returns the same value only if
        /// mRem2ConfigRecoveryStrategy maps that REM value back to it.
        /// </summary>
        public void SetExternalFinisherRecoveryStrategy(RecoveryStrategy preferredValue)
        {
            Dus.Trace2("SetExternalFinisherRecoveryStrategy");
            var moduleName = "ExternalFinisher";
            var externalFinisherModule = GetModuleAndCreateIfNotExist(moduleName);
            if (externalFinisherModule.HasAttribute(ATTR_RECOVERY_STRATEGY))
            {
                externalFinisherModule.SetIntAttribute(ATTR_RECOVERY_STRATEGY,
                    (int) mConfig2RemRecoveryStrategy[preferredValue]);
            }
            else
            {
                // The created attribute gets RW_ALL access and a placeholder. The set call below
                // writes the mapped value in the same way as the branch for an existing attribute.
                Dus.Assert(externalFinisherModule.CreateAttribute(
                    new AttributeItem
                    {
                        Id = ATTR_RECOVERY_STRATEGY,
                        Properties = new AttributeProperties {Access = AccessType.RW_ALL},
                        Value = "1" //does not matter - all SetAttribute functions will change the value
                    }
                ), "Could not create attribute ATTR_RECOVERY_STRATEGY");
                externalFinisherModule.SetIntAttribute(ATTR_RECOVERY_STRATEGY,
                    (int) mConfig2RemRecoveryStrategy[preferredValue]); //set new value
            }
        }
        
        /// <summary>
        /// Same lookup and mapping as GetExternalFinisherRecoveryStrategy, but on the
        /// "SheetFinishingDevice" entry. It also returns OFF when the entry or attribute is
        /// missing.
        /// </summary>
        public RecoveryStrategy GetExternalSheetFinisherRecoveryStrategy()
        {
            Dus.Trace2("GetExternalSheetFinisherRecoveryStrategy");
            var moduleName = "SheetFinishingDevice";
            var ret = RecoveryStrategy.OFF;
            var foundExternalSheetFinisher = false;
            var externalSheetFinisher = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName,
                out foundExternalSheetFinisher);
            if (foundExternalSheetFinisher && externalSheetFinisher.HasAttribute(ATTR_RECOVERY_STRATEGY))
            {
                var remRecoveryStrategy =
                    (RemErrorRecoveryStrategyEnum) externalSheetFinisher.GetIntAttribute(ATTR_RECOVERY_STRATEGY);
                ret = mRem2ConfigRecoveryStrategy[remRecoveryStrategy];
            }

            return ret;
        }
        
        /// <summary>
        /// Same create-or-set sequence as SetExternalFinisherRecoveryStrategy, applied to the
        /// "SheetFinishingDevice" module entry.
        /// </summary>
        public void SetExternalSheetFinisherRecoveryStrategy(RecoveryStrategy preferredValue)
        {
            Dus.Trace2("SetExternalSheetFinisherRecoveryStrategy");
            var moduleName = "SheetFinishingDevice";
            var externalSheetFinisherModule = GetModuleAndCreateIfNotExist(moduleName);
            if (externalSheetFinisherModule.HasAttribute(ATTR_RECOVERY_STRATEGY))
            {
                externalSheetFinisherModule.SetIntAttribute(ATTR_RECOVERY_STRATEGY,
                    (int) mConfig2RemRecoveryStrategy[preferredValue]);
            }
            else
            {
                Dus.Assert(externalSheetFinisherModule.CreateAttribute(
                    new AttributeItem
                    {
                        Id = ATTR_RECOVERY_STRATEGY,
                        Properties = new AttributeProperties {Access = AccessType.RW_ALL},
                        Value = "1" //does not matter - all SetAttribute functions will change the value
                    }
                ), "Could not create attribute ATTR_RECOVERY_STRATEGY");
                externalSheetFinisherModule.SetIntAttribute(ATTR_RECOVERY_STRATEGY,
                    (int) mConfig2RemRecoveryStrategy[preferredValue]); //set new value
            }
        }
        
        /// <summary>
        /// Reads the four version parts from the software-config child of
        /// mResourceServicesSettings. There are no existence checks, so all four attributes must be
        /// present. The level number comes from ATTR_LATE_ISSUE_NR.
        /// </summary>
        public void GetEswSoftwareVersion(
            out int versionNumber,
            out int releaseNumber,
            out int levelNumber,
            out int patchNumber)
        {
            var softwareConfigResource = mResourceServicesSettings.GetChildResource(ResType.RESTYPE_SOFTWARE_CONFIG);
            versionNumber = softwareConfigResource.GetIntAttribute(ATTR_VERSION_NUMBER);
            releaseNumber = softwareConfigResource.GetIntAttribute(ATTR_RELEASE_NUMBER);
            levelNumber = softwareConfigResource.GetIntAttribute(ATTR_LATE_ISSUE_NR);
            patchNumber = softwareConfigResource.GetIntAttribute(ATTR_PATCH_VERSION_NUMBER);
        }

        /// <summary>
        /// Writes the same four version parts to two places, both through WriteRemVersion. The
        /// first is the software-config resource read by GetEswSoftwareVersion. The second is child
        /// resource 57 of the module-list entry whose ATTR_MODULE_ID is "101".
        /// </summary>
        public void SetEswVersion(int versionNumber, int releaseNumber, int levelNumber, int patchNumber)
        {
            Dus.Trace2("SetEswVersion: " + versionNumber + releaseNumber + levelNumber + patchNumber);
            var softwareConfigResource = mResourceServicesSettings.GetChildResource(ResType.RESTYPE_SOFTWARE_CONFIG);
            WriteRemVersion(softwareConfigResource, versionNumber, releaseNumber, levelNumber, patchNumber);

            bool found;
            // The path goes root → config root → module list → the entry matched by
            // ATTR_MODULE_ID. Here the match is by module id, not by the ATTR_NAME used elsewhere
            // in this class.
            var resModule_Base = mRoot.GetChildResource(ResType.RESTYPE_CONFIG_ROOT).GetChildResource(ResType.RESTYPE_MODULE_LIST).GetChildResourceByAttributeValue(ATTR_MODULE_ID, "101", out found);
            WriteRemVersion(resModule_Base.GetChildResource(57), versionNumber, releaseNumber, levelNumber, patchNumber);
        }

        /// <summary>
        /// Reads the value straight from mCtlrsvc with no existence check and no default.
        /// </summary>
        public int GetZflsoMinZSize()
        {
            Dus.Trace2("GetZflsoMinZSize");
            return mCtlrsvc.GetIntAttribute(ATTR_ZFLSO_MIN_Z_SIZE);
        }
        
        /// <summary>
        /// The expanded media flag lives on mResSystemConfig and is read without a HasAttribute
        /// check, so the attribute must exist.
        /// </summary>
        public bool IsExpandedMediaCapabilityEnabled()
        {
            Dus.Trace2("IsExpandedMediaCapabilityEnabled");
            return mResSystemConfig.GetBooleanAttribute(ATTR_EXPANDEDMEDIA_CAPABILITY);
        }

        /// <summary>
        /// Writes the flag on mResSystemConfig without creating the attribute first.
        /// </summary>
        public void SetExpandedMediaCapabilityModeEnabled(bool enabled)
        {
            Dus.Trace2("SetExpandedMediaCapabilityModeEnabled");
            mResSystemConfig.SetBooleanAttribute(ATTR_EXPANDEDMEDIA_CAPABILITY, enabled);
        }

        /// <summary>
        /// The system shared data child is looked up from mRoot on every call rather than cached.
        /// </summary>
        public bool GetLongSheetSupportEnabled()
        {
            Dus.Trace2("GetLongSheetSupportEnabled");
            return mRoot.GetChildResource(ResType.RESTYPE_SYSTEM_SHARED_DATA).GetBooleanAttribute(ATTR_LONGSHEET);
        }

        public void SetLongSheetSupportEnabled(bool enabled)
        {
            Dus.Trace2("SetLongSheetSupportEnabled");
            mRoot.GetChildResource(ResType.RESTYPE_SYSTEM_SHARED_DATA)
                .SetBooleanAttribute(ATTR_LONGSHEET, enabled);
        }

        /// <summary>
        /// Marks a module as present or absent. It ensures a module entry named moduleName exists,
        /// writes ATTR_AVAILABLE, then forwards the same call to mPersistSpecificClient. Forwarding
        /// happens whether or not the entry had to be created.
        /// </summary>
        public void SetModulePresent(string moduleName, bool present)
        {
            Dus.Trace2("setting module [" + moduleName + "] as:" + present);
            bool _found;
            IResource res = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName, out _found);
            if (!_found)
            {
                // New entries created here use BACKUP_ALL, as in AddModuleIfNotExists. SetCiNumber
                // and SetSerialNumber create theirs with BACKUP_ASK.
                ResourceProperties res_prop = new ResourceProperties();
                res_prop.Backup = BackupType.BACKUP_ALL;
                res_prop.Temporary = false;
                res_prop.Access = AccessType.RW_ALL;

                AttributeItem att_name = new AttributeItem();
                att_name.Id = ATTR_NAME;

                AttributeItem att_new = new AttributeItem();
                att_new.Id = ATTR_NEW;

                // _found is reused as the success flag of CreateChildResource. The new resource
                // gets its ATTR_NAME and ATTR_NEW attributes before AddChildResource attaches it
                // to the list.
                res = mResListModules.CreateChildResource(ResType.RESTYPE_MODULE, res_prop, out _found);
                Dus.Assert(_found, "Failed creating child resource");

                att_name.Value = moduleName;
                att_new.Value = "0";
                
                res.CreateAttribute(att_name);
                res.CreateAttribute(att_new);

                mResListModules.AddChildResource(res);
            }

            // Entries created elsewhere may lack ATTR_AVAILABLE, so the attribute is created on
            // demand before the boolean is written.
            if (res.HasAttribute(ATTR_AVAILABLE))
            {
                res.SetBooleanAttribute(ATTR_AVAILABLE, present);
            }
            else
            {
                var att_avail = new AttributeItem();
                att_avail.Id = ATTR_AVAILABLE;
                att_avail.Properties = new AttributeProperties();
                att_avail.Properties.Access = AccessType.RW_ALL;
                att_avail.Value = "0";
                res.CreateAttribute(att_avail);
                res.SetBooleanAttribute(ATTR_AVAILABLE, present);
            }

            mPersistSpecificClient.setModulePresent(moduleName, present);
        }

        /// <summary>
        /// Creates a module entry with ATTR_NAME, ATTR_NEW and ATTR_AVAILABLE when none with this
        /// name exists. An existing entry is left untouched, including its availability.
        /// </summary>
        public void AddModuleIfNotExists(string moduleName)
        {
            bool _found;
            IResource res = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName, out _found);
            if (!_found)
            {
                Dus.Trace2("adding module: " + moduleName);
                ResourceProperties res_prop = new ResourceProperties();
                res_prop.Backup = BackupType.BACKUP_ALL;
                res_prop.Temporary = false;
                res_prop.Access = AccessType.RW_ALL;

                AttributeItem att_name = new AttributeItem();
                att_name.Id = ATTR_NAME;

                AttributeItem att_new = new AttributeItem();
                att_new.Id = ATTR_NEW;
                
                AttributeItem att_avail = new AttributeItem();
                att_avail.Id = ATTR_AVAILABLE;

                res = mResListModules.CreateChildResource(ResType.RESTYPE_MODULE, res_prop, out _found);
                
                att_name.Properties = new AttributeProperties();
                att_new.Properties = new AttributeProperties();
                att_avail.Properties = new AttributeProperties();
                att_name.Properties.Access = AccessType.RW_ALL;
                att_new.Properties.Access = AccessType.RW_ALL;
                att_avail.Properties.Access = AccessType.RW_ALL;

                // The creation result is asserted only after the attribute items are prepared.
                // Nothing has been written to the resource yet at this point.
                Dus.Assert(_found, "Failed creating child resource");
                att_name.Value = moduleName;
                att_new.Value = "0";
                att_avail.Value = "0";

                res.CreateAttribute(att_name);
                res.CreateAttribute(att_new);
                res.CreateAttribute(att_avail);

                // The boolean setters write false explicitly after creation, so the stored values
                // do not depend on how the "0" placeholders are read.
                res.SetBooleanAttribute(ATTR_NEW, false);    //new
                res.SetBooleanAttribute(ATTR_AVAILABLE, false);

                mResListModules.AddChildResource(res);
            }
        }

        /// <summary>
        /// Returns false when no entry named moduleName exists. For an existing entry without
        /// ATTR_AVAILABLE, it returns true and also creates the attribute with true, so this getter
        /// can write. Example: an entry created by another path without ATTR_AVAILABLE reads as
        /// present, and every later call reads the stored true.
        /// </summary>
        public bool GetModulePresent(string moduleName)
        {
            var present = false;

            bool _found;
            IResource res = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName, out _found);
            if (_found)
            {
                if (res.HasAttribute(ATTR_AVAILABLE))
                {
                    present = res.GetBooleanAttribute(ATTR_AVAILABLE);
                }
                else
                {
                    present = true;
                    var att_avail = new AttributeItem();
                    att_avail.Id = ATTR_AVAILABLE;
                    att_avail.Properties = new AttributeProperties();
                    att_avail.Properties.Access = AccessType.RW_ALL;
                    att_avail.Value = "0";
                    res.CreateAttribute(att_avail);

                    res.SetBooleanAttribute(ATTR_AVAILABLE, true);
                }
            }

            return present;
        }

        /// <summary>
        /// Returns the module's ATTR_PU_CI, or 0 when the entry or attribute is missing. An
        /// existing entry without the attribute gets ATTR_PU_CI created with "0". A missing entry
        /// is not created.
        /// </summary>
        public int GetCiNumber(string moduleName)
        {
            int ci = 0;
            bool _found;

            IResource mod_res = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName, out _found);
            if (_found)
            {
                if (mod_res.HasAttribute(ATTR_PU_CI))
                {
                    ci = mod_res.GetIntAttribute(ATTR_PU_CI);
                }
                else
                {
                    var att = new AttributeItem();
                    att.Id = ATTR_PU_CI;
                    att.Properties = new AttributeProperties();
                    att.Properties.Access = AccessType.RW_ALL;
                    att.Value = ci.ToString();
                    mod_res.CreateAttribute(att);
                }
            }

            return ci;
        }

        /// <summary>
        /// Writes the module's ATTR_PU_CI, first creating the entry if needed with BACKUP_ASK,
        /// ATTR_NEW false and ATTR_AVAILABLE false. A module first seen through this call therefore
        /// reads as not present in GetModulePresent until SetModulePresent runs.
        /// </summary>
        public void SetCiNumber(string moduleName, int ci)
        {
            bool _found;
            IResource mod_res = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName, out _found);

            if (!_found)
            {
                Dus.Trace2("adding module: " + moduleName);

                ResourceProperties res_prop = new ResourceProperties();
                res_prop.Backup = BackupType.BACKUP_ASK;
                res_prop.Temporary = false;
                res_prop.Access = AccessType.RW_ALL;

                AttributeItem att_name = new AttributeItem();
                att_name.Id = ATTR_NAME;

                AttributeItem att_new = new AttributeItem();
                att_new.Id = ATTR_NEW;

                AttributeItem att_3 = new AttributeItem();
                att_3.Id = ATTR_AVAILABLE;

                att_name.Properties = new AttributeProperties();
                att_new.Properties = new AttributeProperties();
                att_3.Properties = new AttributeProperties();
                att_name.Properties.Access = AccessType.RW_ALL;
                att_new.Properties.Access = AccessType.RW_ALL;
                att_3.Properties.Access = AccessType.RW_ALL;

                mod_res = mResListModules.CreateChildResource(ResType.RESTYPE_MODULE, res_prop, out _found);
                Dus.Assert(_found, "Failed creating child resource");

                att_name.Value = moduleName;
                att_new.Value = "0";

                att_3.Value = "0";
                mod_res.CreateAttribute(att_name);
                mod_res.CreateAttribute(att_new);

                mod_res.CreateAttribute(att_3);
                mod_res.SetBooleanAttribute(ATTR_NEW, false);  //new

                mod_res.SetBooleanAttribute(ATTR_AVAILABLE, false);

                mResListModules.AddChildResource(mod_res);
            }

            // An existing attribute is overwritten. A missing one is created with ci already as
            // its value, so no separate set call is needed.
            if (mod_res.HasAttribute(ATTR_PU_CI))
            {
                mod_res.SetIntAttribute(ATTR_PU_CI, ci);
            }
            else
            {
                var att = new AttributeItem();
                att.Id = ATTR_PU_CI;
                att.Properties = new AttributeProperties();
                att.Properties.Access = AccessType.RW_ALL;

                att.Value = ci.ToString();
                mod_res.CreateAttribute(att);
            }
        }

        /// <summary>
        /// Same entry creation as SetCiNumber, then writes serial into ATTR_SERIAL. The attribute
        /// is created with the serial as its initial value when missing.
        /// </summary>
        public void SetSerialNumber(string moduleName, int serial)
        {
            bool _found;
            IResource mod_res = mResListModules.GetChildResourceByAttributeValue(ATTR_NAME, moduleName, out _found);

            if (!_found)
            {
                Dus.Trace2("adding module: " + moduleName);

                ResourceProperties res_prop = new ResourceProperties();
                res_prop.Backup = BackupType.BACKUP_ASK;
                res_prop.Temporary = false;
                res_prop.Access = AccessType.RW_ALL;

                AttributeItem att_name = new AttributeItem();
                att_name.Id = ATTR_NAME;

                AttributeItem att_new = new AttributeItem();
                att_new.Id = ATTR_NEW;

                AttributeItem att_3 = new AttributeItem();
                att_3.Id = ATTR_AVAILABLE;
                
                att_name.Properties = new AttributeProperties();
                att_new.Properties = new AttributeProperties();
                att_3.Properties = new AttributeProperties();
                att_name.Properties.Access = AccessType.RW_ALL;
                att_new.Properties.Access = AccessType.RW_ALL;
                att_3.Properties.Access = AccessType.RW_ALL;

                mod_res = mResListModules.CreateChildResource(ResType.RESTYPE_MODULE, res_prop, out _found);
                Dus.Assert(_found, "Failed creating child resource");

                att_name.Value = moduleName;
                att_new.Value = "0";
                att_3.Value = "0";
                mod_res.CreateAttribute(att_name);
                mod_res.CreateAttribute(att_new);
                mod_res.CreateAttribute(att_3);

                mod_res.SetBooleanAttribute(ATTR_NEW, false);  //new

                mod_res.SetBooleanAttribute(ATTR_AVAILABLE, false);

                mResListModules.AddChildResource(mod_res);
            }

            // Only ATTR_SERIAL is touched on an existing entry, and its other attributes keep
            // their values.
            if (mod_res.HasAttribute(ATTR_SERIAL))
            {
                mod_res.SetIntAttribute(ATTR_SERIAL, serial);
            }
            else
            {
                var att = new AttributeItem();
                att.Id = ATTR_SERIAL;
                att.Properties = new AttributeProperties();
                att.Properties.Access = AccessType.RW_ALL;

                att.Value = serial.ToString();
                mod_res.CreateAttribute(att);
            }
        }

        /// <summary>
        /// Looks up the output device for the module and tray through GetOutputDevice. Returns 0
        /// when the device is not found or has no ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET, and
        /// creates nothing.
        /// </summary>
        public int GetPreferredMaxSheetsInStapledSet(string moduleName, string outputTrayName)
        {
            bool found;
            int ret = 0;
            IResource res;
            GetOutputDevice(moduleName, outputTrayName, out res, out found);
            if (found && res.HasAttribute(ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET))
            {
                ret = res.GetIntAttribute(ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET);
            }

            return ret;
        }

        /// <summary>
        /// Gets or creates the output device, then writes the preferred maximum. A new attribute is
        /// created with BACKUP_IN_DEFAULT backup and a "0" placeholder before the real value is
        /// set.
        /// </summary>
        public void SetPreferredMaxSheetsInStapledSet(string moduleName, string outputTrayName, int preferredMaxSheetsInStapledSet)
        {
            IResource res;
            GetOutputDeviceAndCreateIfNotExist(moduleName, outputTrayName, out res);
            if (res.HasAttribute(ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET))
            {
                res.SetIntAttribute(ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET, preferredMaxSheetsInStapledSet);
            }
            else
            {
                var attr = new AttributeItem {Id = ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET};
                attr.Properties = new AttributeProperties();
                attr.Properties.Backup = BackupType.BACKUP_IN_DEFAULT;
                attr.Properties.Access = AccessType.RW_ALL;
                attr.Value = "0";
                res.CreateAttribute(attr);
                res.SetIntAttribute(ATTR_PREFERRED_MAX_SHEETS_IN_STAPLED_SET, preferredMaxSheetsInStapledSet);
            }
        }

        /// <summary>
        /// Returns the stored deposition as a FaceDirection. It falls back to
        /// REM_DEPOSITION_DEVICE_DEPENDENT, which maps to FACE_UNDEFINED, when the device or
        /// attribute is missing.
        /// </summary>
        public FaceDirection GetPreferredFaceDirection(string moduleName, string outputTrayName)
        {
            bool found;
            IResource res;
            GetOutputDevice(moduleName, outputTrayName, out res, out found);

            RemDepositionEnum ret = RemDepositionEnum.REM_DEPOSITION_DEVICE_DEPENDENT;

            // The map covers only three REM values. A stored integer outside them makes the final
            // dictionary lookup throw KeyNotFoundException.
            var remFaceDirectionMap = new Dictionary<RemDepositionEnum, FaceDirection>
            {
                {RemDepositionEnum.REM_DEPOSITION_FACEDOWN, FaceDirection.FACE_DOWN},
                {RemDepositionEnum.REM_DEPOSITION_FACEUP, FaceDirection.FACE_UP},
                {RemDepositionEnum.REM_DEPOSITION_DEVICE_DEPENDENT, FaceDirection.FACE_UNDEFINED}
            };

            if (found && res.HasAttribute(ATTR_DOCUMENT_DEPOSITION))
            {
                ret = (RemDepositionEnum) res.GetIntAttribute(ATTR_DOCUMENT_DEPOSITION);
            }

            Dus.Trace2("GetOutputDevice for module: " + moduleName + " and output tray: " + outputTrayName +
                       " returned: " + ret);

            return remFaceDirectionMap[ret];
        }

        /// <summary>
        /// Converts the FaceDirection to its REM deposition value and stores it on the output
        /// device, creating the device and attribute if needed. The output device is created before
        /// the conversion, so it may already exist when the conversion throws.
        /// </summary>
        public void SetPreferredFaceDirection(string moduleName, string outputTrayName, FaceDirection faceDirection)
        {
            Dus.Trace2("SetPreferredFaceDirection to " + faceDirection + " for module: " + moduleName +
                       " and outputTray: " + outputTrayName);
            IResource res;
            GetOutputDeviceAndCreateIfNotExist(moduleName, outputTrayName, out res);
                
            var faceDirectionRemMap = new Dictionary<FaceDirection, RemDepositionEnum>
            {
                {FaceDirection.FACE_UP, RemDepositionEnum.REM_DEPOSITION_FACEUP},
                {FaceDirection.FACE_DOWN, RemDepositionEnum.REM_DEPOSITION_FACEDOWN},
                {FaceDirection.FACE_UNDEFINED, RemDepositionEnum.REM_DEPOSITION_DEVICE_DEPENDENT}
            };
            // A FaceDirection outside the three keys throws KeyNotFoundException here, before the
            // attribute is touched.
            var remFaceDirection = faceDirectionRemMap[faceDirection];

            if (res.HasAttribute(ATTR_DOCUMENT_DEPOSITION))
            {
                Dus.Trace2("attribute ATTR_DOCUMENT_DEPOSITION already exists");
                res.SetIntAttribute(ATTR_DOCUMENT_DEPOSITION, (int) remFaceDirection);
            }
            else
            {
                // A new attribute gets BACKUP_IN_DEFAULT backup and a "0" placeholder, matching
                // SetPreferredMaxSheetsInStapledSet. The mapped value is written immediately
                // afterwards.
                var attr = new AttributeItem {Id = ATTR_DOCUMENT_DEPOSITION};
                attr.Properties = new AttributeProperties();
                attr.Properties.Backup = BackupType.BACKUP_IN_DEFAULT;
                attr.Properties.Access = AccessType.RW_ALL;
                attr.Value = "0";
                res.CreateAttribute(attr);
                res.SetIntAttribute(ATTR_DOCUMENT_DEPOSITION, (int) remFaceDirection);
                remFaceDirection = (RemDepositionEnum) res.GetIntAttribute(ATTR_DOCUMENT_DEPOSITION);
            }
        }
    }
}
