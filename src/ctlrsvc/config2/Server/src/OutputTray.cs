/*
 * Presents one output tray record of type OutputTray_Type through IOutputTray. Static attributes,
 * names and limits are parsed from the record's strings on every call. The preferred directions,
 * sheet order and stapled-set size are read from and written to the PersistClient under the pair
 * of module name and tray name. A null record is tolerated throughout and yields empty strings,
 * zeros, false or a fixed enum default. The owning module is resolved by name through ConfigMain
 * and wrapped in a new ModuleAdapter.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    using System.Collections;
    using System.Collections.Generic;
    
    using Ixvera.Ctlrsvc.syscapi;
    using Ixvera.IFace.Systemconfig;
    using Ixvera.Proglibs.Dus;

    public class OutputTrayAdapter : Ixvera.IFace.Systemconfig.IOutputTray
    {
        //--------------------------------------------------------------------
        //	Data i.e. constructors and fields
        //--------------------------------------------------------------------

        private OutputTray_Type outputTray;
        /// <summary>
        /// Used only by GetModule to turn outputTray.moduleName into a module record.
        /// </summary>
        private Ixvera.Ctlrsvc.syscapi.ConfigMain mConfigMain;
        /// <summary>
        /// Holds the preferred settings; every read and write passes moduleName and name together,
        /// so trays of the same name in different modules use different keys.
        /// </summary>
        private PersistClient mPersistClient;

        /// <summary>
        /// Services come from ConfigServer.Instance at construction, as in ModuleAdapter.
        /// </summary>
        public OutputTrayAdapter(OutputTray_Type outputTray)
        {
            this.outputTray = outputTray;
            mConfigMain = ConfigServer.Instance.GetConfigMain();
            mPersistClient = ConfigServer.Instance.GetPersistClient();
        }

        //--------------------------------------------------------------------
        //	API i.e. public methods 
        //--------------------------------------------------------------------

        public string GetName()
        {
            // A null record gives an empty name; this name is also the persistence key and
            // TrayNames.InternalName.
            if (outputTray == null) return "";
            return outputTray.name;
        }

        int Ixvera.IFace.Systemconfig.IOutputTray.GetMaxSheets()
        {
            // maxsheets must be integer text; int.Parse throws otherwise.
            if (outputTray == null) return 0;
            else return int.Parse(outputTray.maxsheets);
        }

        Ixvera.IFace.Systemconfig.IModule Ixvera.IFace.Systemconfig.IOutputTray.GetModule()
        {
            // A null record still yields a module object whose getters all return defaults, so
            // callers need no null check.
            if (outputTray == null) return new ModuleAdapter(null);
            return new ModuleAdapter(mConfigMain.GetModuleByName(outputTray.moduleName));
        }

        Ixvera.IFace.Systemconfig.TrayNames Ixvera.IFace.Systemconfig.IOutputTray.GetNames()
        {
            // Names come from the parallel arrays Names.Items and Names.ItemsElementName, where
            // the element name at index i says which naming scheme Items[i] belongs to.
            var trayNames = new Ixvera.IFace.Systemconfig.TrayNames();
            if (outputTray == null)
            {
                trayNames.InternalName = "";
                trayNames.TrayNumber = 0;
            }
            else
            {
                trayNames.InternalName = outputTray.name;
                // TrayNumber is 0 when there is no Names block; otherwise EngineNumber.number must
                // parse as an integer.
                trayNames.TrayNumber = outputTray.Names == null ? 0 : int.Parse(outputTray.Names.EngineNumber.number);

                if (outputTray.Names != null && outputTray.Names.Items != null)
                {
                    // The loop bound is Items.Length, so ItemsElementName must have at least as
                    // many entries as Items.
                    for (int i = 0; i < outputTray.Names.Items.Length; i++)
                    {
                        // A Jdf entry with preferred "true" in any case goes to the front; several
                        // preferred entries end up reversed because each is inserted at index 0,
                        // so Jdf A, B preferred, C preferred gives C, B, A.
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.Jdf)
                        {
                            bool preferred = false;
                            if (outputTray.Names.Items[i].preferred != null)
                            {
                                preferred = outputTray.Names.Items[i].preferred.Equals("true", System.StringComparison.OrdinalIgnoreCase);
                            }
                            if (preferred)
                            {
                                trayNames.Jdf.Insert(0, outputTray.Names.Items[i].name);
                            }
                            else
                            {
                                trayNames.Jdf.Add(outputTray.Names.Items[i].name);
                            }
                        }
                        // Kdk, Ojt, Ps, Xjt and Xpif keep document order with no preferred
                        // handling.
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.Kdk)
                        {
                            trayNames.Kdk.Add(outputTray.Names.Items[i].name);
                        }
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.Ojt)
                        {
                            trayNames.Ojt.Add(outputTray.Names.Items[i].name);
                        }
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.Ps)
                        {
                            trayNames.Ps.Add(outputTray.Names.Items[i].name);
                        }
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.Xjt)
                        {
                            trayNames.Xjt.Add(outputTray.Names.Items[i].name);
                        }
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.Xpif)
                        {
                            trayNames.Xpif.Add(outputTray.Names.Items[i].name);
                        }
                        // PresentationName and Mri are single values, so when several entries
                        // exist the last one wins.
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.presentationName)
                        {
                            trayNames.PresentationName = outputTray.Names.Items[i].name;
                        }
                        if (outputTray.Names.ItemsElementName[i] == ItemsChoiceType.mri)
                        {
                            trayNames.Mri = outputTray.Names.Items[i].name;
                        }
                    }
                }
            }
            // Each of the six lists is padded with one empty string when nothing was found, also
            // for a null record, so index 0 is always readable; a tray with only Kdk K1 returns
            // Jdf [""] and Kdk ["K1"].
            if (trayNames.Jdf.Count == 0)
            {
                trayNames.Jdf.Add("");
            }
            if (trayNames.Kdk.Count == 0)
            {
                trayNames.Kdk.Add("");
            }
            if (trayNames.Ojt.Count == 0)
            {
                trayNames.Ojt.Add("");
            }
            if (trayNames.Ps.Count == 0)
            {
                trayNames.Ps.Add("");
            }
            if (trayNames.Xjt.Count == 0)
            {
                trayNames.Xjt.Add("");
            }
            if (trayNames.Xpif.Count == 0)
            {
                trayNames.Xpif.Add("");
            }
            return trayNames;
        }

        int Ixvera.IFace.Systemconfig.IOutputTray.GetNumberOfStacks()
        {
            // Counts entries of the Stack array, the same array GetStackDetails indexes;
            // GetStackLimits counts stacks from Tray.Items instead.
            if (outputTray == null) return 0;
            if (outputTray.Stack == null) return 0;
            return outputTray.Stack.Length;
        }

        Ixvera.IFace.Systemconfig.FaceDirection Ixvera.IFace.Systemconfig.IOutputTray.GetPreferredFaceDirection()
        {
            // Null-record defaults differ per getter: invalid for face and header direction,
            // shortEdge for feed direction, 0 for the stapled-set size and ascending for sheet
            // order.
            if (outputTray == null) return Ixvera.IFace.Systemconfig.FaceDirection.invalid;
            return mPersistClient.GetPreferredFaceDirection(outputTray.moduleName, outputTray.name);
        }

        Ixvera.IFace.Systemconfig.FeedDirection Ixvera.IFace.Systemconfig.IOutputTray.GetPreferredFeedDirection()
        {
            if (outputTray == null) return Ixvera.IFace.Systemconfig.FeedDirection.shortEdge;
            return mPersistClient.GetPreferredFeedDirection(outputTray.moduleName, outputTray.name);
        }

        Ixvera.IFace.Systemconfig.HeaderDirection Ixvera.IFace.Systemconfig.IOutputTray.GetPreferredHeaderDirection()
        {
            if (outputTray == null) return Ixvera.IFace.Systemconfig.HeaderDirection.invalid;
            return mPersistClient.GetPreferredHeaderDirection(outputTray.moduleName, outputTray.name);
        }

        int Ixvera.IFace.Systemconfig.IOutputTray.GetPreferredMaxSheetsInStapledSet()
        {
            if (outputTray == null) return 0;
            return mPersistClient.GetPreferredMaxSheetsInStapledSet(outputTray.moduleName, outputTray.name);
        }

        Ixvera.IFace.Systemconfig.SheetOrder Ixvera.IFace.Systemconfig.IOutputTray.GetPreferredSheetOrder()
        {
            if (outputTray == null) return Ixvera.IFace.Systemconfig.SheetOrder.ascending;
            return mPersistClient.GetPreferredSheetOrder(outputTray.moduleName, outputTray.name);
        }

        Ixvera.IFace.Systemconfig.StopBoundaryWhenFull Ixvera.IFace.Systemconfig.IOutputTray.GetPreferredStopBoundaryWhenFull()
        {
            // Unlike the other preferred getters this one reads the tray record, not the
            // PersistClient; no is returned for a null record and for any value other than yes.
            var stopBoundaryWhenFull = Ixvera.IFace.Systemconfig.StopBoundaryWhenFull.no;
            if (outputTray != null)
            {
                switch (outputTray.stopBoundaryWhenFull)
                {
                    case StopOnBoundary_Type.no:
                        stopBoundaryWhenFull = Ixvera.IFace.Systemconfig.StopBoundaryWhenFull.no;
                        break;
                    case StopOnBoundary_Type.yes:
                        stopBoundaryWhenFull = Ixvera.IFace.Systemconfig.StopBoundaryWhenFull.yes;
                        break;
                }
            }
            return stopBoundaryWhenFull;
        }

        void Ixvera.IFace.Systemconfig.IOutputTray.GetStackDetails(int stackNr, out int maxHeight)
        {
            // No record or no Stack array gives a height of 0 without checking stackNr.
            if (outputTray == null || outputTray.Stack == null)
            {
                maxHeight = 0;
                return;
            }
            // stackNr is zero-based and must be below Stack.Length; the range is checked through
            // Dus.Assert before indexing.
            Dus.Assert((stackNr >= 0) && (stackNr < outputTray.Stack.Length), "Invalid stack number");
            maxHeight = int.Parse(outputTray.Stack[stackNr].maxheight);
        }

        Ixvera.IFace.Systemconfig.StackLimits Ixvera.IFace.Systemconfig.IOutputTray.GetStackLimits(int stackNr)
        {
            // Stacks here are the TrayStack_Type entries among Tray.Items, numbered in order of
            // appearance with other item kinds skipped: for Items Limit, Stack, Limit, Stack,
            // stackNr 1 selects the fourth item.
            var stackList = new List<TrayStack_Type>();
            var stackLimits = new Ixvera.IFace.Systemconfig.StackLimits();

            if (outputTray != null && outputTray.Tray != null && outputTray.Tray.Items != null)
            {
                for (int i = 0; i < outputTray.Tray.Items.Length; i++)
                {
                    // The test uses the exact runtime type, so an instance of a class derived from
                    // TrayStack_Type is not counted as a stack.
                    if (outputTray.Tray.Items[i].GetType() == typeof(TrayStack_Type))
                    {
                        var stack = outputTray.Tray.Items[i] as TrayStack_Type;
                        stackList.Add(stack);
                    }
                }
                // The range is checked against the filtered stack count, not Tray.Items.Length;
                // with no record, Tray or Items the method returns default limits and never checks
                // stackNr.
                Dus.Assert((stackNr >= 0) && (stackNr < stackList.Count), "Invalid stack number");
                // Each Limit sets the field named after it; names not present leave the field at
                // its StackLimits default, a repeated name overwrites so the last value wins, and
                // every value must be integer text.
                foreach(Limit_Type limit in stackList[stackNr].Limit)
                {
                    if (limit.name == LimitName_Type.largeSheetTray_x) stackLimits.LargeSheetXSize = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.largeSheetTray_z) stackLimits.LargeSheetZSize = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxHeight) stackLimits.MaxHeight = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxHeightCoated) stackLimits.MaxHeightCoated = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxHeightLargeSheets) stackLimits.MaxHeightLarge = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxHeightSmallSheets) stackLimits.MaxHeightSmall = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxHeightUncoated) stackLimits.MaxHeightUncoated = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxSheets) stackLimits.MaxSheets = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxSheetsCoated) stackLimits.MaxSheetsCoated = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxSheetsLarge) stackLimits.MaxSheetsLarge = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxSheetsSmall) stackLimits.MaxSheetsSmall = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxSheetsUncoated) stackLimits.MaxSheetsUncoated = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxStapledSets) stackLimits.MaxStapledSets = int.Parse(limit.value);
                    if (limit.name == LimitName_Type.maxZFoldedSheets) stackLimits.MaxZFoldedSheets = int.Parse(limit.value);
                }
            }
            return stackLimits;
        }

        Ixvera.IFace.Systemconfig.Sizes Ixvera.IFace.Systemconfig.IOutputTray.GetSupportedPaperDimensions()
        {
            // A null record gives all zeros; minX and maxX must parse, while a missing minZ or
            // maxZ gives 0, where ModuleAdapter uses -1 for the same case.
            return new Sizes
            {
                MinX = outputTray != null ? int.Parse(outputTray.minX) : 0,
                MaxX = outputTray != null ? int.Parse(outputTray.maxX) : 0,
                MinZ = outputTray != null ? (outputTray.minZ != null ? int.Parse(outputTray.minZ) : 0) : 0,
                MaxZ = outputTray != null ? (outputTray.maxZ != null ? int.Parse(outputTray.maxZ) : 0) : 0
            };
        }

        Ixvera.IFace.Systemconfig.TrayLimits Ixvera.IFace.Systemconfig.IOutputTray.GetTrayLimits()
        {
            var trayLimits = new Ixvera.IFace.Systemconfig.TrayLimits();
            if (outputTray != null && outputTray.Tray != null)
            {
                // Flags absent from the record mean false; present ones go through bool.Parse,
                // which accepts true or false in any case but throws FormatException on text such
                // as yes or 1.
                trayLimits.FullWhenContainsTabsChanged = outputTray.Tray.fullWhenContainsTabsChanged != null ? bool.Parse(outputTray.Tray.fullWhenContainsTabsChanged) : false;
                trayLimits.FullWhenLargeAfterSmall = outputTray.Tray.fullWhenLargeAfterSmall != null ? bool.Parse(outputTray.Tray.fullWhenLargeAfterSmall) : false;
                trayLimits.FullWhenUnequalZSize = outputTray.Tray.fullWhenUnequalZSize != null ? bool.Parse(outputTray.Tray.fullWhenUnequalZSize) : false;
                trayLimits.LargeSheetTray = outputTray.Tray.largeSheetTray;

                if (outputTray.Tray.Items != null)
                {
                    // Only Limit_Type items directly under Tray are read, matched by exact type;
                    // limits inside TrayStack_Type items are read by GetStackLimits, and a
                    // repeated name overwrites so the last value wins.
                    for (int i = 0; i < outputTray.Tray.Items.Length; i++)
                    {
                        if (outputTray.Tray.Items[i].GetType() == typeof(Limit_Type))
                        {
                            var limitItem = outputTray.Tray.Items[i] as Limit_Type;
                            if (limitItem.name == LimitName_Type.largeSheetTray_x) trayLimits.LargeSheetXSize = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.largeSheetTray_z) trayLimits.LargeSheetZSize = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxHeight) trayLimits.MaxHeight = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxHeightCoated) trayLimits.MaxHeightCoated = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxHeightLargeSheets) trayLimits.MaxHeightLarge = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxHeightSmallSheets) trayLimits.MaxHeightSmall = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxHeightUncoated) trayLimits.MaxHeightUncoated = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxSheets) trayLimits.MaxSheets = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxSheetsCoated) trayLimits.MaxSheetsCoated = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxSheetsLarge) trayLimits.MaxSheetsLarge = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxSheetsSmall) trayLimits.MaxSheetsSmall = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxSheetsUncoated) trayLimits.MaxSheetsUncoated = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxStapledSets) trayLimits.MaxStapledSets = int.Parse(limitItem.value);
                            if (limitItem.name == LimitName_Type.maxZFoldedSheets) trayLimits.MaxZFoldedSheets = int.Parse(limitItem.value);
                        }
                    }
                }
            } 
            return trayLimits;
        }

        bool Ixvera.IFace.Systemconfig.IOutputTray.HasEmptySensor()
        {
            if (outputTray == null) return false;
            // Sensor and offset-stacking flags count as true only for the text "true" in any case.
            if (!outputTray.hasemptysensor.Equals("true", System.StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        bool Ixvera.IFace.Systemconfig.IOutputTray.HasFullSensor()
        {
            if (outputTray == null) return false;
            if (!outputTray.hasfullsensor.Equals("true", System.StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        bool Ixvera.IFace.Systemconfig.IOutputTray.HasHeightSensor()
        {
            if (outputTray == null) return false;
            if (!outputTray.hasheightsensor.Equals("true", System.StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        bool Ixvera.IFace.Systemconfig.IOutputTray.IsEnabled()
        {
            // Returns the same present flag as IsPresent.
            if (outputTray == null) return false;
            return outputTray.present;
        }

        bool Ixvera.IFace.Systemconfig.IOutputTray.IsOffsetStackingSupported()
        {
            if (outputTray == null) return false;
            if (!outputTray.offsetStackingSupported.Equals("true", System.StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        bool Ixvera.IFace.Systemconfig.IOutputTray.IsPresent()
        {
            if (outputTray == null) return false;
            return outputTray.present;
        }

        void Ixvera.IFace.Systemconfig.IOutputTray.SetPreferredFaceDirection(Ixvera.IFace.Systemconfig.FaceDirection preferredValue)
        {
            // Does nothing for a null record; otherwise the value is passed with the same module
            // name and tray name pair the matching getter reads with.
            if (outputTray != null)
            {
                mPersistClient.SetPreferredFaceDirection(outputTray.moduleName, outputTray.name, preferredValue);
            }
        }

        void Ixvera.IFace.Systemconfig.IOutputTray.SetPreferredFeedDirection(Ixvera.IFace.Systemconfig.FeedDirection preferredValue)
        {
            if (outputTray != null)
            {
                mPersistClient.SetPreferredFeedDirection(outputTray.moduleName, outputTray.name, preferredValue);
            }
        }

        void Ixvera.IFace.Systemconfig.IOutputTray.SetPreferredHeaderDirection(Ixvera.IFace.Systemconfig.HeaderDirection preferredValue)
        {
            if (outputTray != null)
            {
                mPersistClient.SetPreferredHeaderDirection(outputTray.moduleName, outputTray.name, preferredValue);
            }
        }

        void Ixvera.IFace.Systemconfig.IOutputTray.SetPreferredSheetOrder(Ixvera.IFace.Systemconfig.SheetOrder preferredValue)
        {
            if (outputTray != null)
            {
                mPersistClient.SetPreferredSheetOrder(outputTray.moduleName, outputTray.name, preferredValue);
            }
        }
    }
}
