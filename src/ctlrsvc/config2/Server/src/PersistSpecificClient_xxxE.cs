/*
 * Keeps module presence and the persistent input-tray resources in step for several printer
 * families. Each class overrides initialize and setModulePresent. initialize reads current tray or
 * module presence and derives configuration values from it. setModulePresent writes one module's
 * presence onto the tray and module resources that belong to it. Trays are found in mResListInputs
 * by their Id attribute, and each paper input module owns a block of ids: 1–4, 11–14 and 21–24.
 * The Niagara class inherits setModulePresent from the 6xx0 class but replaces its initialize.
 */
using System;
using System.Linq;
using Ixvera.Proglibs.Dus;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>
	/// Specific part for xxxE
	/// The input modules can be mixed.
	/// </summary>
	internal class PersistSpecificClient_xxxE : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "VPxxxE";

		public PersistSpecificClient_xxxE(PersistClient persistClient, Ixvera.IFace.Persisti.IServerSession persistServerSession) :
			base(persistClient, persistServerSession)
		{
		}

		/// <summary>
		/// Works in the opposite direction to setModulePresent: tray presence decides module
		/// presence in mPersistClient. A PIM counts as present only if all four of its trays are
		/// found and each is marked Present. If any tray is missing or absent, the whole PIM is
		/// absent. Example: trays 11, 12 and 13 are present but tray 14 is not found, so PIM2 is
		/// set absent.
		/// </summary>
		public override void initialize()
		{
			Dus.Trace2("initialize input modules based on presence of input trays", "DUS");

			#region Inputs
			// all input trays from a module must be present otherwise none of input for that PIM will be present
			bool present = true;

			// configure PIM1
			bool correct;
			// The &= means one absent tray clears the flag for good, and a lookup that fails
			// (correct is false) clears it as well.
			for (int index = 1; index <= 4; index++)
			{
				IFace.Persisti.IResource inputRes = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, index.ToString(), out correct);

				if (correct)
				{
					present &= inputRes.GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present);
				}
				else
				{
					present = false;
				}
			}
			mPersistClient.SetModulePresent("PIM1", present);

			// configure PIM2
			present = true;
			// present was set back to true just above. Without that reset, an absent PIM1 tray
			// would also mark PIM2 absent.
			for (int index = 11; index <= 14; index++)
			{
				IFace.Persisti.IResource inputRes = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, index.ToString(), out correct);

				if (correct)
				{
					present &= inputRes.GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present);
				}
				else
				{
					present = false;
				}
			}

			mPersistClient.SetModulePresent("PIM2", present);

			// configure PIM3

			present = true;
			// Same check for the third block of tray ids.
			for (int index = 21; index <= 24; index++)
			{
				IFace.Persisti.IResource inputRes = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, index.ToString(), out correct);

				if (correct)
				{
					present &= inputRes.GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present);
				}
				else
				{
					present = false;
				}
			}

			mPersistClient.SetModulePresent("PIM3", present);

			// check internal inserter
			present = true;
			// Trays 5 and 6 are the inserter trays. Their result does not name a module directly;
			// it is used to choose between the two inserter kinds below.
			for (int index = 5; index <= 6; index++)
			{
				IFace.Persisti.IResource inputRes = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, index.ToString(), out correct);

				if (correct)
				{
					present &= inputRes.GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present);
				}
				else
				{
					present = false;
				}
			}

			// When both inserter trays are present there are three cases. If neither inserter is
			// registered, InserterN1 is assumed. If both are registered, both are cleared along
			// with their trays. If exactly one is registered, it is kept as it is. When the trays
			// are not both present, both inserters are marked absent.
			if (present)
			{
				if (!mPersistClient.GetModulePresent("InserterF1") && !mPersistClient.GetModulePresent("InserterN1"))
				{
					Dus.Trace2("Setting InserterN1 to be present. Since the inserter trays are present", "DUS");
					mPersistClient.SetModulePresent("InserterN1", present);
				}
				else if (mPersistClient.GetModulePresent("InserterF1") && mPersistClient.GetModulePresent("InserterN1"))
				{
					Dus.Trace2("Unknown situation how we have two inserter, setting both the inserters to absent " +
						"and the correct inserter will be chosen in the next Pnp reboot.", "DUS");

					// Both inserters are cleared, and the inserter tray resources are cleared as
					// well, so trays and modules agree until the next detection.
					mPersistClient.SetModulePresent("InserterN1", false);
					mPersistClient.SetModulePresent("InserterF1", false);

					setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray1, false);
					setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray2, false);
				}
				else
				{
					Dus.Trace2("One of the inserters is present.", "DUS");
				}
			}
			else
			{
				// present is false on this branch, so this marks both inserters absent.
				mPersistClient.SetModulePresent("InserterN1", present);
				mPersistClient.SetModulePresent("InserterF1", present);
			}

			#endregion Inputs
		}
		/// <summary>
		/// Writes the given module's presence onto each of its tray resources. PIM1, PIM2 and PIM3
		/// map to tray ids 1–4, 11–14 and 21–24. Any name not handled here changes nothing.
		/// </summary>
		public override void setModulePresent(string moduleName, bool present)
		{
			Dus.Trace2("module " + moduleName + " present " + present, "DUS");

			bool correct;

			// set Input module
			if (moduleName == "PIM1")
			{
				for (int index = 1; index <= 4; index++)
				{
					IFace.Persisti.IResource inputRes = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, index.ToString(), out correct);
					inputRes.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
				}
			}
			else if (moduleName == "PIM2")
			{
				for (int index = 11; index <= 14; index++)
				{
					IFace.Persisti.IResource inputRes = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, index.ToString(), out correct);
					inputRes.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
				}
			}
			else if (moduleName == "PIM3")
			{
				for (int index = 21; index <= 24; index++)
				{
					IFace.Persisti.IResource inputRes = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, index.ToString(), out correct);
					inputRes.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
				}
			}
			else if (moduleName == "InserterN1" || moduleName == "InserterF1")
			{
				// set inserter trays depending on presence of inserter
				if (present)
				{
					// Both inserter kinds share the same two inserter trays, so either inserter
					// being present switches both trays on.
					setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray1, present);
					setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray2, present);
				}
				else
				{
					// check present of other inserter
					if (moduleName == "InserterF1")
					{
						// inserterN1 is not present
						if (!mPersistClient.GetModulePresent("InserterN1"))
						{
							// Trays are cleared only when no inserter remains. Example: InserterF1
							// is set absent while InserterN1 is still present, so the trays stay
							// present.
							setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray1, present);
							setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray2, present);
						}
					}
					else
					{
						// inserterF1 is not present
						if (!mPersistClient.GetModulePresent("InserterF1"))
						{
							setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray1, present);
							setPresent(mResListInputs, (int)IFace.Persisti.eInputUnitIds.eInserterTray2, present);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Specific part for 6Xx0 / OFI
	/// </summary>
	internal class PersistSpecificClient_6xx0 : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "VP6xx0";

		public PersistSpecificClient_6xx0(PersistClient persistClient, Ixvera.IFace.Persisti.IServerSession persistServerSession) :
			base(persistClient, persistServerSession)
		{
		}

		/// <summary>
		/// Rebuilds the OFI configuration values from the presence flags as they stand now; this is
		/// its only work.
		/// </summary>
		public override void initialize()
		{
			Dus.Trace2("", "DUS");

			setOfiConfiguration();
		}

		/// <summary>
		/// Each PIM name and its OPIM counterpart share the same tray block. Each also sets the
		/// matching entry in mResListPaperInputModules, whose Id is one less than the module number
		/// (PIM1 uses Id 0). RollFeeder uses tray 91 and module Id 9. Any other name changes
		/// nothing.
		/// </summary>
		public override void setModulePresent(string moduleName, bool present)
		{
			Dus.Trace2("module " + moduleName + " present " + present, "DUS");

			bool correct;
			if (moduleName == "PIM1" || moduleName == "OPIM1")
			{
				for (int lIndex = 1; lIndex <= 4; ++lIndex)
				{
					IFace.Persisti.IResource resInput = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, lIndex.ToString(), out correct);
					resInput.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
				}
				IFace.Persisti.IResource resPim = mResListPaperInputModules.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "0", out correct);
				resPim.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
			}
			else if (moduleName == "PIM2" || moduleName == "OPIM2")
			{
				for (int lIndex = 11; lIndex <= 14; ++lIndex)
				{
					IFace.Persisti.IResource resInput = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, lIndex.ToString(), out correct);
					resInput.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
				}
				IFace.Persisti.IResource resPim = mResListPaperInputModules.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "1", out correct);
				resPim.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
			}
			else if (moduleName == "PIM3" || moduleName == "OPIM3")
			{
				for (int lIndex = 21; lIndex <= 24; ++lIndex)
				{
					IFace.Persisti.IResource resInput = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, lIndex.ToString(), out correct);
					resInput.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
				}
				IFace.Persisti.IResource resPim = mResListPaperInputModules.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "2", out correct);
				resPim.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
			}
			else if (moduleName == "RollFeeder")
			{
				IFace.Persisti.IResource resInput = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "91", out correct);
				resInput.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);

				IFace.Persisti.IResource resPim = mResListPaperInputModules.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "9", out correct);
				resPim.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);
			}
			else if (moduleName == "PostFuser_1" || moduleName == "PostFuser_2")
			{
				// PostFuser_1 and PostFuser_2 both write the same RES_POSTFUSING resource, so the
				// later call decides the flag. Example: PostFuser_1 is set present, then
				// PostFuser_2 is set absent, so the resource ends up absent and disabled.
				IFace.Persisti.IResource resPostFusing = mPersistServerSession.GetResourceByPath("RES_PRINT_ENGINE/RES_OUTPUT_SETTINGS/RES_POSTFUSING", out correct);
				resPostFusing.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Present, present);

				// turn off post fusing if it should be removed
				if (!present)
				{
					// Enabled is cleared only on removal. Marking a post fuser present leaves
					// Enabled unchanged.
					resPostFusing.SetBooleanAttribute((int)IFace.Persisti.eAttributes.Enabled, false);
				}
			}
		}


		#region OFI section
		/// <summary>
		/// Set unit ids depending on configuration.
		/// This is done according the logic of the old VPxxxe controller.
		/// </summary>
		private void setOfiConfiguration()
		{
			// Writes the PIM count, the roll feeder flag and the PIM configuration type. It then
			// fills the ofiConfiguration device holder: ordered device ids go into slots from 0
			// upward, unused slots through 15 get -1, and the finisher goes into a slot offset by
			// eight. The order of the presence checks below is the order the devices take in the
			// slots.
			bool bCorrect;

			// get resource for machines
			IFace.Persisti.IResource resMachines = mPersistServerSession.GetResourceByPath("RES_MODULAR_RESOURCE_MODEL/RES_LIST_RESOURCES", out bCorrect).GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "printer", out bCorrect);

			// check if we have a BST case = iHCM in the middle case
			IFace.Persisti.IResource resBstModification = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_SYSTEMCONFIG/RES_BST_MODIFICATION", out bCorrect);
			int iBstModificationType = resBstModification.GetIntAttribute((int)IFace.Persisti.eAttributes.Id);
			bool bIsEnabledBstModification = resBstModification.GetBooleanAttribute((int)IFace.Persisti.eAttributes.Enabled);
			// The BST case needs both conditions: the modification Id must equal 0x0D and the
			// modification must be enabled.
			bool bIsBst_iHCM_InTheMiddle = 0x0D == iBstModificationType && bIsEnabledBstModification;


			// get the device holder of the OFI configuration
			IFace.Persisti.IResource resDeviceHolder = resMachines
				.GetChildResource((int)IFace.Persisti.eAttributes.Type)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "ofiConfiguration", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Children);

			// get number of PIMs
			IFace.Persisti.IResource resPimCount = resMachines
				.GetChildResource((int)IFace.Persisti.eAttributes.ListResources)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "paperInput", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Type)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "nof_pimmods_cfg", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Children)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "0", out bCorrect);


			// get roll feeder
			IFace.Persisti.IResource resRollFeeder = resMachines
				.GetChildResource((int)IFace.Persisti.eAttributes.ListResources)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "paperInput", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Type)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "RollFeederPresent", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Children)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "0", out bCorrect);

			// get pim configuration type
			IFace.Persisti.IResource resPimConfigType = resMachines
				.GetChildResource((int)IFace.Persisti.eAttributes.ListResources)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "paperInput", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Type)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "PimConfigurationType", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Children)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "0", out bCorrect);

			// get number of PIMs near finisher
			int iPimCount = 0;

			// Only the first tray of each block (1, 11, 21) is checked. Example: trays 1 and 21
			// are present and tray 11 is not, which gives a count of 2.
			if (mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "1", out bCorrect).GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present))
				iPimCount++;
			if (mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "11", out bCorrect).GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present))
				iPimCount++;
			if (mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "21", out bCorrect).GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present))
				iPimCount++;

			Dus.Assert(0 < iPimCount && 4 > iPimCount, "number of PIMSs should be between 1 and 3", "DUS");

			// The count is stored as Val on the Id 0 child of nof_pimmods_cfg.
			resPimCount.SetIntAttribute((int)IFace.Persisti.eAttributes.Val, iPimCount);

			// update roll feeder presence
			bool bRollFeederPresence = mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "91", out bCorrect).GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present);
			// Roll feeder presence comes from tray 91 and is stored as the integer 1 or 0, not as
			// a boolean.
			resRollFeeder.SetIntAttribute((int)IFace.Persisti.eAttributes.Val, bRollFeederPresence ? 1 : 0);

			// update pim configuration type
			int iPimConfigType = 1;
			// The type is 0 only when OPIM1 is present; OPIM2 and OPIM3 are not checked.
			if (mPersistClient.GetModulePresent("OPIM1"))
				iPimConfigType = 0;

			resPimConfigType.SetIntAttribute((int)IFace.Persisti.eAttributes.Val, iPimConfigType);

			// iMachineCounter is the next free slot. Each present device takes it through the
			// post-increment, so the slots stay gap-free. iIndexHCM remembers the slot of the
			// first stapler and stays 0 if there is none.
			int iMachineCounter = 0;
			int iIndexHCM = 0;


			if (mPersistClient.GetModulePresent("CoolUnit"))
			{
				// Example: CoolUnit and PostFuser_1 are present, so slot 0 gets eCoolUnit and slot
				// 1 gets ePostFuser.
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eCoolUnit);
			}
			if (mPersistClient.GetModulePresent("PostFuser_1"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.ePostFuser);
			}
			if (mPersistClient.GetModulePresent("PostFuser_2"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.ePostFuser);
			}
			// VarioPunch adds a slitter entry for each punch kit present. The ROW kit gives
			// eSlitterInBST and the US kit gives eSlitterInOLF, so having both kits uses two
			// slots.
			if (mPersistClient.GetModulePresent("VarioPunch") && mPersistClient.GetModulePresent("Puncher_Punchkit_ROW"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eSlitterInBST);
			}

			if (mPersistClient.GetModulePresent("VarioPunch") && mPersistClient.GetModulePresent("Puncher_Punchkit_US"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eSlitterInOLF);

			}
			// Outside the BST case, the puncher-folder entries come before the first stapler. In
			// the BST case the same entries are added after it instead.
			if (!bIsBst_iHCM_InTheMiddle)
			{

				if (mPersistClient.GetModulePresent("PuncherFolder") && mPersistClient.GetModulePresent("PuncherFolder_Punchkit_ROW"))
				{
					resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.ePerfOrCreaseInBST);
				}
				if (mPersistClient.GetModulePresent("PuncherFolder") && mPersistClient.GetModulePresent("PuncherFolder_Punchkit_US"))
				{
					resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.ePerfOrCreaseInOLF);

				}
			}
			// Only one first-position stapler is entered, and HCS1_1 wins over HCS2_1. Its slot is
			// recorded for placing the finisher.
			if (mPersistClient.GetModulePresent("HCS1_1"))
			{
				// Set the Internal Finisher id for offline module
				iIndexHCM = iMachineCounter;
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eStaplerInOLF);
			}
			else if (mPersistClient.GetModulePresent("HCS2_1"))
			{
				iIndexHCM = iMachineCounter;
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eInteractiveStaplerInOLF);
			}

			// this is only reached, if BST / iHC are in the middle, reset order of DEVICE_ID_HCM and DEVICE_ID_HCS2
			if (bIsBst_iHCM_InTheMiddle)
			{
				Dus.Trace2 ("BST case iHCMinTheMiddle is enabled, change order of iHCM and HCS2", "DUS");

				// Example with CoolUnit, HCS1_1 and the ROW puncher-folder. In the BST case the
				// slots are CoolUnit 0, stapler 1, perf/crease 2. Without the BST case they are
				// CoolUnit 0, perf/crease 1, stapler 2.
				if (mPersistClient.GetModulePresent("PuncherFolder") && mPersistClient.GetModulePresent("PuncherFolder_Punchkit_ROW"))
				{
					resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.ePerfOrCreaseInBST);
				}
				if (mPersistClient.GetModulePresent("PuncherFolder") && mPersistClient.GetModulePresent("PuncherFolder_Punchkit_US"))
				{
					resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.ePerfOrCreaseInOLF);
				}
			}

			// The second and third stapler positions follow the same rule as the first: the HCS1
			// module wins over HCS2, and at most one entry is made per position.
			if (mPersistClient.GetModulePresent("HCS1_2"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eStaplerInOLF);
			}
			else if (mPersistClient.GetModulePresent("HCS2_2"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eInteractiveStaplerInOLF);
			}

			if (mPersistClient.GetModulePresent("HCS1_3"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eStaplerInOLF);
			}
			else if (mPersistClient.GetModulePresent("HCS2_3"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eInteractiveStaplerInOLF);
			}

			if (mPersistClient.GetModulePresent("StackerStapler"))
			{
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eStackerStaplerInOLF);
			}

			if (mPersistClient.GetModulePresent("ExternalFinisher"))
			{
				// external finisher can be connected in dfe or in OLF
				if (mPersistClient.GetExternalFinisherType() != IFace.Systemconfig.ExternalFinisherType.FreeForUse_DFE &&
					mPersistClient.GetExternalFinisherType() != IFace.Systemconfig.ExternalFinisherType.FreeForUse_OLF)
				{
					// An external finisher takes a slot only when its type is neither of the two
					// FreeForUse values.
					resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iMachineCounter++).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eExternalFinisher);
				}
			}

			// check that we have enough space to display
			Dus.Assert(iMachineCounter <= 8, "number of modules in bottom row too large: maximum is 8 devices", "DUS");

			// set unused positions in device id
			for (int i = iMachineCounter; i <= 15; ++i)
			{
				// Every slot from the counter through 15 is set to -1, which overwrites ids left
				// from an earlier configuration. Example: counter 3 sets slots 3 to 15 to -1. This
				// fill runs before the finisher is written, so it does not erase the finisher.
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, i.ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, -1);
			}

			if (mPersistClient.GetModulePresent("Finisher"))
			{
				// The finisher goes eight slots after the first stapler. Example: iIndexHCM 1
				// gives slot 9; with no stapler it goes to slot 8.
				resDeviceHolder.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, (iIndexHCM + 8).ToString(), out bCorrect).SetIntAttribute((int)IFace.Persisti.eAttributes.Val, (int)IFace.Persisti.eOfiConfigIds.eFinisher);
			}
		}
		#endregion OFI section
	}

	/// <summary>
	///  Specific part for 6Xx2 / Niagara.
	///  Use part from 6Xx0.
	/// </summary>
	internal class PersistSpecificClient_Niagara : PersistSpecificClient_6xx0
	{
		public PersistSpecificClient_Niagara(PersistClient persistClient, Ixvera.IFace.Persisti.IServerSession persistServerSession) :
			base(persistClient, persistServerSession)
		{
			Dus.Trace2("Persist client specific part for Niagara engines.", "DUS");
		}
		/// <summary>
		/// Only the PIM count is written here. The OFI device list is not rebuilt, while
		/// setModulePresent is inherited unchanged.
		/// </summary>
		public override void initialize()
		{
			Dus.Trace2("", "DUS");

			setPimConfiguration();
		}
		private void setPimConfiguration()
		{
			// Reaches nof_pimmods_cfg by the path RES_LIST_RESOURCES under printer, rather than
			// through the ListResources child used by the 6xx0 class. The count itself is computed
			// the same way.
			bool bCorrect;
			// get resource for PimConfiguration
			IFace.Persisti.IResource resPimConfig = mPersistServerSession.GetResourceByPath("RES_MODULAR_RESOURCE_MODEL/RES_LIST_RESOURCES", out bCorrect)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "printer", out bCorrect).GetChildResourceByPath("RES_LIST_RESOURCES", out bCorrect)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "paperInput", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Type)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Name, "nof_pimmods_cfg", out bCorrect).GetChildResource((int)IFace.Persisti.eAttributes.Children)
				.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "0", out bCorrect);

			// get number of PIMs near finisher
			int iPimCount = 0;

			// As in the 6xx0 class, each PIM is counted only by its first tray (1, 11, 21).
			if (mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "1", out bCorrect).GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present))
				iPimCount++;
			if (mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "11", out bCorrect).GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present))
				iPimCount++;
			if (mResListInputs.GetChildResourceByAttributeValue((int)IFace.Persisti.eAttributes.Id, "21", out bCorrect).GetBooleanAttribute((int)IFace.Persisti.eAttributes.Present))
				iPimCount++;

			Dus.Assert(0 < iPimCount && 4 > iPimCount, "number of PIMSs should be between 1 and 3", "DUS");
			Dus.Trace2(string.Format("Set number of pims:{0}", iPimCount), "DUS");
			resPimConfig.SetIntAttribute((int)IFace.Persisti.eAttributes.Val, iPimCount);
		}
	}
	/// <summary>
	/// Specific part for Tanto
	/// </summary>
	internal class PersistSpecificClient_Tanto : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "Tanto";

		public PersistSpecificClient_Tanto(PersistClient persistClient, Ixvera.IFace.Persisti.IServerSession persistServerSession) :
			base(persistClient, persistServerSession)
		{
		}

		/// <summary>
		/// Only writes a trace line; no resource or module flag is changed.
		/// </summary>
		public override void initialize()
		{
			Dus.Trace2("Dummy implementation", "DUS");
		}

		/// <summary>
		/// Only writes a trace line, whatever the module name or flag.
		/// </summary>
		public override void setModulePresent(string moduleName, bool present)
		{
			Dus.Trace2("Dummy implementation", "DUS");
		}
	}

	/// <summary>
	/// Specific part for Aurora
	/// </summary>
	internal class PersistSpecificClient_Aurora : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "Aurora";

		public PersistSpecificClient_Aurora(PersistClient persistClient, Ixvera.IFace.Persisti.IServerSession persistServerSession) :
			base(persistClient, persistServerSession)
		{
		}

		/// <summary>
		/// Only writes a trace line; no resource or module flag is changed.
		/// </summary>
		public override void initialize()
		{
			Dus.Trace2("Dummy implementation", "DUS");
		}

		/// <summary>
		/// Only writes a trace line, whatever the module name or flag.
		/// </summary>
		public override void setModulePresent(string moduleName, bool present)
		{
			Dus.Trace2("Dummy implementation", "DUS");
		}
	}
}
