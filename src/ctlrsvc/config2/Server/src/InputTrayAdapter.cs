/*
 * Presents one InputTray_Type record through IInputTray, turning its text fields into typed
 * values: flags, integers, media kinds and size ranges. Each accessor first handles a null record
 * by returning a neutral default (false, 0, an empty string or an empty list), then reads or
 * converts the matching field. Flag strings count as true only when they equal "true", ignoring
 * case. Module lookup and duo-tray status come from the ConfigMain and PersistClient that the
 * constructor fetches from ConfigServer.Instance.
 */
using Ixvera.Ctlrsvc.syscapi;
using Ixvera.IFace.Systemconfig;
using System;
using System.Collections.Generic;

namespace Ixvera.Ctlrsvc.Config2
{
    public class InputTrayAdapter : IInputTray
    {
        private InputTray_Type inputTray;
        private ConfigMain mConfigMain;
        private PersistClient mPersistClient;

        /// <summary>
        /// Maps each space-separated token of the record's mediakind text to a MediaKind.
        /// NON_INSERT maps to NORMAL and NON_TAB maps to NORMAL_NON_TAB. The keys are matched
        /// exactly and case-sensitively through the indexer, so an unlisted token such as "tab"
        /// throws KeyNotFoundException in GetSupportedInputs.
        /// </summary>
        private static readonly IDictionary<String, MediaKind> mString2Mediakind = new Dictionary<String, MediaKind>()
            {
                { "NON_INSERT", MediaKind.NORMAL },
                { "INSERT", MediaKind.INSERT },
                { "NON_TAB", MediaKind.NORMAL_NON_TAB },
                { "COATED", MediaKind.COATED },
                { "TAB", MediaKind.TAB },
                { "TRANSPARENT", MediaKind.TRANSPARENT },
            };

        public InputTrayAdapter(InputTray_Type inputTray)
        {
            this.inputTray = inputTray;
            // Both collaborators are fetched once here, and every later call that needs them
            // reuses these references.
            mConfigMain = ConfigServer.Instance.GetConfigMain();
            mPersistClient = ConfigServer.Instance.GetPersistClient();
        }

        /// <summary>
        /// A null or differently worded value gives false. For example, "True" gives true, while
        /// "yes" or "1" gives false.
        /// </summary>
        public Boolean CanBeOpenedViaSoftware()
        {
            if (inputTray == null)
            {
                return false;
            }
            if (inputTray.canbeopenedviasoftware == null)
            {
                return false;
            }
            if (!inputTray.canbeopenedviasoftware
                    .Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        public String GetJdfName()
        {
            return "not implemented";
        }

        public Int32 GetMaxSheets()
        {
            if (inputTray == null)
            {
                return 0;
            }
            if (inputTray.maxsheets == null)
            {
                return 0;
            }
            // A null field already returned 0 above. Text that is not a number throws
            // FormatException, and a value beyond Int32 throws OverflowException.
            return Int32.Parse(inputTray.maxsheets);
        }

        public List<InputTrayMediaCapability> GetMediaCapabilities()
        {
            var result = new List<InputTrayMediaCapability>();

            if (inputTray != null)
            {
                if (inputTray.MediaCapabilities != null)
                {
                    foreach (var mediaCap in inputTray.MediaCapabilities)
                    {
                        // One source capability can expand into several results. They are appended
                        // in source order, so the list is flat and may hold more entries than
                        // MediaCapabilities.
                        var resultMediaCap = InputTrayMediaCapabilityAdapter.CreateMediaCapabilities(mediaCap);
                        result.AddRange(resultMediaCap);
                    }
                }
            }

            return result;
        }

        public IModule GetModule()
        {
            if (inputTray == null)
            {
                // A null record still yields a ModuleAdapter, wrapping null, so callers never
                // receive a null IModule from this method.
                return new ModuleAdapter(null);
            }
            return new ModuleAdapter(mConfigMain.GetModuleByName(inputTray.moduleName));
        }

        public String GetMri()
        {
            if (inputTray == null)
            {
                return "";
            }
            // Unlike GetPsName, this returns the field as stored, so it may be null. The same
            // holds for GetName and GetPresentationName.
            return inputTray.mri;
        }

        public String GetName()
        {
            if (inputTray == null)
            {
                return "";
            }
            return inputTray.name;
        }

        public String GetPresentationName()
        {
            if (inputTray == null)
            {
                return "";
            }
            return inputTray.presentationname;
        }

        public String GetPsName()
        {
            if (inputTray == null)
            {
                return "";
            }
            if (inputTray.psname == null)
            {
                return "";
            }
            return inputTray.psname;
        }

        public List<MediaKind> GetSupportedInputs()
        {
            var mediakind = new List<MediaKind>();
            if (inputTray != null)
            {
                if (inputTray.mediakind != null)
                {
                    // RemoveEmptyEntries lets repeated spaces pass, so "INSERT  TAB" gives
                    // [INSERT, TAB]. Duplicate tokens are kept. Only the space character separates
                    // tokens, so a tab character stays inside a token and fails the lookup.
                    var mediakindNames = inputTray.mediakind.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var mk in mediakindNames)
                    {
                        mediakind.Add(mString2Mediakind[mk]);
                    }
                }
            }
            return mediakind;
        }

        /// <summary>
        /// Each bound defaults to 0 on its own when its field is null. A result of 0 therefore
        /// means the bound was not given, not a real weight of zero.
        /// </summary>
        public void GetSupportedPaperWeights(out Int32 minWeight, out Int32 maxWeight)
        {
            minWeight = 0;
            maxWeight = 0;
            if (inputTray != null)
            {
                if (inputTray.minweight != null)
                {
                    minWeight = Int32.Parse(inputTray.minweight);
                }
                if (inputTray.maxweight != null)
                {
                    maxWeight = Int32.Parse(inputTray.maxweight);
                }
            }
        }

        public void GetSupportedSheetDimensions(out Int32 minX, out Int32 maxX, out Int32 minZ, out Int32 maxZ)
        {
            minX = 0;
            maxX = 0;
            minZ = 0;
            maxZ = 0;
            if (inputTray != null)
            {
                // Here X is width and Z is height. The widths are parsed without a null check, so
                // a record that lacks them throws ArgumentNullException. A missing height only
                // leaves its bound at 0.
                minX = Int32.Parse(inputTray.minwidth);
                maxX = Int32.Parse(inputTray.maxwidth);
                if (inputTray.minheight != null)
                {
                    minZ = Int32.Parse(inputTray.minheight);
                }
                if (inputTray.maxheight != null)
                {
                    maxZ = Int32.Parse(inputTray.maxheight);
                }
            }
        }

        public Int32 GetTrayNumber()
        {
            if (inputTray == null)
            {
                return 0;
            }
            // Unlike the presentation number, this field is parsed without a null check, so a
            // record with no number throws ArgumentNullException instead of returning 0.
            return Int32.Parse(inputTray.number);
        }

        public Int32 GetTrayPresentationNumber()
        {
            if (inputTray == null)
            {
                return 0;
            }
            if (inputTray.presentationnumber == null)
            {
                return 0;
            }
            return Int32.Parse(inputTray.presentationnumber);
        }

        public Boolean HasEmptySensor()
        {
            if (inputTray == null)
            {
                return false;
            }
            if (inputTray.hasemptysensor == null)
            {
                return false;
            }
            if (!inputTray.hasemptysensor
                    .Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        public Boolean HasHeightSensor()
        {
            if (inputTray == null)
            {
                return false;
            }
            if (inputTray.hasheightsensor == null)
            {
                return false;
            }
            if (!inputTray.hasheightsensor
                    .Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        public Boolean IsAlwaysOpenTray()
        {
            if (inputTray == null)
            {
                return false;
            }
            if (inputTray.alwaysopen == null)
            {
                return false;
            }
            if (!inputTray.alwaysopen
                    .Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        public Boolean IsDuoTray()
        {
            if (inputTray == null)
            {
                return false;
            }
            // Duo-tray status is read from persisted state, keyed by the module name and tray
            // name, rather than from the record itself.
            return mPersistClient.GetHasDuoTray(
                    inputTray.moduleName, inputTray.name);
        }

        public Boolean IsEnabled()
        {
            if (inputTray == null)
            {
                return false;
            }
            // IsEnabled and IsPresent both return the same present field, so they always agree.
            return inputTray.present;
        }

        public Boolean IsInsertTray()
        {
            if (inputTray == null)
            {
                return false;
            }
            if (inputTray.insertonly == null)
            {
                return false;
            }
            if (!inputTray.insertonly
                    .Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        public Boolean IsPresent()
        {
            if (inputTray == null)
            {
                return false;
            }
            return inputTray.present;
        }
    }
}
