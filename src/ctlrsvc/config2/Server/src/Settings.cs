/*
 * Exposes controller, printer, license and output-tray configuration as string-keyed settings. The
 * constructor gathers the configuration objects and the module list, then FillFunctions registers
 * a getter and an optional setter for each key in mSettingsImplementation. GetSetting and
 * SetSetting split the requested keys by a password suffix and send each part to the plain or the
 * secret path of that implementation. Enum values travel as upper-case underscore tokens, built by
 * Convert2CplusPlusString on reads and undone by Convert2CsString on writes, and booleans travel
 * as lower-case text. Tray keys name either one tray or a group of trays. Writing engine
 * generation, color grip or MICR also recomputes the config type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ixvera.IFace.Systemconfig;
using Ixvera.Ctlrsvc.Config2;
using Ixvera.Ctlrsvc.Dril;
using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>
	/// Each instance owns its own tray cache and key table. Every registered lambda captures this
	/// instance and reaches the configuration objects only when its key is read or written, so no
	/// setting value is copied at construction.
	/// </summary>
	public class Settings : ISettings
	{
		/// <summary>
		/// Source of the region, contact, serial-number and config-type values, and the object
		/// DetermineConfigTypeAutomatically writes the recomputed config type to.
		/// </summary>
		private readonly IControllerConfig mControllerConfig;
		/// <summary>
		/// Printer-side configuration: external finisher, engine generation, color grip, MICR,
		/// spiral cleaner threshold, and the output trays looked up by name.
		/// </summary>
		private readonly IPrinterConfig mPrinterConfig;
		/// <summary>
		/// Taken from the ConfigServer singleton rather than from the session. It serves the
		/// version numbers, the enabled modification, the staple limits, and the license number and
		/// eKOM text values.
		/// </summary>
		private readonly PersistClient mPersistClient;
		/// <summary>
		/// Holds only license queries; every key registered against it passes a null setter, so
		/// these values are read-only through this class.
		/// </summary>
		private readonly ILicenseConfig mLicenseConfig;
		/// <summary>
		/// Fetched once at construction; every presence check and the stapler tray mapping search
		/// this same list reference.
		/// </summary>
		private readonly List<IModule> mAvailableModules;

		/// <summary>
		/// Field initializers for mOutputTrays and mSettingsImplementation run before this body, so
		/// FillFunctions can register into the table here. FillFunctions only stores lambdas and
		/// runs none of them, so the assignments above it need not be ordered relative to the
		/// registered keys. The readonly fields can only be assigned here or in their initializers.
		/// </summary>
		public Settings(IServerSession serverSession) {
			Dus.Trace2("Constructor");
			mPrinterConfig = serverSession.GetPrinterConfiguration();
			mControllerConfig = serverSession.GetControllerConfiguration();
			mPersistClient = ConfigServer.Instance.GetPersistClient();
			mLicenseConfig = serverSession.GetLicenseConfiguration();
			// The module list comes from ConfigServer, not from the session; both the presence
			// keys and GetTrayOutputTrayFullName depend on it.
			mAvailableModules = ConfigServer.Instance.GetAvailableModules();
			FillFunctions();
		}

		PossibleValues ISettings.GetPossibleValues(string key)
		{
			Dus.Trace2("GetPossibleValues NOT YET IMPLEMENTED");

			return new PossibleValues();
		}

		/// <summary>
		/// Secret items are appended after the non-secret ones, so the result is grouped by that
		/// split and not ordered like keys. For keys X#ATTR_PASSWORD and Y, the items returned for
		/// Y come first and X's item follows.
		/// </summary>
		List<SettingItem> ISettings.GetSetting(List<string> keys)
		{
			var nonSecretKeys = new List<string>();
			var secretKeys = new List<string>();

			// With the single suffix in secretAttributes, the inner loop places each key in
			// exactly one of the two lists. The EndsWith test is case-sensitive, so a key ending
			// in attr_password in lower case takes the plain path.
			foreach (var key in keys) {
				foreach (var secretAttribute in secretAttributes) {
					if (key.EndsWith(secretAttribute)) {
						// Only the key is passed to the trace, never a value. This path traces at
						// level 3, while SetSetting traces the same event at level 2.
						Dus.Trace3($"Attribute is secret : {key}");
						secretKeys.Add(key);
					}
					else {
						nonSecretKeys.Add(key);
					}
				}
			}

			// Both lookups run even when their list is empty; each half is handed over as a single
			// list.
			var nonSecretSettingItems = mSettingsImplementation.GetSetting(nonSecretKeys);
			var secretSettingItems = mSettingsImplementation.GetSecretSetting(secretKeys);

			// AddRange extends the list object returned by the plain lookup and hands back that
			// same object rather than a new one.
			nonSecretSettingItems.AddRange(secretSettingItems);
			return nonSecretSettingItems;
		}

		/// <summary>
		/// Items are routed with the same suffix rule as GetSetting, so a key is read and written
		/// on the same side. All plain items are written before any secret item.
		/// </summary>
		void ISettings.SetSetting(List<SettingItem> items)
		{
			var nonSecretSettingItems = new List<SettingItem>();
			var secretSettingItems = new List<SettingItem>();
			foreach (var item in items) {
				foreach (var secretAttribute in secretAttributes) {
					if (item.Key.EndsWith(secretAttribute)) {
						// Only the key reaches the trace; the item's value is not logged.
						Dus.Trace2($"Attribute is secret : {item.Key}");
						secretSettingItems.Add(item);
					}
					else {
						nonSecretSettingItems.Add(item);
					}
				}
			}

			// If the plain write throws, the secret items are never written, since the second call
			// is not reached.
			mSettingsImplementation.SetSetting(nonSecretSettingItems);
			mSettingsImplementation.SetSecretSetting(secretSettingItems);
		}

		/// <summary>
		/// Returns the text none whenever the modification reported by the persist client is not
		/// enabled, so a disabled modification's name is never reported. The call assigns the out
		/// argument before Enabled is read, as C# requires of any out parameter.
		/// </summary>
		private String GetEnabledModificationName() {
			BstModification bstModification;
			var name = "none";
			mPersistClient.GetEnabledBstModification(out bstModification);
			if (bstModification.Enabled) {
				name = bstModification.Name;
			}
			return name;
		}

		/// <summary>
		/// A module counts only when its name equals moduleName exactly (ordinal, case-sensitive
		/// ==) and it also reports itself present, so a listed but absent module yields false.
		/// Because presence is part of the predicate, an absent entry listed before a present one
		/// with the same name does not hide the present one.
		/// </summary>
		private bool IsModulePresent(string moduleName)
		{
			var module = mAvailableModules.Find(m => m.GetModuleName() == moduleName && m.IsPresent());
			if (module == null)
				return false;
			return true;
		}

		/// <summary>
		/// Each helper below passes a fixed module name. The text must match the module list
		/// exactly, or the module reads as absent.
		/// </summary>
		private bool IsCoolUnitPresent() {
			return IsModulePresent("CoolUnit");
		}

		private bool IsFinisherPresent() {
			return IsModulePresent("Finisher");
		}

		/// <summary>
		/// True if either position is present. For example, with only HCS2_1 in the list the first
		/// test fails and the second makes the result true.
		/// </summary>
		private bool IsHCS11OrHCS21Present() {
			return IsModulePresent("HCS1_1") || IsModulePresent("HCS2_1");
		}

		private bool IsHCS12OrHCS22Present() {
			return IsModulePresent("HCS1_2") || IsModulePresent("HCS2_2");
		}

		private bool IsHCS13OrHCS23Present() {
			return IsModulePresent("HCS1_3") || IsModulePresent("HCS2_3");
		}

		/// <summary>
		/// The ExternalFinisher presence flag is independent of the external finisher name, type
		/// and recovery keys. Those keys read printer configuration whether or not this module is
		/// in the list.
		/// </summary>
		private bool IsExternalFinisherPresent() {
			return IsModulePresent("ExternalFinisher");
		}

		private bool IsPerfectBinderC1Present() {
			return IsModulePresent("PerfectBinderC1");
		}

		private bool IsPerfectBinderD1Present() {
			return IsModulePresent("PerfectBinderD1");
		}

		private bool IsCopyTrayPresent() {
			return IsModulePresent("CopyTray");
		}

		private bool IsEwirePresent() {
			return IsModulePresent("EWire");
		}

		private bool IsDfdAdapterA1Present() {
			return IsModulePresent("DfdAdapterA1");
		}

		private bool IsPostFuser1Present() {
			return IsModulePresent("PostFuser_1");
		}

		private bool IsPuncherFolderPresent() {
			return IsModulePresent("PuncherFolder");
		}

		/// <summary>
		/// Stacker presence is tested per position: StackerC1_1 and StackerC1_2 are separate
		/// modules, unlike the tray groups, which join both positions under one key.
		/// </summary>
		private bool IsStackerC11Present() {
			return IsModulePresent("StackerC1_1");
		}

		private bool IsStackerC12Present() {
			return IsModulePresent("StackerC1_2");
		}

		private bool IsStackerE11Present() {
			return IsModulePresent("StackerE1_1");
		}

		private bool IsStackerE12Present() {
			return IsModulePresent("StackerE1_2");
		}

		private bool IsStackerHCS31Present() {
			return IsModulePresent("StackerHCS3_1");
		}

		private bool IsStackerHCS32Present() {
			return IsModulePresent("StackerHCS3_2");
		}

		/// <summary>
		/// StackerStapler and the lettered AF, AK, W1 and W1B variants are distinct module names;
		/// each test matches only its own name.
		/// </summary>
		private bool IsStackerStaplerPresent() {
			return IsModulePresent("StackerStapler");
		}

		private bool IsStackerStaplerAFPresent() {
			return IsModulePresent("StackerStaplerAF");
		}

		private bool IsStackerStaplerAKPresent() {
			return IsModulePresent("StackerStaplerAK");
		}

		private bool IsStackerStaplerW1Present() {
			return IsModulePresent("StackerStaplerW1");
		}

		private bool IsStackerStaplerW1BPresent() {
			return IsModulePresent("StackerStaplerW1B");
		}

		private bool IsRollFeederPresent() {
			return IsModulePresent("RollFeeder");
		}

		/// <summary>
		/// The request is ignored without error while PIM3 or OPIM3 is present, and nothing is
		/// committed then. Otherwise the flag goes to the rollfeeder resource and is committed at
		/// once, one commit per write. The matching getter reads RollFeeder module presence, not
		/// this resource.
		/// </summary>
		private void SetRollFeederPresent(bool present) {
			if (IsModulePresent("PIM3") || IsModulePresent("OPIM3"))
				return;
			ConfigServer.Instance.SetResource("/printer/paperInput/rollfeeder", present);
			ConfigServer.Instance.Commit();
		}

		/// <summary>
		/// Wraps a tray name as the lookup argument, with only InternalName set.
		/// </summary>
		private TrayNamesOptional TrayNamesOptional(string trayName)
		{
			return new TrayNamesOptional {
				InternalName = trayName
			};
		}

		/// <summary>
		/// The first request for a name queries the available trays and caches whatever comes back.
		/// Later requests return that cached object for the life of this instance, so a tray is
		/// never re-queried here.
		/// </summary>
		private IOutputTray FindSpecificOutputTray(string outputName)
		{
			if (!mOutputTrays.ContainsKey(outputName))
			{
				// Single trays are fetched with GetAvailableOutputTrayByName, while group writes
				// fetch members with GetOutputTrayByName, so the two paths may reach a tray
				// differently.
				var outputTray = mPrinterConfig.GetAvailableOutputTrayByName(TrayNamesOptional(outputName));
				// ContainsKey above keeps Add from seeing a repeated name, which would throw
				// ArgumentException.
				mOutputTrays.Add(outputName, outputTray);
				return outputTray;
			}

			return mOutputTrays[outputName];
		}

		/// <summary>
		/// A group key resolves to the first name in its list, for example StackerC1_X_TopTray to
		/// StackerC1_1_TopTray; any other name is looked up as given. A group list must stay
		/// non-empty, as indexing [0] on an empty List throws ArgumentOutOfRangeException.
		/// </summary>
		private IOutputTray FindFirstOutputTray(string outputName) {
			if (outputTrayGroups.ContainsKey(outputName)) {
				var outputNames = outputTrayGroups[outputName];
				return FindSpecificOutputTray(outputNames[0]);
			}

			return FindSpecificOutputTray(outputName);
		}

		/// <summary>
		/// Reads only the representative tray chosen by FindFirstOutputTray, so a group reports its
		/// first member's value even if other members differ.
		/// </summary>
		private FaceDirection GetFaceDirection(string outputName) {
			return FindFirstOutputTray(outputName).GetPreferredFaceDirection();
		}

		/// <summary>
		/// ExternalFinisher_Tray is not a group key, so its reads and writes both go through the
		/// one cached tray object.
		/// </summary>
		private FaceDirection GetExternalFinisherTrayFaceDirection() {
			return GetFaceDirection("ExternalFinisher_Tray");
		}

		/// <summary>
		/// For a group every member is written, each fetched by name outside the mOutputTrays
		/// cache; a single tray is written through its cached object. Example: setting HCSX_Y_Tray
		/// writes the six trays HCS1_1_Tray to HCS2_3_Tray, and the next read returns HCS1_1_Tray's
		/// value.
		/// </summary>
		private void SetFaceDirection(string outputName, FaceDirection faceDirection) {
			if (outputTrayGroups.ContainsKey(outputName)) {
				foreach(var tray in outputTrayGroups[outputName]) {
					mPrinterConfig.GetOutputTrayByName(TrayNamesOptional(tray)).SetPreferredFaceDirection(faceDirection);
				}
			} else {
				FindFirstOutputTray(outputName).SetPreferredFaceDirection(faceDirection);
			}
		}

		private void SetExternalFinisherTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("ExternalFinisher_Tray", faceDirection);
		}

		private FeedDirection GetFeedDirection(string outputName) {
			return FindFirstOutputTray(outputName).GetPreferredFeedDirection();
		}

		private FeedDirection GetExternalFinisherTrayFeedDirection() {
			return GetFeedDirection("ExternalFinisher_Tray");
		}

		/// <summary>
		/// Members are written in list order. If a lookup or write throws partway, the earlier
		/// members keep the new value and the later ones keep the old one; the same holds for the
		/// header and sheet order setters below.
		/// </summary>
		private void SetFeedDirection(string outputName, FeedDirection feedDirection) {
			if (outputTrayGroups.ContainsKey(outputName)) {
				foreach(var tray in outputTrayGroups[outputName]) {
					mPrinterConfig.GetOutputTrayByName(TrayNamesOptional(tray)).SetPreferredFeedDirection(feedDirection);
				}
			} else {
				FindFirstOutputTray(outputName).SetPreferredFeedDirection(feedDirection);
			}
		}

		private void SetExternalFinisherTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("ExternalFinisher_Tray", feedDirection);
		}

		private HeaderDirection GetHeaderDirection(string outputName) {
			return FindFirstOutputTray(outputName).GetPreferredHeaderDirection();
		}

		private HeaderDirection GetExternalFinisherTrayHeaderDirection() {
			return GetHeaderDirection("ExternalFinisher_Tray");
		}

		private void SetHeaderDirection(string outputName, HeaderDirection headerDirection) {
			if (outputTrayGroups.ContainsKey(outputName)) {
				foreach(var tray in outputTrayGroups[outputName]) {
					mPrinterConfig.GetOutputTrayByName(TrayNamesOptional(tray)).SetPreferredHeaderDirection(headerDirection);
				}
			} else {
				FindFirstOutputTray(outputName).SetPreferredHeaderDirection(headerDirection);
			}
		}

		private void SetExternalFinisherTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("ExternalFinisher_Tray", headerDirection);
		}

		private SheetOrder GetSheetOrder(string outputName) {
			return FindFirstOutputTray(outputName).GetPreferredSheetOrder();
		}

		private SheetOrder GetExternalFinisherTraySheetOrder() {
			return GetSheetOrder("ExternalFinisher_Tray");
		}

		private void SetSheetOrder(string outputName, SheetOrder sheetOrder) {
			if (outputTrayGroups.ContainsKey(outputName)) {
				foreach(var tray in outputTrayGroups[outputName]) {
					mPrinterConfig.GetOutputTrayByName(TrayNamesOptional(tray)).SetPreferredSheetOrder(sheetOrder);
				}
			} else {
				FindFirstOutputTray(outputName).SetPreferredSheetOrder(sheetOrder);
			}
		}

		private void SetExternalFinisherTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("ExternalFinisher_Tray", sheetOrder);
		}

		/// <summary>
		/// Finisher_BasicBin has face, header and sheet order accessors but no feed direction pair,
		/// and FillFunctions registers no FeedEdge key for it.
		/// </summary>
		private FaceDirection GetFinisherBasicBinFaceDirection() {
			return GetFaceDirection("Finisher_BasicBin");
		}

		private void SetFinisherBasicBinFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("Finisher_BasicBin", faceDirection);
		}

		private HeaderDirection GetFinisherBasicBinHeaderDirection() {
			return GetHeaderDirection("Finisher_BasicBin");
		}

		private void SetFinisherBasicBinHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("Finisher_BasicBin", headerDirection);
		}

		private SheetOrder GetFinisherBasicBinSheetOrder() {
			return GetSheetOrder("Finisher_BasicBin");
		}

		private void SetFinisherBasicBinSheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("Finisher_BasicBin", sheetOrder);
		}

		/// <summary>
		/// Finisher_UpperOutputBin is a single tray, so all four of its attributes share one cache
		/// entry.
		/// </summary>
		private FaceDirection GetFinisherUpperOutputBinFaceDirection() {
			return GetFaceDirection("Finisher_UpperOutputBin");
		}

		private void SetFinisherUpperOutputBinFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("Finisher_UpperOutputBin", faceDirection);
		}

		private FeedDirection GetFinisherUpperOutputBinFeedDirection() {
			return GetFeedDirection("Finisher_UpperOutputBin");
		}

		private void SetFinisherUpperOutputBinFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("Finisher_UpperOutputBin", feedDirection);
		}

		private HeaderDirection GetFinisherUpperOutputBinHeaderDirection() {
			return GetHeaderDirection("Finisher_UpperOutputBin");
		}

		private void SetFinisherUpperOutputBinHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("Finisher_UpperOutputBin", headerDirection);
		}

		private SheetOrder GetFinisherUpperOutputBinSheetOrder() {
			return GetSheetOrder("Finisher_UpperOutputBin");
		}

		private void SetFinisherUpperOutputBinSheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("Finisher_UpperOutputBin", sheetOrder);
		}

		/// <summary>
		/// HCSX_Y_Tray is a group key: reads return HCS1_1_Tray's value and writes go to all six
		/// HCS trays.
		/// </summary>
		private FaceDirection GetHCSXYTrayFaceDirection() {
			return GetFaceDirection("HCSX_Y_Tray");
		}

		private void SetHCSXYTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("HCSX_Y_Tray", faceDirection);
		}

		private FeedDirection GetHCSXYTrayFeedDirection() {
			return GetFeedDirection("HCSX_Y_Tray");
		}

		private void SetHCSXYTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("HCSX_Y_Tray", feedDirection);
		}

		private HeaderDirection GetHCSXYTrayHeaderDirection() {
			return GetHeaderDirection("HCSX_Y_Tray");
		}

		private void SetHCSXYTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("HCSX_Y_Tray", headerDirection);
		}

		private SheetOrder GetHCSXYTraySheetOrder() {
			return GetSheetOrder("HCSX_Y_Tray");
		}

		private void SetHCSXYTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("HCSX_Y_Tray", sheetOrder);
		}

		/// <summary>
		/// PerfectBinderC1_Tray and PerfectBinderD1_Tray below are single trays, each with its own
		/// cache entry.
		/// </summary>
		private FaceDirection GetPerfectBinderC1TrayFaceDirection() {
			return GetFaceDirection("PerfectBinderC1_Tray");
		}

		private void SetPerfectBinderC1TrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("PerfectBinderC1_Tray", faceDirection);
		}

		private FeedDirection GetPerfectBinderC1TrayFeedDirection() {
			return GetFeedDirection("PerfectBinderC1_Tray");
		}

		private void SetPerfectBinderC1TrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("PerfectBinderC1_Tray", feedDirection);
		}

		private HeaderDirection GetPerfectBinderC1TrayHeaderDirection() {
			return GetHeaderDirection("PerfectBinderC1_Tray");
		}

		private void SetPerfectBinderC1TrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("PerfectBinderC1_Tray", headerDirection);
		}

		private SheetOrder GetPerfectBinderC1TraySheetOrder() {
			return GetSheetOrder("PerfectBinderC1_Tray");
		}

		private void SetPerfectBinderC1TraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("PerfectBinderC1_Tray", sheetOrder);
		}

		private FaceDirection GetPerfectBinderD1TrayFaceDirection() {
			return GetFaceDirection("PerfectBinderD1_Tray");
		}

		private void SetPerfectBinderD1TrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("PerfectBinderD1_Tray", faceDirection);
		}

		private FeedDirection GetPerfectBinderD1TrayFeedDirection() {
			return GetFeedDirection("PerfectBinderD1_Tray");
		}

		private void SetPerfectBinderD1TrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("PerfectBinderD1_Tray", feedDirection);
		}

		private HeaderDirection GetPerfectBinderD1TrayHeaderDirection() {
			return GetHeaderDirection("PerfectBinderD1_Tray");
		}

		private void SetPerfectBinderD1TrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("PerfectBinderD1_Tray", headerDirection);
		}

		private SheetOrder GetPerfectBinderD1TraySheetOrder() {
			return GetSheetOrder("PerfectBinderD1_Tray");
		}

		private void SetPerfectBinderD1TraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("PerfectBinderD1_Tray", sheetOrder);
		}

		/// <summary>
		/// StackerC1_X_StackTray covers StackerC1_1_StackTray and StackerC1_2_StackTray; a write
		/// sets both and a read returns the first.
		/// </summary>
		private FaceDirection GetStackerC1XStackTrayFaceDirection() {
			return GetFaceDirection("StackerC1_X_StackTray");
		}

		private void SetStackerC1XStackTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerC1_X_StackTray", faceDirection);
		}

		private FeedDirection GetStackerC1XStackTrayFeedDirection() {
			return GetFeedDirection("StackerC1_X_StackTray");
		}

		private void SetStackerC1XStackTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerC1_X_StackTray", feedDirection);
		}

		private HeaderDirection GetStackerC1XStackTrayHeaderDirection() {
			return GetHeaderDirection("StackerC1_X_StackTray");
		}

		private void SetStackerC1XStackTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerC1_X_StackTray", headerDirection);
		}

		private SheetOrder GetStackerC1XStackTraySheetOrder() {
			return GetSheetOrder("StackerC1_X_StackTray");
		}

		private void SetStackerC1XStackTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerC1_X_StackTray", sheetOrder);
		}

		/// <summary>
		/// StackerC1_X_TopTray groups the two C1 top trays the same way, and its reads come from
		/// StackerC1_1_TopTray.
		/// </summary>
		private FaceDirection GetStackerC1XTopTrayFaceDirection() {
			return GetFaceDirection("StackerC1_X_TopTray");
		}

		private void SetStackerC1XTopTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerC1_X_TopTray", faceDirection);
		}

		private FeedDirection GetStackerC1XTopTrayFeedDirection() {
			return GetFeedDirection("StackerC1_X_TopTray");
		}

		private void SetStackerC1XTopTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerC1_X_TopTray", feedDirection);
		}

		private HeaderDirection GetStackerC1XTopTrayHeaderDirection() {
			return GetHeaderDirection("StackerC1_X_TopTray");
		}

		private void SetStackerC1XTopTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerC1_X_TopTray", headerDirection);
		}

		private SheetOrder GetStackerC1XTopTraySheetOrder() {
			return GetSheetOrder("StackerC1_X_TopTray");
		}

		private void SetStackerC1XTopTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerC1_X_TopTray", sheetOrder);
		}

		/// <summary>
		/// StackerE1_X_TopTray groups StackerE1_1_TopTray and StackerE1_2_TopTray, read from the
		/// first.
		/// </summary>
		private FaceDirection GetStackerE1XTopTrayFaceDirection() {
			return GetFaceDirection("StackerE1_X_TopTray");
		}

		private void SetStackerE1XTopTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerE1_X_TopTray", faceDirection);
		}

		private FeedDirection GetStackerE1XTopTrayFeedDirection() {
			return GetFeedDirection("StackerE1_X_TopTray");
		}

		private void SetStackerE1XTopTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerE1_X_TopTray", feedDirection);
		}

		private HeaderDirection GetStackerE1XTopTrayHeaderDirection() {
			return GetHeaderDirection("StackerE1_X_TopTray");
		}

		private void SetStackerE1XTopTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerE1_X_TopTray", headerDirection);
		}

		private SheetOrder GetStackerE1XTopTraySheetOrder() {
			return GetSheetOrder("StackerE1_X_TopTray");
		}

		private void SetStackerE1XTopTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerE1_X_TopTray", sheetOrder);
		}

		/// <summary>
		/// StackerE1_X_StackTrayY spans four trays, two stack trays on each of two stackers. A
		/// write sets all four, and a read returns StackerE1_1_StackTray1.
		/// </summary>
		private FaceDirection GetStackerE1XStackTrayYFaceDirection() {
			return GetFaceDirection("StackerE1_X_StackTrayY");
		}

		private void SetStackerE1XStackTrayYFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerE1_X_StackTrayY", faceDirection);
		}

		private FeedDirection GetStackerE1XStackTrayYFeedDirection() {
			return GetFeedDirection("StackerE1_X_StackTrayY");
		}

		private void SetStackerE1XStackTrayYFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerE1_X_StackTrayY", feedDirection);
		}

		private HeaderDirection GetStackerE1XStackTrayYHeaderDirection() {
			return GetHeaderDirection("StackerE1_X_StackTrayY");
		}

		private void SetStackerE1XStackTrayYHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerE1_X_StackTrayY", headerDirection);
		}

		private SheetOrder GetStackerE1XStackTrayYSheetOrder() {
			return GetSheetOrder("StackerE1_X_StackTrayY");
		}

		private void SetStackerE1XStackTrayYSheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerE1_X_StackTrayY", sheetOrder);
		}

		/// <summary>
		/// StackerHCS3_X_StackTray groups the two HCS3 stack trays; reads use
		/// StackerHCS3_1_StackTray.
		/// </summary>
		private FaceDirection GetStackerHCS3XStackTrayFaceDirection() {
			return GetFaceDirection("StackerHCS3_X_StackTray");
		}

		private void SetStackerHCS3XStackTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerHCS3_X_StackTray", faceDirection);
		}

		private FeedDirection GetStackerHCS3XStackTrayFeedDirection() {
			return GetFeedDirection("StackerHCS3_X_StackTray");
		}

		private void SetStackerHCS3XStackTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerHCS3_X_StackTray", feedDirection);
		}

		private HeaderDirection GetStackerHCS3XStackTrayHeaderDirection() {
			return GetHeaderDirection("StackerHCS3_X_StackTray");
		}

		private void SetStackerHCS3XStackTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerHCS3_X_StackTray", headerDirection);
		}

		private SheetOrder GetStackerHCS3XStackTraySheetOrder() {
			return GetSheetOrder("StackerHCS3_X_StackTray");
		}

		private void SetStackerHCS3XStackTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerHCS3_X_StackTray", sheetOrder);
		}

		/// <summary>
		/// StackerHCS3_X_TopTray groups the two HCS3 top trays; reads use StackerHCS3_1_TopTray.
		/// </summary>
		private FaceDirection GetStackerHCS3XTopTrayFaceDirection() {
			return GetFaceDirection("StackerHCS3_X_TopTray");
		}

		private void SetStackerHCS3XTopTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerHCS3_X_TopTray", faceDirection);
		}

		private FeedDirection GetStackerHCS3XTopTrayFeedDirection() {
			return GetFeedDirection("StackerHCS3_X_TopTray");
		}

		private void SetStackerHCS3XTopTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerHCS3_X_TopTray", feedDirection);
		}

		private HeaderDirection GetStackerHCS3XTopTrayHeaderDirection() {
			return GetHeaderDirection("StackerHCS3_X_TopTray");
		}

		private void SetStackerHCS3XTopTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerHCS3_X_TopTray", headerDirection);
		}

		private SheetOrder GetStackerHCS3XTopTraySheetOrder() {
			return GetSheetOrder("StackerHCS3_X_TopTray");
		}

		private void SetStackerHCS3XTopTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerHCS3_X_TopTray", sheetOrder);
		}

		/// <summary>
		/// From here on each tray name is a single tray rather than a group key, so reads and
		/// writes for a name share its cached object.
		/// </summary>
		private FaceDirection GetStackerStaplerMainTrayFaceDirection() {
			return GetFaceDirection("StackerStapler_MainTray");
		}

		private void SetStackerStaplerMainTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStapler_MainTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerMainTrayFeedDirection() {
			return GetFeedDirection("StackerStapler_MainTray");
		}

		private void SetStackerStaplerMainTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStapler_MainTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerMainTrayHeaderDirection() {
			return GetHeaderDirection("StackerStapler_MainTray");
		}

		private void SetStackerStaplerMainTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStapler_MainTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerMainTraySheetOrder() {
			return GetSheetOrder("StackerStapler_MainTray");
		}

		private void SetStackerStaplerMainTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStapler_MainTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerTopTrayFaceDirection() {
			return GetFaceDirection("StackerStapler_TopTray");
		}

		private void SetStackerStaplerTopTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStapler_TopTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerTopTrayFeedDirection() {
			return GetFeedDirection("StackerStapler_TopTray");
		}

		private void SetStackerStaplerTopTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStapler_TopTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerTopTrayHeaderDirection() {
			return GetHeaderDirection("StackerStapler_TopTray");
		}

		private void SetStackerStaplerTopTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStapler_TopTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerTopTraySheetOrder() {
			return GetSheetOrder("StackerStapler_TopTray");
		}

		private void SetStackerStaplerTopTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStapler_TopTray", sheetOrder);
		}

		/// <summary>
		/// These AF tray names are the same strings GetTrayOutputTrayFullName produces for an AF
		/// stacker, so the staple-limit lookups reuse the same cache entries.
		/// </summary>
		private FaceDirection GetStackerStaplerAFLowerTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAF_LowerTray");
		}

		private void SetStackerStaplerAFLowerTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAF_LowerTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAFLowerTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAF_LowerTray");
		}

		private void SetStackerStaplerAFLowerTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAF_LowerTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAFLowerTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAF_LowerTray");
		}

		private void SetStackerStaplerAFLowerTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAF_LowerTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAFLowerTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAF_LowerTray");
		}

		private void SetStackerStaplerAFLowerTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAF_LowerTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerAFSaddleTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAF_SaddleTray");
		}

		private void SetStackerStaplerAFSaddleTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAF_SaddleTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAFSaddleTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAF_SaddleTray");
		}

		private void SetStackerStaplerAFSaddleTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAF_SaddleTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAFSaddleTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAF_SaddleTray");
		}

		private void SetStackerStaplerAFSaddleTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAF_SaddleTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAFSaddleTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAF_SaddleTray");
		}

		private void SetStackerStaplerAFSaddleTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAF_SaddleTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerAFUpperTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAF_UpperTray");
		}

		private void SetStackerStaplerAFUpperTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAF_UpperTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAFUpperTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAF_UpperTray");
		}

		private void SetStackerStaplerAFUpperTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAF_UpperTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAFUpperTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAF_UpperTray");
		}

		private void SetStackerStaplerAFUpperTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAF_UpperTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAFUpperTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAF_UpperTray");
		}

		private void SetStackerStaplerAFUpperTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAF_UpperTray", sheetOrder);
		}

		/// <summary>
		/// The W1 trays are the ones GetTrayOutputTrayFullName falls back to when no AK, AF or W1B
		/// module is present.
		/// </summary>
		private FaceDirection GetStackerStaplerW1LowerTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerW1_LowerTray");
		}

		private void SetStackerStaplerW1LowerTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerW1_LowerTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerW1LowerTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerW1_LowerTray");
		}

		private void SetStackerStaplerW1LowerTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerW1_LowerTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerW1LowerTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerW1_LowerTray");
		}

		private void SetStackerStaplerW1LowerTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerW1_LowerTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerW1LowerTraySheetOrder() {
			return GetSheetOrder("StackerStaplerW1_LowerTray");
		}

		private void SetStackerStaplerW1LowerTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerW1_LowerTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerW1SaddleTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerW1_SaddleTray");
		}

		private void SetStackerStaplerW1SaddleTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerW1_SaddleTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerW1SaddleTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerW1_SaddleTray");
		}

		private void SetStackerStaplerW1SaddleTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerW1_SaddleTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerW1SaddleTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerW1_SaddleTray");
		}

		private void SetStackerStaplerW1SaddleTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerW1_SaddleTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerW1SaddleTraySheetOrder() {
			return GetSheetOrder("StackerStaplerW1_SaddleTray");
		}

		private void SetStackerStaplerW1SaddleTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerW1_SaddleTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerW1UpperTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerW1_UpperTray");
		}

		private void SetStackerStaplerW1UpperTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerW1_UpperTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerW1UpperTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerW1_UpperTray");
		}

		private void SetStackerStaplerW1UpperTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerW1_UpperTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerW1UpperTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerW1_UpperTray");
		}

		private void SetStackerStaplerW1UpperTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerW1_UpperTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerW1UpperTraySheetOrder() {
			return GetSheetOrder("StackerStaplerW1_UpperTray");
		}

		private void SetStackerStaplerW1UpperTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerW1_UpperTray", sheetOrder);
		}

		/// <summary>
		/// W1B has lower and saddle tray accessors only; its UpperTray staple limit resolves to
		/// StackerStaplerW1B_LowerTray.
		/// </summary>
		private FaceDirection GetStackerStaplerW1BLowerTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerW1B_LowerTray");
		}

		private void SetStackerStaplerW1BLowerTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerW1B_LowerTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerW1BLowerTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerW1B_LowerTray");
		}

		private void SetStackerStaplerW1BLowerTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerW1B_LowerTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerW1BLowerTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerW1B_LowerTray");
		}

		private void SetStackerStaplerW1BLowerTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerW1B_LowerTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerW1BLowerTraySheetOrder() {
			return GetSheetOrder("StackerStaplerW1B_LowerTray");
		}

		private void SetStackerStaplerW1BLowerTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerW1B_LowerTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerW1BSaddleTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerW1B_SaddleTray");
		}

		private void SetStackerStaplerW1BSaddleTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerW1B_SaddleTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerW1BSaddleTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerW1B_SaddleTray");
		}

		private void SetStackerStaplerW1BSaddleTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerW1B_SaddleTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerW1BSaddleTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerW1B_SaddleTray");
		}

		private void SetStackerStaplerW1BSaddleTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerW1B_SaddleTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerW1BSaddleTraySheetOrder() {
			return GetSheetOrder("StackerStaplerW1B_SaddleTray");
		}

		private void SetStackerStaplerW1BSaddleTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerW1B_SaddleTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerAKLowerTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAK_LowerTray");
		}

		private void SetStackerStaplerAKLowerTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAK_LowerTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAKLowerTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAK_LowerTray");
		}

		private void SetStackerStaplerAKLowerTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAK_LowerTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAKLowerTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAK_LowerTray");
		}

		private void SetStackerStaplerAKLowerTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAK_LowerTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAKLowerTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAK_LowerTray");
		}

		private void SetStackerStaplerAKLowerTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAK_LowerTray", sheetOrder);
		}

		/// <summary>
		/// The AK saddle tray has face, header and sheet order accessors but no feed direction
		/// pair, and FillFunctions registers no FeedEdge key for it.
		/// </summary>
		private FaceDirection GetStackerStaplerAKSaddleTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAK_SaddleTray");
		}

		private void SetStackerStaplerAKSaddleTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAK_SaddleTray", faceDirection);
		}

		private HeaderDirection GetStackerStaplerAKSaddleTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAK_SaddleTray");
		}

		private void SetStackerStaplerAKSaddleTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAK_SaddleTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAKSaddleTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAK_SaddleTray");
		}

		private void SetStackerStaplerAKSaddleTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAK_SaddleTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerAKUpperTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAK_UpperTray");
		}

		private void SetStackerStaplerAKUpperTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAK_UpperTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAKUpperTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAK_UpperTray");
		}

		private void SetStackerStaplerAKUpperTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAK_UpperTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAKUpperTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAK_UpperTray");
		}

		private void SetStackerStaplerAKUpperTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAK_UpperTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAKUpperTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAK_UpperTray");
		}

		private void SetStackerStaplerAKUpperTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAK_UpperTray", sheetOrder);
		}

		/// <summary>
		/// AM trays carry direction settings only. The staple-limit keys resolve through
		/// GetTrayOutputTrayFullName, which produces only AK, AF, W1B or W1 names.
		/// </summary>
		private FaceDirection GetStackerStaplerAMLowerTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAM_LowerTray");
		}

		private void SetStackerStaplerAMLowerTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAM_LowerTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAMLowerTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAM_LowerTray");
		}

		private void SetStackerStaplerAMLowerTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAM_LowerTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAMLowerTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAM_LowerTray");
		}

		private void SetStackerStaplerAMLowerTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAM_LowerTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAMLowerTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAM_LowerTray");
		}

		private void SetStackerStaplerAMLowerTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAM_LowerTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerAMSaddleTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAM_SaddleTray");
		}

		private void SetStackerStaplerAMSaddleTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAM_SaddleTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAMSaddleTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAM_SaddleTray");
		}

		private void SetStackerStaplerAMSaddleTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAM_SaddleTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAMSaddleTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAM_SaddleTray");
		}

		private void SetStackerStaplerAMSaddleTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAM_SaddleTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAMSaddleTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAM_SaddleTray");
		}

		private void SetStackerStaplerAMSaddleTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAM_SaddleTray", sheetOrder);
		}

		private FaceDirection GetStackerStaplerAMUpperTrayFaceDirection() {
			return GetFaceDirection("StackerStaplerAM_UpperTray");
		}

		private void SetStackerStaplerAMUpperTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("StackerStaplerAM_UpperTray", faceDirection);
		}

		private FeedDirection GetStackerStaplerAMUpperTrayFeedDirection() {
			return GetFeedDirection("StackerStaplerAM_UpperTray");
		}

		private void SetStackerStaplerAMUpperTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("StackerStaplerAM_UpperTray", feedDirection);
		}

		private HeaderDirection GetStackerStaplerAMUpperTrayHeaderDirection() {
			return GetHeaderDirection("StackerStaplerAM_UpperTray");
		}

		private void SetStackerStaplerAMUpperTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("StackerStaplerAM_UpperTray", headerDirection);
		}

		private SheetOrder GetStackerStaplerAMUpperTraySheetOrder() {
			return GetSheetOrder("StackerStaplerAM_UpperTray");
		}

		private void SetStackerStaplerAMUpperTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("StackerStaplerAM_UpperTray", sheetOrder);
		}

		/// <summary>
		/// Maps a tray role to a full tray name by checking stackers in a fixed order: AK, then AF,
		/// then W1B. For example, with AK and AF both present, UpperTray maps to
		/// StackerStaplerAK_UpperTray. A role other than LowerTray, SaddleTray or UpperTray goes to
		/// Dus.Fatal with the stacker's name.
		/// </summary>
		private string GetTrayOutputTrayFullName(string outputTray)
		{
			var trayName = "";

			if (IsModulePresent("StackerStaplerAK")) {
				// The role names are matched with ==, so they are exact and case-sensitive.
				if (outputTray == "LowerTray") {
					trayName = "StackerStaplerAK_LowerTray";
				} else if (outputTray == "SaddleTray") {
					trayName = "StackerStaplerAK_SaddleTray";
				} else if (outputTray == "UpperTray") {
					trayName = "StackerStaplerAK_UpperTray";
				} else {
					Dus.Fatal("Unknown Output Tray in StackerStaplerAK");
				}
			} else if (IsModulePresent("StackerStaplerAF")) {
				if (outputTray == "LowerTray") {
					trayName = "StackerStaplerAF_LowerTray";
				} else if (outputTray == "SaddleTray") {
					trayName = "StackerStaplerAF_SaddleTray";
				} else if (outputTray == "UpperTray") {
					trayName = "StackerStaplerAF_UpperTray";
				} else {
					Dus.Fatal("Unknown Output Tray in StackerStaplerAF");
				}
			} else if (IsModulePresent("StackerStaplerW1B")) {
				if (outputTray == "LowerTray") {
					trayName = "StackerStaplerW1B_LowerTray";
				} else if (outputTray == "SaddleTray") {
					trayName = "StackerStaplerW1B_SaddleTray";
				} else if (outputTray == "UpperTray") {
					// For a W1B the UpperTray role yields the lower tray's name, so upper-tray
					// reads report the lower tray's limit.
					trayName = "StackerStaplerW1B_LowerTray";
				} else {
					Dus.Fatal("Unknown Output Tray in StackerStaplerW1B");
				}
			} else if (outputTray == "LowerTray") {
				trayName = "StackerStaplerW1_LowerTray";
			} else if (outputTray == "SaddleTray") {
				trayName = "StackerStaplerW1_SaddleTray";
			} else if (outputTray == "UpperTray") {
				trayName = "StackerStaplerW1_UpperTray";
			} else {
				Dus.Fatal("Unknown Output Tray in StackerStaplerW1");
			}
			return trayName;
		}

		/// <summary>
		/// Resolves the role to a tray name, then fetches the tray through FindFirstOutputTray;
		/// none of these names is a group, so this is the cached single lookup. It then asks the
		/// persist client for the limit under the tray's module name and the full tray name.
		/// </summary>
		private int GetCanonStackerStaplerMaximumStapledSheets(string outputTray) {
			var trayName = GetTrayOutputTrayFullName(outputTray);
			var stackerTray = FindFirstOutputTray(trayName);
			// The module name comes from the tray object itself, not from the prefix of trayName.
			return mPersistClient.GetPreferredMaxSheetsInStapledSet(stackerTray.GetModule().GetModuleName(), trayName);

		}

		private int GetCanonStackerStaplerMaximumStapledSheetsLowerTray() {
			return GetCanonStackerStaplerMaximumStapledSheets("LowerTray");
		}

		private void SetCanonStackerStaplerMaximumStapledSheets(string outputTray, int maxSheetsInStaple) {
			// Writes for StackerStaplerAK_UpperTray and StackerStaplerW1_UpperTray also return
			// without storing anything, while reads of those roles still reach the persist client.
			var trayName = GetTrayOutputTrayFullName(outputTray);
			// a W1B has no upper tray: its "UpperTray" reads the lower tray, and is not written over it
			if (trayName == "StackerStaplerAK_UpperTray" || trayName == "StackerStaplerW1_UpperTray" || (outputTray == "UpperTray" && IsStackerStaplerW1BPresent()))
				return;
			// Uses the same lookup as the getter, so a stored limit is read back under the same
			// module and tray name pair.
			var stackerTray = FindFirstOutputTray(trayName);
			mPersistClient.SetPreferredMaxSheetsInStapledSet(stackerTray.GetModule().GetModuleName(), trayName, maxSheetsInStaple);
		}

		private void SetCanonStackerStaplerMaximumStapledSheetsLowerTray(int maxSheetsInStaple) {
			SetCanonStackerStaplerMaximumStapledSheets("LowerTray", maxSheetsInStaple);
		}

		private int GetCanonStackerStaplerMaximumStapledSheetsSaddleTray() {
			return GetCanonStackerStaplerMaximumStapledSheets("SaddleTray");
		}

		private void SetCanonStackerStaplerMaximumStapledSheetsSaddleTray(int maxSheetsInStaple) {
			SetCanonStackerStaplerMaximumStapledSheets("SaddleTray", maxSheetsInStaple);
		}

		private int GetCanonStackerStaplerMaximumStapledSheetsUpperTray() {
			return GetCanonStackerStaplerMaximumStapledSheets("UpperTray");
		}

		private void SetCanonStackerStaplerMaximumStapledSheetsUpperTray(int maxSheetsInStaple) {
			SetCanonStackerStaplerMaximumStapledSheets("UpperTray", maxSheetsInStaple);
		}

		/// <summary>
		/// CopyTray_Tray, EWire_Tray and DfdAdapter_ErrorBin below are single trays with their own
		/// cache entries.
		/// </summary>
		private FaceDirection GetCopyTrayFaceDirection() {
			return GetFaceDirection("CopyTray_Tray");
		}

		private void SetCopyTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("CopyTray_Tray", faceDirection);
		}

		private FeedDirection GetCopyTrayFeedDirection() {
			return GetFeedDirection("CopyTray_Tray");
		}

		private void SetCopyTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("CopyTray_Tray", feedDirection);
		}

		private HeaderDirection GetCopyTrayHeaderDirection() {
			return GetHeaderDirection("CopyTray_Tray");
		}

		private void SetCopyTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("CopyTray_Tray", headerDirection);
		}

		private SheetOrder GetCopyTraySheetOrder() {
			return GetSheetOrder("CopyTray_Tray");
		}

		private void SetCopyTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("CopyTray_Tray", sheetOrder);
		}

		private FaceDirection GetEWireTrayFaceDirection() {
			return GetFaceDirection("EWire_Tray");
		}

		private void SetEWireTrayFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("EWire_Tray", faceDirection);
		}

		private FeedDirection GetEWireTrayFeedDirection() {
			return GetFeedDirection("EWire_Tray");
		}

		private void SetEWireTrayFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("EWire_Tray", feedDirection);
		}

		private HeaderDirection GetEWireTrayHeaderDirection() {
			return GetHeaderDirection("EWire_Tray");
		}

		private void SetEWireTrayHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("EWire_Tray", headerDirection);
		}

		private SheetOrder GetEWireTraySheetOrder() {
			return GetSheetOrder("EWire_Tray");
		}

		private void SetEWireTraySheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("EWire_Tray", sheetOrder);
		}

		private FaceDirection GetDfdAdapterErrorBinFaceDirection() {
			return GetFaceDirection("DfdAdapter_ErrorBin");
		}

		private void SetDfdAdapterErrorBinFaceDirection(FaceDirection faceDirection) {
			SetFaceDirection("DfdAdapter_ErrorBin", faceDirection);
		}

		private FeedDirection GetDfdAdapterErrorBinFeedDirection() {
			return GetFeedDirection("DfdAdapter_ErrorBin");
		}

		private void SetDfdAdapterErrorBinFeedDirection(FeedDirection feedDirection) {
			SetFeedDirection("DfdAdapter_ErrorBin", feedDirection);
		}

		private HeaderDirection GetDfdAdapterErrorBinHeaderDirection() {
			return GetHeaderDirection("DfdAdapter_ErrorBin");
		}

		private void SetDfdAdapterErrorBinHeaderDirection(HeaderDirection headerDirection) {
			SetHeaderDirection("DfdAdapter_ErrorBin", headerDirection);
		}

		private SheetOrder GetDfdAdapterErrorBinSheetOrder() {
			return GetSheetOrder("DfdAdapter_ErrorBin");
		}

		private void SetDfdAdapterErrorBinSheetOrder(SheetOrder sheetOrder) {
			SetSheetOrder("DfdAdapter_ErrorBin", sheetOrder);
		}

		/// <summary>
		/// Builds the external token for an enum value: the enum name upper-cased, an underscore,
		/// then the value name with an underscore before every capital but the first, all
		/// upper-cased. Example: enum Xy with value AbcDef gives XY_ABC_DEF. Digits and lower-case
		/// letters add no break, and each capital splits on its own, so ABc gives A_BC.
		/// </summary>
		private string Convert2CplusPlusString(string enumName, string enumItem) {
			var enumNameCplus = enumName.ToUpper();
			// Remaps tokens whose automatic spelling differs from the expected one. Example:
			// ExternalFinisherType with value Blm3550 builds EXTERNALFINISHERTYPE_BLM3550, since
			// digits take no underscore, and is then replaced by EXTERNALFINISHERTYPE_BLM35_50.
			// The table is rebuilt on every call.
			IDictionary<string, string> configInconsistencies = new Dictionary<string, string>
			{
				{"EXTERNALFINISHERTYPE_BLM3550", "EXTERNALFINISHERTYPE_BLM35_50"},
			};

			StringBuilder enumItemCplusplus = new StringBuilder();

			foreach (char c in enumItem)
			{
				// The Length check keeps a leading capital from getting an underscore before it.
				if (Char.IsUpper(c) && enumItemCplusplus.Length > 0)
				{
					enumItemCplusplus.Append('_');
				}
				enumItemCplusplus.Append(c);
			}

			string enumCplusToken = enumNameCplus + "_" + enumItemCplusplus.ToString().ToUpper();
			// The lookup runs on the full token, enum prefix included, so an entry only matches
			// its own enum type.
			if (configInconsistencies.ContainsKey(enumCplusToken))
			{
				enumCplusToken = configInconsistencies[enumCplusToken];
			}
			return enumCplusToken;
		}

		/// <summary>
		/// Reverses the token form. It drops everything up to and including the first underscore,
		/// lower-cases the rest, capitalises the first letter and each letter after an underscore,
		/// and removes those underscores. Example: SHEETORDER_ABC_DEF gives AbcDef, and
		/// EXTERNALFINISHERTYPE_BLM35_50 gives Blm3550, so the remap entry above round-trips.
		/// </summary>
		private string Convert2CsString(string enumItem) {
			StringBuilder enumItemConverted = new StringBuilder();

			// The prefix is discarded unchecked, so any enum name before the first underscore is
			// accepted. With no underscore, IndexOf gives -1 and the whole string is kept. An
			// empty remainder makes originalString[0] throw IndexOutOfRangeException.
			var originalString = enumItem.Substring(enumItem.IndexOf('_') + 1).ToLower();
			enumItemConverted.Append(Char.ToUpper(originalString[0]));
			var i = 1;
			while (i < originalString.Length)
			{
				var current = originalString[i];
				// A trailing underscore makes originalString[i+1] read past the end and throw
				// IndexOutOfRangeException.
				if (current == '_')
				{
					// Skips two characters because the underscore is dropped and the letter after
					// it has already been appended.
					enumItemConverted.Append(Char.ToUpper(originalString[i+1]));
					i += 2;
				}
				else
				{
					enumItemConverted.Append(current);
					i += 1;
				}
			}

			return enumItemConverted.ToString();
		}

		/// <summary>
		/// Formats the four parts as major.minor.patch.build; for example, parts 3, 1, 0 and 42
		/// give 3.1.0.42. The zero initial values are always overwritten, since the callee must
		/// assign every out argument. The two methods below use the same format with other version
		/// sources.
		/// </summary>
		private string GetSmartImagerVersion() {
			var major = 0;
			var minor = 0;
			var patch = 0;
			var build = 0;
			mPersistClient.GetControllerVersion(out major, out minor, out patch, out build);
			StringBuilder version = new StringBuilder();
			version.Append(major);
			version.Append(".");
			version.Append(minor);
			version.Append(".");
			version.Append(patch);
			version.Append(".");
			version.Append(build);
			return version.ToString();
		}

		private string GetSoftwareVersion() {
			var major = 0;
			var minor = 0;
			var patch = 0;
			var build = 0;
			mPersistClient.GetVersion(out major, out minor, out patch, out build);
			StringBuilder version = new StringBuilder();
			version.Append(major);
			version.Append(".");
			version.Append(minor);
			version.Append(".");
			version.Append(patch);
			version.Append(".");
			version.Append(build);
			return version.ToString();
		}

		private string GetEmbeddedVersion() {
			var major = 0;
			var minor = 0;
			var patch = 0;
			var build = 0;
			mPersistClient.GetEswSoftwareVersion(out major, out minor, out patch, out build);
			StringBuilder version = new StringBuilder();
			version.Append(major);
			version.Append(".");
			version.Append(minor);
			version.Append(".");
			version.Append(patch);
			version.Append(".");
			version.Append(build);
			return version.ToString();
		}

		/// <summary>
		/// Per-instance tray cache filled by FindSpecificOutputTray. Nothing in this class removes
		/// or refreshes its entries, so it lasts as long as the Settings object.
		/// </summary>
		private readonly IDictionary<string, IOutputTray> mOutputTrays = new Dictionary<string, IOutputTray>();

		/// <summary>
		/// Members of each tray group. The first entry of a list is the tray read for the whole
		/// group, so the order matters. The group dictionary below keys these lists by the group
		/// names used in settings keys.
		/// </summary>
		private static readonly List<string> hcsX_Y_tray_Names = new List<string>
		{
			"HCS1_1_Tray",
			"HCS1_2_Tray",
			"HCS1_3_Tray",
			"HCS2_1_Tray",
			"HCS2_2_Tray",
			"HCS2_3_Tray",
		};

		private static readonly List<string> stackerC1_X_stackTray_Names = new List<string>
		{
			"StackerC1_1_StackTray",
			"StackerC1_2_StackTray",
		};

		private static readonly List<string> stackerC1_X_topTray_Names = new List<string>
		{
			"StackerC1_1_TopTray",
			"StackerC1_2_TopTray",
		};

		private static readonly List<string> stackerE1_X_stackTrayY_Names = new List<string>
		{
			"StackerE1_1_StackTray1",
			"StackerE1_1_StackTray2",
			"StackerE1_2_StackTray1",
			"StackerE1_2_StackTray2",
		};

		private static readonly List<string> stackerE1_X_topTray_Names = new List<string>
		{
			"StackerE1_1_TopTray",
			"StackerE1_2_TopTray",
		};

		private static readonly List<string> stackerHCS3_X_stackTray_Names = new List<string>
		{
			"StackerHCS3_1_StackTray",
			"StackerHCS3_2_StackTray",
		};

		private static readonly List<string> stackerHCS3_X_topTray_Names = new List<string>
		{
			"StackerHCS3_1_TopTray",
			"StackerHCS3_2_TopTray",
		};

		// For each output tray group write an expression -- <Output tray group name, individual output tray names list>
		private static readonly IDictionary<string, List<string>> outputTrayGroups = new Dictionary<string, List<string>>
		{
			{ "HCSX_Y_Tray", hcsX_Y_tray_Names },
			{ "StackerC1_X_StackTray", stackerC1_X_stackTray_Names },
			{ "StackerC1_X_TopTray", stackerC1_X_topTray_Names },
			{ "StackerE1_X_StackTrayY", stackerE1_X_stackTrayY_Names },
			{ "StackerE1_X_TopTray", stackerE1_X_topTray_Names },
			{ "StackerHCS3_X_StackTray", stackerHCS3_X_stackTray_Names },
			{ "StackerHCS3_X_TopTray", stackerHCS3_X_topTray_Names },
		};

		/// <summary>
		/// Key table filled by FillFunctions and used by GetSetting and SetSetting. It is created
		/// in the field initializer, so it exists before the constructor body runs.
		/// </summary>
		private SettingsImplementation<List<SettingItem>, SettingItem, List<string>> mSettingsImplementation = new SettingsImplementation<List<SettingItem>, SettingItem, List<string>>();

		/// <summary>
		/// Key suffixes that route a setting to the secret read and write path, matched with
		/// EndsWith.
		/// </summary>
		private static readonly List<string> secretAttributes = new List<string> {
			"ATTR_PASSWORD"
		};

		/// <summary>
		/// Setting values for each engine generation are 0, 1, 2 and 4, so 3 is not a valid
		/// setting. SetEngineGenerationSetting inverts this table with ToDictionary, which throws
		/// ArgumentException on a repeated value, so each value must stay unique.
		/// </summary>
		private Dictionary<EngineGeneration, int> EngineGenerationDictionary = new Dictionary<EngineGeneration,int> {
			{ EngineGeneration.UNKNOWN, 0 },
			{ EngineGeneration.VPI, 1 },
			{ EngineGeneration.VPI2, 2 },
			{ EngineGeneration.VPI3, 4 },
		};

		/// <summary>
		/// Translates the printer's engine generation into its setting number. An unlisted
		/// generation trips the assertion, and the indexer throws KeyNotFoundException for a
		/// missing key.
		/// </summary>
		private int GetEngineGenerationSetting() {
			var engineGeneration = mPrinterConfig.GetEngineGenerationType();
			Dus.Assert(EngineGenerationDictionary.ContainsKey(engineGeneration), $"Engine generation could not be translated to setting value [{engineGeneration}]");
			return EngineGenerationDictionary[engineGeneration];
		}

		private void SetEngineGenerationSetting(int settingValue) {
			// The inverse table is built anew on every call from the current contents of
			// EngineGenerationDictionary.
			var settingToEngineGeneration = EngineGenerationDictionary.ToDictionary(x => x.Value, x => x.Key);
			// For example, 4 becomes VPI3, while 3 has no entry, trips the assertion, and makes
			// the indexer throw KeyNotFoundException.
			Dus.Assert(settingToEngineGeneration.ContainsKey(settingValue),$"Setting value translation to engine generation failed [{settingValue}]");
			mPrinterConfig.SetEngineGenerationType(settingToEngineGeneration[settingValue]);
		}

		/// <summary>
		/// Recomputes only a config type that already starts with VPI; any other config type is
		/// neither changed nor written.
		/// </summary>
		private void DetermineConfigTypeAutomatically() {
			Dus.Trace2("DetermineConfigTypeAutomatically");

			var configType = mControllerConfig.GetConfigType();
			// StartsWith is case-sensitive here, so a lower-case vpi prefix does not qualify.
			if (configType.StartsWith("VPI")) {
				// Both flags are read before the switch, even for setting 0, where neither is
				// used.
				var isColorGripPresent = mPrinterConfig.GetColorGripPresent();
				var isMicrPresent = mPrinterConfig.GetMicrPresent();
				// Setting 1 picks VPI300CG with color grip, otherwise VPI300. Settings 2 and 4
				// rank MICR above color grip: with both present the result is VPI300V2M, and with
				// neither it is VPI300V2.
				switch (GetEngineGenerationSetting()) {
					case 1:
						configType = isColorGripPresent ? "VPI300CG" : "VPI300";
						break;
					case 2:
					case 4:
						if (isMicrPresent) {
							configType = "VPI300V2M";
						} else if (isColorGripPresent) {
							configType = "VPI300V2CG";
						} else {
							configType = "VPI300V2";
						}
						break;
					default:
						// Setting 0 keeps configType as it was read above.
						Dus.Trace2("No config type automatically determined");
						break;
				}

				// This runs for every VPI config type, including setting 0, where the unchanged
				// value is written back.
				mControllerConfig.SetConfigType(configType);
				Dus.Trace2("Determined config type automatically to be: " + configType);
			}
		}

		/// <summary>
		/// Registers each key in the form method:/path#attribute with a getter and a setter;
		/// read-only values pass null as the setter. Enum values go out as Convert2CplusPlusString
		/// tokens and come back through Convert2CsString and Enum.Parse. Booleans go out lower-case
		/// and are parsed with Boolean.Parse.
		/// </summary>
		private void FillFunctions() {
			mSettingsImplementation.Add(
				"method:/configuration.externalFinisher#Name",
				() => mPrinterConfig.GetExternalFinisherName(),
				(name) => mPrinterConfig.SetExternalFinisherName(name));
			// Enum.Parse throws ArgumentException for a converted name the enum lacks. It also
			// accepts numeric text, such as the 5 from XY_5, giving a value that need not be a
			// named member.
			mSettingsImplementation.Add(
				"method:/configuration.externalFinisher#Type",
				() => Convert2CplusPlusString("ExternalFinisherType", mPrinterConfig.GetExternalFinisherType().ToString()),
				(str) => mPrinterConfig.SetExternalFinisherType((ExternalFinisherType)Enum.Parse(typeof(ExternalFinisherType), Convert2CsString(str))));
			// The token prefix comes from the name given here, RecoveryStrategy; the setter drops
			// whatever prefix it receives before parsing.
			mSettingsImplementation.Add(
				"method:/configuration.externalFinisher#RecoveryStrategy",
				() => Convert2CplusPlusString("RecoveryStrategy", mPrinterConfig.GetExternalFinisherRecoveryStrategy().ToString()),
				(str) => mPrinterConfig.SetExternalFinisherRecoveryStrategy((RecoveryStrategy)Enum.Parse(typeof(RecoveryStrategy), Convert2CsString(str))));
			// Continent, system language and measurement unit use the same token round trip, with
			// Continent, Language and MeasurementUnit as the token prefixes.
			mSettingsImplementation.Add(
				"method:/regionSettings#Continent",
				() => Convert2CplusPlusString("Continent", mControllerConfig.GetContinent().ToString()),
				(str) => mControllerConfig.SetContinent((Continent)Enum.Parse(typeof(Continent), Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/regionSettings#SystemLanguage",
				() => Convert2CplusPlusString("Language", mControllerConfig.GetSystemLanguage().ToString()),
				(str) => mControllerConfig.SetSystemLanguage((Language)Enum.Parse(typeof(Language), Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/regionSettings.measurement#Unit",
				() => Convert2CplusPlusString("MeasurementUnit", mControllerConfig.GetMeasurementUnit().ToString()),
				(str) => mControllerConfig.SetMeasurementUnit((MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), Convert2CsString(str))));
			// Plain text values such as location and serial number pass through unchanged in both
			// directions.
			mSettingsImplementation.Add(
				"method:/system#Location",
				() => mControllerConfig.GetPrinterLocation(),
				(location) => mControllerConfig.SetPrinterLocation(location));
			mSettingsImplementation.Add(
				"method:/system#SerialNumber",
				() => mControllerConfig.GetSerialNumber(),
				(number) => mControllerConfig.SetSerialNumber(number));
			// Version keys are read-only and return text in major.minor.patch.build form from the
			// helpers above.
			mSettingsImplementation.Add(
				"method:/system#SmartImagerVersion",
				() => GetSmartImagerVersion(),
				null);
			mSettingsImplementation.Add(
				"method:/system#SoftwareVersion",
				() => GetSoftwareVersion(),
				null);
			mSettingsImplementation.Add(
				"method:/system#EmbeddedVersion",
				() => GetEmbeddedVersion(),
				null);
			// The controller serial number is a separate value from the SerialNumber key above,
			// read and written through its own pair of calls.
			mSettingsImplementation.Add(
				"method:/system#controllerserialnumber",
				() => mControllerConfig.GetControllerSerialNumber(),
				str => mControllerConfig.SetControllerSerialNumber(str));
			// A config type written here can later be replaced by DetermineConfigTypeAutomatically
			// when engine generation, color grip or MICR is written.
			mSettingsImplementation.Add(
				"method:/system#configtype",
				() => mControllerConfig.GetConfigType(),
				(str) => mControllerConfig.SetConfigType(str));
			// Booleans go out as true or false. Boolean.Parse also accepts other casing and
			// surrounding whitespace, and throws FormatException for any other text.
			mSettingsImplementation.Add(
				"method:/system#duplexassimplex",
				() => mControllerConfig.GetCountDuplexAsSimplex().ToString().ToLower(),
				(str) => mControllerConfig.SetCountDuplexAsSimplex(Boolean.Parse(str)));
			mSettingsImplementation.Add(
				"method:/system#largeasmedium",
				() => mControllerConfig.GetCountLargeAsMedium().ToString().ToLower(),
				(str) => mControllerConfig.SetCountLargeAsMedium(Boolean.Parse(str)));
			// Exposed in thousands: writing 5 stores 5000, and a read divides the stored value by
			// 1000. int.Parse throws FormatException for non-numeric text.
			mSettingsImplementation.Add(
				"method:/system#spiralcleanerthreshold",
				() => (mPrinterConfig.GetSpiralCleanerWarningThreshold() / 1000).ToString(),
				(str) => mPrinterConfig.SetSpiralCleanerWarningThreshold(1000 * int.Parse(str)));
			// The new generation is stored before DetermineConfigTypeAutomatically runs, because
			// that method reads it back. Convert.ToInt32 turns null text into 0, which maps to
			// UNKNOWN and leaves a VPI config type unchanged.
			mSettingsImplementation.Add(
				"method:/system#enginegeneration",
				() => GetEngineGenerationSetting().ToString(),
				(str) => {SetEngineGenerationSetting(Convert.ToInt32(str)); DetermineConfigTypeAutomatically();});
			// Writing color grip, like writing MICR below, recomputes the config type from the
			// stored flags right after the write.
			mSettingsImplementation.Add("method:/system#colorgrip",
				() => mPrinterConfig.GetColorGripPresent().ToString().ToLower(),
				(str) => {mPrinterConfig.SetColorGripPresent(Boolean.Parse(str)); DetermineConfigTypeAutomatically();});
			mSettingsImplementation.Add("method:/system#micr",
				() => mPrinterConfig.GetMicrPresent().ToString().ToLower(),
				(str) => {mPrinterConfig.SetMicrPresent(Boolean.Parse(str)); DetermineConfigTypeAutomatically();});
			// The phone numbers and service contacts below are plain text passed straight to the
			// controller configuration.
			mSettingsImplementation.Add(
				"method:/system#KeyopPhoneNumber",
				() => mControllerConfig.GetKeyopPhoneNumber(),
				(str) => mControllerConfig.SetKeyopPhoneNumber(str));
			mSettingsImplementation.Add(
				"method:/system#LocalSupportPhoneNumber",
				() => mControllerConfig.GetLocalSupportPhoneNumber(),
				(str) => mControllerConfig.SetLocalSupportPhoneNumber(str));
			mSettingsImplementation.Add(
				"method:/system#SystemAdminPhoneNumber",
				() => mControllerConfig.GetSystemAdminPhoneNumber(),
				(str) => mControllerConfig.SetSystemAdminPhoneNumber(str));
			// Read-only; it returns none when no modification is enabled.
			mSettingsImplementation.Add(
				"method:/system.controller.enabledModification#Name",
				() => GetEnabledModificationName(),
				null);
			mSettingsImplementation.Add(
				"method:/system#contactPersonForService",
				() => mControllerConfig.GetContactPersonForService(),
				(str) => mControllerConfig.SetContactPersonForService(str));
			mSettingsImplementation.Add(
				"method:/system#contactWebsiteForService",
				() => mControllerConfig.GetContactWebsiteForService(),
				(str) => mControllerConfig.SetContactWebsiteForService(str));
			// Presence keys report lower-case true or false from the module list. All of them are
			// read-only except RollFeeder.
			mSettingsImplementation.Add(
				"method:/printer.config.presence#CoolUnit",
				() => IsCoolUnitPresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#Finisher",
				() => IsFinisherPresent().ToString().ToLower(),
				null);
			// Each HCS key reports a pair of positions and is true if either position is present.
			mSettingsImplementation.Add(
				"method:/printer.config.presence#HCS1_1_or_HCS2_1",
				() => IsHCS11OrHCS21Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#HCS1_2_or_HCS2_2",
				() => IsHCS12OrHCS22Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#HCS1_3_or_HCS2_3",
				() => IsHCS13OrHCS23Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#ExternalFinisher",
				() => IsExternalFinisherPresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#PerfectBinderC1",
				() => IsPerfectBinderC1Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#PerfectBinderD1",
				() => IsPerfectBinderD1Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#PostFuser_1",
				() => IsPostFuser1Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#PuncherFolder",
				() => IsPuncherFolderPresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerC1_1",
				() => IsStackerC11Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerC1_2",
				() => IsStackerC12Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerE1_1",
				() => IsStackerE11Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerE1_2",
				() => IsStackerE12Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerHCS3_1",
				() => IsStackerHCS31Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerHCS3_2",
				() => IsStackerHCS32Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerStapler",
				() => IsStackerStaplerPresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerStaplerAF",
				() => IsStackerStaplerAFPresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerStaplerAK",
				() => IsStackerStaplerAKPresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerStaplerW1",
				() => IsStackerStaplerW1Present().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#StackerStaplerW1B",
				() => IsStackerStaplerW1BPresent().ToString().ToLower(),
				null);
			// RollFeeder is the one writable presence key. The write goes to a config resource
			// rather than the module list the getter reads, and it is skipped while PIM3 or OPIM3
			// is present.
			mSettingsImplementation.Add(
				"method:/printer.config.presence#RollFeeder",
				() => IsRollFeederPresent().ToString().ToLower(),
				(str) => SetRollFeederPresent(Boolean.Parse(str)));
			mSettingsImplementation.Add(
				"method:/printer.config.presence#CopyTray",
				() => IsCopyTrayPresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#EWire",
				() => IsEwirePresent().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/printer.config.presence#DfdAdapterA1",
				() => IsDfdAdapterA1Present().ToString().ToLower(),
				null);
			// License keys are read-only and report their flags as lower-case true or false.
			mSettingsImplementation.Add(
				"method:/system.license#ACCOUNTING",
				() => mLicenseConfig.IsAccountingLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#COLOR_SCANNING",
				() => mLicenseConfig.IsColorScanningLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#CONFIGURABLE_POC",
				() => mLicenseConfig.IsConfigurablePocLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#DOCBOX",
				() => mLicenseConfig.IsDocboxLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#DP_PCL",
				() => mLicenseConfig.IsDpPclLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#DP_PS",
				() => mLicenseConfig.IsDpPsLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#DP_APPE_PDF",
				() => mLicenseConfig.IsDpAppePdfLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#DP_XPS",
				() => mLicenseConfig.IsDpXpsLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#DPLINK",
				() => mLicenseConfig.IsDplinkLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#ESHREDDING",
				() => mLicenseConfig.IsEshreddingLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#FONT_JAPANESE",
				() => mLicenseConfig.IsJapanesePsFontsLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#FONT_KOREAN",
				() => mLicenseConfig.IsKoreanPsFontsLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#FONT_SIMPLIFIED_CHINESE",
				() => mLicenseConfig.IsSimpleChinesePsFontsLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#FONT_TRADITIONAL_CHINESE",
				() => mLicenseConfig.IsTraditionalChinesePsFontsLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#KODAK_TICKET",
				() => mLicenseConfig.IsKodakTicketLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#MICR",
				() => mLicenseConfig.IsMicrLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#MULTIPLE_QUEUES",
				() => mLicenseConfig.IsMultipleQueuesLicensed().ToString().ToLower(),
				null);
			// The speed keys report numbers as text, so ToLower leaves them unchanged.
			mSettingsImplementation.Add(
				"method:/system.license#PRINT_SPEED_DUPLEX",
				() => mLicenseConfig.GetLicensedSpeedDuplexPpm().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#PRINT_SPEED_SIMPLEX",
				() => mLicenseConfig.GetLicensedSpeedSimplexPpm().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#REMOTE_SERVICES",
				() => mLicenseConfig.IsRemoteServicesLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#SCAN2FILE",
				() => mLicenseConfig.IsScanToFileLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#SCHEDULE",
				() => mLicenseConfig.IsScheduleLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#STREAMING",
				() => mLicenseConfig.IsStreamingLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#TP_IPDS",
				() => mLicenseConfig.IsTpIpdsLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#TP_PCL",
				() => mLicenseConfig.IsTpPclLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#EXTENDED_KOM",
				() => mLicenseConfig.IsExtendedKomLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#REGION_CN",
				() => mLicenseConfig.IsRegionCnLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#REGION_KR",
				() => mLicenseConfig.IsRegionKrLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#INTEGRITY_CHECK",
				() => mLicenseConfig.IsIntegrityCheckLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#ROLL_PLANNER",
				() => mLicenseConfig.IsRollPlannerLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#PRINTHEAD_PAC",
				() => mLicenseConfig.IsEncryptedDiskLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#PIN_CURING",
				() => mLicenseConfig.IsPinCuringLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#VOLUME_PAC",
				() => mLicenseConfig.IsVolumePacLicensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#TUNABLE_PROCESS_JETXX0",
				() => mLicenseConfig.IsTunableProcessLicensed().ToString().ToLower(),
				null);
			// The container id is reported in lower case, whatever its ToString produces.
			mSettingsImplementation.Add(
				"method:/system.license#LicenseContainerId",
				() => mLicenseConfig.GetLicenseContainerId().ToString().ToLower(),
				null);
			// The license number and the eKOM values below are writable text held by the persist
			// client, not by the license configuration.
			mSettingsImplementation.Add(
				"method:/system.license#LicenseNumber",
				() => mPersistClient.GetLicenseNumber(),
				(str) => mPersistClient.SetLicenseNumber(str));
			mSettingsImplementation.Add(
				"method:/system.license#MO7_INK",
				() => mLicenseConfig.IsMo7Licensed().ToString().ToLower(),
				null);
			mSettingsImplementation.Add(
				"method:/system.license#eKOMLicenseNumber",
				() => mPersistClient.GetEKomLicenseNumber(),
				(str) => mPersistClient.SetEKomLicenseNumber(str));
			mSettingsImplementation.Add(
				"method:/system.license#eKOMUserName",
				() => mPersistClient.GetEKomUserName(),
				(str) => mPersistClient.SetEKomUserName(str));
			mSettingsImplementation.Add(
				"method:/system.license#eKOMUserEMail",
				() => mPersistClient.GetEKomUserEMail(),
				(str) => mPersistClient.SetEKomUserEMail(str));
			// Output tray keys carry up to four attributes: FaceDirection, FeedEdge,
			// HeaderDirection and SheetOrder. FeedEdge is the key name for the FeedDirection enum,
			// whose name forms the token prefix.
			mSettingsImplementation.Add(
				"method:/printer.output.ExternalFinisher_Tray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetExternalFinisherTrayFaceDirection().ToString()),
				(str) => SetExternalFinisherTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection), Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.ExternalFinisher_Tray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetExternalFinisherTrayFeedDirection().ToString()),
				(str) => SetExternalFinisherTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection), Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.ExternalFinisher_Tray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetExternalFinisherTrayHeaderDirection().ToString()),
				(str) => SetExternalFinisherTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection), Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.ExternalFinisher_Tray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetExternalFinisherTraySheetOrder().ToString()),
				(str) => SetExternalFinisherTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder), Convert2CsString(str))));
			// Finisher_BasicBin has no FeedEdge key, matching its missing accessor pair.
			mSettingsImplementation.Add(
				"method:/printer.output.Finisher_BasicBin#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetFinisherBasicBinFaceDirection().ToString()),
				(str) => SetFinisherBasicBinFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.Finisher_BasicBin#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetFinisherBasicBinHeaderDirection().ToString()),
				(str) => SetFinisherBasicBinHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.Finisher_BasicBin#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetFinisherBasicBinSheetOrder().ToString()),
				(str) => SetFinisherBasicBinSheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.Finisher_UpperOutputBin#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetFinisherUpperOutputBinFaceDirection().ToString()),
				(str) => SetFinisherUpperOutputBinFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.Finisher_UpperOutputBin#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetFinisherUpperOutputBinFeedDirection().ToString()),
				(str) => SetFinisherUpperOutputBinFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.Finisher_UpperOutputBin#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetFinisherUpperOutputBinHeaderDirection().ToString()),
				(str) => SetFinisherUpperOutputBinHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.Finisher_UpperOutputBin#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetFinisherUpperOutputBinSheetOrder().ToString()),
				(str) => SetFinisherUpperOutputBinSheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			// A write to an HCSX_Y_Tray key updates all six HCS trays, and a read shows
			// HCS1_1_Tray's value.
			mSettingsImplementation.Add(
				"method:/printer.output.HCSX_Y_Tray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetHCSXYTrayFaceDirection().ToString()),
				(str) => SetHCSXYTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.HCSX_Y_Tray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetHCSXYTrayFeedDirection().ToString()),
				(str) => SetHCSXYTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.HCSX_Y_Tray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetHCSXYTrayHeaderDirection().ToString()),
				(str) => SetHCSXYTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.HCSX_Y_Tray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetHCSXYTraySheetOrder().ToString()),
				(str) => SetHCSXYTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderC1_Tray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetPerfectBinderC1TrayFaceDirection().ToString()),
				(str) => SetPerfectBinderC1TrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderC1_Tray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetPerfectBinderC1TrayFeedDirection().ToString()),
				(str) => SetPerfectBinderC1TrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderC1_Tray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetPerfectBinderC1TrayHeaderDirection().ToString()),
				(str) => SetPerfectBinderC1TrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderC1_Tray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetPerfectBinderC1TraySheetOrder().ToString()),
				(str) => SetPerfectBinderC1TraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderD1_Tray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetPerfectBinderD1TrayFaceDirection().ToString()),
				(str) => SetPerfectBinderD1TrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderD1_Tray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetPerfectBinderD1TrayFeedDirection().ToString()),
				(str) => SetPerfectBinderD1TrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderD1_Tray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetPerfectBinderD1TrayHeaderDirection().ToString()),
				(str) => SetPerfectBinderD1TrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.PerfectBinderD1_Tray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetPerfectBinderD1TraySheetOrder().ToString()),
				(str) => SetPerfectBinderD1TraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			// Group keys for the C1, E1 and HCS3 stackers fan each write out to every member tray
			// and read back from the first member.
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_StackTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerC1XStackTrayFaceDirection().ToString()),
				(str) => SetStackerC1XStackTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_StackTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerC1XStackTrayFeedDirection().ToString()),
				(str) => SetStackerC1XStackTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_StackTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerC1XStackTrayHeaderDirection().ToString()),
				(str) => SetStackerC1XStackTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_StackTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerC1XStackTraySheetOrder().ToString()),
				(str) => SetStackerC1XStackTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_TopTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerC1XTopTrayFaceDirection().ToString()),
				(str) => SetStackerC1XTopTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_TopTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerC1XTopTrayFeedDirection().ToString()),
				(str) => SetStackerC1XTopTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_TopTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerC1XTopTrayHeaderDirection().ToString()),
				(str) => SetStackerC1XTopTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerC1_X_TopTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerC1XTopTraySheetOrder().ToString()),
				(str) => SetStackerC1XTopTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			// StackerE1_X_StackTrayY writes reach four trays across both E1 stackers.
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_StackTrayY#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerE1XStackTrayYFaceDirection().ToString()),
				(str) => SetStackerE1XStackTrayYFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_StackTrayY#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerE1XStackTrayYFeedDirection().ToString()),
				(str) => SetStackerE1XStackTrayYFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_StackTrayY#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerE1XStackTrayYHeaderDirection().ToString()),
				(str) => SetStackerE1XStackTrayYHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_StackTrayY#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerE1XStackTrayYSheetOrder().ToString()),
				(str) => SetStackerE1XStackTrayYSheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_TopTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerE1XTopTrayFaceDirection().ToString()),
				(str) => SetStackerE1XTopTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_TopTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerE1XTopTrayFeedDirection().ToString()),
				(str) => SetStackerE1XTopTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_TopTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerE1XTopTrayHeaderDirection().ToString()),
				(str) => SetStackerE1XTopTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerE1_X_TopTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerE1XTopTraySheetOrder().ToString()),
				(str) => SetStackerE1XTopTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_StackTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerHCS3XStackTrayFaceDirection().ToString()),
				(str) => SetStackerHCS3XStackTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_StackTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerHCS3XStackTrayFeedDirection().ToString()),
				(str) => SetStackerHCS3XStackTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_StackTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerHCS3XStackTrayHeaderDirection().ToString()),
				(str) => SetStackerHCS3XStackTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_StackTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerHCS3XStackTraySheetOrder().ToString()),
				(str) => SetStackerHCS3XStackTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_TopTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerHCS3XTopTrayFaceDirection().ToString()),
				(str) => SetStackerHCS3XTopTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_TopTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerHCS3XTopTrayFeedDirection().ToString()),
				(str) => SetStackerHCS3XTopTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_TopTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerHCS3XTopTrayHeaderDirection().ToString()),
				(str) => SetStackerHCS3XTopTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerHCS3_X_TopTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerHCS3XTopTraySheetOrder().ToString()),
				(str) => SetStackerHCS3XTopTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			// The keys from here up to the staple limits name single trays, each resolved through
			// the tray cache.
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_MainTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerMainTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerMainTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_MainTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerMainTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerMainTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_MainTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerMainTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerMainTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_MainTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerMainTraySheetOrder().ToString()),
				(str) => SetStackerStaplerMainTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_TopTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerTopTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerTopTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_TopTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerTopTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerTopTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_TopTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerTopTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerTopTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStapler_TopTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerTopTraySheetOrder().ToString()),
				(str) => SetStackerStaplerTopTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_LowerTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAFLowerTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAFLowerTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_LowerTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAFLowerTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAFLowerTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_LowerTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAFLowerTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAFLowerTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_LowerTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAFLowerTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAFLowerTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_SaddleTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAFSaddleTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAFSaddleTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_SaddleTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAFSaddleTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAFSaddleTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_SaddleTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAFSaddleTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAFSaddleTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_SaddleTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAFSaddleTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAFSaddleTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_UpperTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAFUpperTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAFUpperTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_UpperTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAFUpperTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAFUpperTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_UpperTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAFUpperTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAFUpperTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAF_UpperTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAFUpperTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAFUpperTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_LowerTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerW1LowerTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerW1LowerTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_LowerTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerW1LowerTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerW1LowerTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_LowerTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerW1LowerTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerW1LowerTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_LowerTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerW1LowerTraySheetOrder().ToString()),
				(str) => SetStackerStaplerW1LowerTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_SaddleTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerW1SaddleTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerW1SaddleTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_SaddleTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerW1SaddleTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerW1SaddleTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_SaddleTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerW1SaddleTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerW1SaddleTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_SaddleTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerW1SaddleTraySheetOrder().ToString()),
				(str) => SetStackerStaplerW1SaddleTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_UpperTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerW1UpperTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerW1UpperTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_UpperTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerW1UpperTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerW1UpperTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_UpperTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerW1UpperTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerW1UpperTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1_UpperTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerW1UpperTraySheetOrder().ToString()),
				(str) => SetStackerStaplerW1UpperTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_LowerTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerW1BLowerTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerW1BLowerTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_LowerTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerW1BLowerTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerW1BLowerTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_LowerTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerW1BLowerTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerW1BLowerTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_LowerTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerW1BLowerTraySheetOrder().ToString()),
				(str) => SetStackerStaplerW1BLowerTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_SaddleTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerW1BSaddleTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerW1BSaddleTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_SaddleTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerW1BSaddleTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerW1BSaddleTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_SaddleTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerW1BSaddleTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerW1BSaddleTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerW1B_SaddleTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerW1BSaddleTraySheetOrder().ToString()),
				(str) => SetStackerStaplerW1BSaddleTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_LowerTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAKLowerTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAKLowerTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_LowerTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAKLowerTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAKLowerTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_LowerTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAKLowerTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAKLowerTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_LowerTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAKLowerTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAKLowerTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			// The AK saddle tray has no FeedEdge key.
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_SaddleTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAKSaddleTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAKSaddleTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_SaddleTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAKSaddleTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAKSaddleTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_SaddleTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAKSaddleTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAKSaddleTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_UpperTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAKUpperTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAKUpperTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_UpperTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAKUpperTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAKUpperTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_UpperTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAKUpperTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAKUpperTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAK_UpperTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAKUpperTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAKUpperTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_LowerTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAMLowerTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAMLowerTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_LowerTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAMLowerTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAMLowerTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_LowerTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAMLowerTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAMLowerTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_LowerTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAMLowerTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAMLowerTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_SaddleTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAMSaddleTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAMSaddleTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_SaddleTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAMSaddleTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAMSaddleTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_SaddleTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAMSaddleTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAMSaddleTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_SaddleTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAMSaddleTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAMSaddleTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_UpperTray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetStackerStaplerAMUpperTrayFaceDirection().ToString()),
				(str) => SetStackerStaplerAMUpperTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_UpperTray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetStackerStaplerAMUpperTrayFeedDirection().ToString()),
				(str) => SetStackerStaplerAMUpperTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_UpperTray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetStackerStaplerAMUpperTrayHeaderDirection().ToString()),
				(str) => SetStackerStaplerAMUpperTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.StackerStaplerAM_UpperTray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetStackerStaplerAMUpperTraySheetOrder().ToString()),
				(str) => SetStackerStaplerAMUpperTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			// Staple limits are plain integers; Int32.Parse throws FormatException or
			// OverflowException on bad text. The stacker a limit addresses depends on the modules
			// present when the key is used, through GetTrayOutputTrayFullName.
			mSettingsImplementation.Add(
				"method:/printer.output.CanonStackerStapler#MaximumStapledSheetsLowerTray",
				() => GetCanonStackerStaplerMaximumStapledSheetsLowerTray().ToString(),
				(str) => SetCanonStackerStaplerMaximumStapledSheetsLowerTray(Int32.Parse(str)));
			mSettingsImplementation.Add(
				"method:/printer.output.CanonStackerStapler#MaximumStapledSheetsSaddleTray",
				() => GetCanonStackerStaplerMaximumStapledSheetsSaddleTray().ToString(),
				(str) => SetCanonStackerStaplerMaximumStapledSheetsSaddleTray(Int32.Parse(str)));
			// On an AK or W1 stacker the upper-tray write is dropped. On a W1B the upper-tray read
			// shows the lower tray's limit, and the write is dropped.
			mSettingsImplementation.Add(
				"method:/printer.output.CanonStackerStapler#MaximumStapledSheetsUpperTray",
				() => GetCanonStackerStaplerMaximumStapledSheetsUpperTray().ToString(),
				(str) => SetCanonStackerStaplerMaximumStapledSheetsUpperTray(Int32.Parse(str)));
			// The CopyTray_Tray, EWire_Tray and DfdAdapter_ErrorBin keys each name a single tray
			// with all four attributes.
			mSettingsImplementation.Add(
				"method:/printer.output.CopyTray_Tray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetCopyTrayFaceDirection().ToString()),
				(str) => SetCopyTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.CopyTray_Tray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetCopyTrayFeedDirection().ToString()),
				(str) => SetCopyTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.CopyTray_Tray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetCopyTrayHeaderDirection().ToString()),
				(str) => SetCopyTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.CopyTray_Tray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetCopyTraySheetOrder().ToString()),
				(str) => SetCopyTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.EWire_Tray#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetEWireTrayFaceDirection().ToString()),
				(str) => SetEWireTrayFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.EWire_Tray#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetEWireTrayFeedDirection().ToString()),
				(str) => SetEWireTrayFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.EWire_Tray#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetEWireTrayHeaderDirection().ToString()),
				(str) => SetEWireTrayHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.EWire_Tray#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetEWireTraySheetOrder().ToString()),
				(str) => SetEWireTraySheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
			// The error bin is addressed like the other single trays, so its four keys share one
			// cached tray object.
			mSettingsImplementation.Add(
				"method:/printer.output.DfdAdapter_ErrorBin#FaceDirection",
				() => Convert2CplusPlusString("FaceDirection", GetDfdAdapterErrorBinFaceDirection().ToString()),
				(str) => SetDfdAdapterErrorBinFaceDirection((FaceDirection)Enum.Parse(typeof(FaceDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.DfdAdapter_ErrorBin#FeedEdge",
				() => Convert2CplusPlusString("FeedDirection", GetDfdAdapterErrorBinFeedDirection().ToString()),
				(str) => SetDfdAdapterErrorBinFeedDirection((FeedDirection)Enum.Parse(typeof(FeedDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.DfdAdapter_ErrorBin#HeaderDirection",
				() => Convert2CplusPlusString("HeaderDirection", GetDfdAdapterErrorBinHeaderDirection().ToString()),
				(str) => SetDfdAdapterErrorBinHeaderDirection((HeaderDirection)Enum.Parse(typeof(HeaderDirection),Convert2CsString(str))));
			mSettingsImplementation.Add(
				"method:/printer.output.DfdAdapter_ErrorBin#SheetOrder",
				() => Convert2CplusPlusString("SheetOrder", GetDfdAdapterErrorBinSheetOrder().ToString()),
				(str) => SetDfdAdapterErrorBinSheetOrder((SheetOrder)Enum.Parse(typeof(SheetOrder),Convert2CsString(str))));
		}
	}
}
