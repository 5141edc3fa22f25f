/*
 * Maps the presence of named hardware modules onto the Present flags of numbered inputs in the
 * persisted engine input list, with one subclass per printer family. The base constructor fetches
 * the input list from the server session by path. Helpers find a child by its Id attribute and
 * read or write Present and Enabled. Each subclass's setModulePresent picks the input ids for a
 * module name. It guards the shared deck inputs 11 to 13 so that removing one deck type does not
 * clear a layout another deck branch wrote. Module names a family does not list change nothing.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Persisti;

namespace Ixvera.Ctlrsvc.Config2
{
	/// <summary>
	/// Base class for printer specific implementations of PersistClient
	/// </summary>
	abstract class PersistSpecificClient
	{
		protected IResource mResListInputs;
		protected IResource mResListPaperInputModules;
		protected PersistClient mPersistClient;
		protected IServerSession mPersistServerSession;
		private bool success; // Just a temporary bool value, for needed out parameters
		protected abstract string PrinterFamilyName { get; }

		public PersistSpecificClient(PersistClient persistClient, IServerSession persistServerSession)
		{
			// Derived auto-property initializers run before this base constructor body, so the
			// override already returns its family name in this trace.
			Dus.Trace2(string.Format("Persist client specific part for {0} engines.", PrinterFamilyName));
			mPersistClient = persistClient;
			mPersistServerSession = persistServerSession;
			// Each list is looked up once by path here rather than on every helper call.
			mResListInputs = mPersistServerSession.GetResourceByPath("RES_PRINT_ENGINE/RES_LIST_INPUTS", out success);
			mResListPaperInputModules = mPersistServerSession.GetResourceByPath("RES_CTLRSVC_SETTINGS/RES_LIST_PAPER_INPUT_MODULES", out success);
		}
#region helper methods
		/// <summary>
		/// True only when a child with the matching Id exists and has both Present and Enabled set;
		/// a missing child yields false.
		/// </summary>
		protected bool isPresentAndEnabled(IResource resource, int inputId)
		{
			bool found;
			bool bresult = false;
			// The Id attribute is matched against the decimal text of inputId, so input 11 is
			// looked up as "11".
			IResource input = resource.GetChildResourceByAttributeValue((int)eAttributes.Id, inputId.ToString(), out found);
			if (found)
				bresult = (input.GetBooleanAttribute((int)eAttributes.Present) && input.GetBooleanAttribute((int)eAttributes.Enabled));
			return (bresult);
		}

		/// <summary>
		/// Reads only Present; a missing child also yields false, so the deck guards below treat an
		/// unlisted input as absent.
		/// </summary>
		protected bool isPresent(IResource resource, int inputId)
		{
			bool found;
			bool bresult = false;
			IResource input = resource.GetChildResourceByAttributeValue((int)eAttributes.Id, inputId.ToString(), out found);
			if (found)
				bresult = input.GetBooleanAttribute((int)eAttributes.Present);
			return (bresult);
		}
		/// <summary>
		/// Writes the same value to Present and Enabled; if no child has the Id, nothing is written
		/// and nothing is reported.
		/// </summary>
		protected void setPresentAndEnabled(IResource resource, int inputId, bool present)
		{
			bool found;
			IResource input = resource.GetChildResourceByAttributeValue((int)eAttributes.Id, inputId.ToString(), out found);
			if (found)
			{
				input.SetBooleanAttribute((int)eAttributes.Present, present);
				input.SetBooleanAttribute((int)eAttributes.Enabled, present);
			}
		}

		/// <summary>
		/// Writes only Present and leaves Enabled as it was; a missing Id is skipped, so no input
		/// entry is ever created here.
		/// </summary>
		protected void setPresent(IResource resource, int inputId, bool present)
		{
			bool found;
			IResource input = resource.GetChildResourceByAttributeValue((int)eAttributes.Id, inputId.ToString(), out found);
			if (found)
			{
				input.SetBooleanAttribute((int)eAttributes.Present, present);
			}
		}

		#endregion helper methods
		/// <summary>
		/// In each override shown, a name matching no branch falls through every test and only the
		/// trace runs.
		/// </summary>
		public abstract void setModulePresent(String moduleName, bool present);
		public virtual void initialize()
		{
		}

		private void Disconnect()
		{
		}
	}

	class PersistSpecificClient_A388 : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "A388";

		public PersistSpecificClient_A388(PersistClient persistClient, IServerSession persistServerSession) :
			base(persistClient, persistServerSession)
		{
			Dus.Trace2("Persist client specific part for A388 engines.");
		}
		public override void initialize()
		{
		}

		public override void setModulePresent(String moduleName, bool present)
		{
			Dus.Trace2("module " + moduleName + " present " + present.ToString());
			// Map for this family: InternalPIM drives inputs 1 to 3, the decks share 11 to 13,
			// StackByPassB1 drives 14 and InserterM1 drives 5 and 6.
			if (moduleName == "InternalPIM")
			{
				setPresent(mResListInputs, 1, present);
				setPresent(mResListInputs, 2, present);
				setPresent(mResListInputs, 3, present);
			}
			else if (moduleName == "MultiDrawerDeckB1")
			{
				// Adding always sets 11, 12 and 13. On removal, if only 11 is present (the layout
				// the PODDeckLite branch writes), is_MultiDrawer is true and nothing is cleared;
				// with 11, 12 and 13 all present, all three are cleared.
				bool is_MultiDrawer = isPresent(mResListInputs, 11) && !isPresent(mResListInputs, 12) && !isPresent(mResListInputs, 13);
				if (present == true || is_MultiDrawer == false)
				{
					setPresent(mResListInputs, 11, present);
					setPresent(mResListInputs, 12, present);
					setPresent(mResListInputs, 13, present);
				}
			}
			else if (moduleName == "PODDeckLiteB1" || moduleName == "PODDeckLiteXL")
			{
				// Adding sets 11 and forces 12 and 13 off even when present is true. A removal is
				// skipped when 11 to 13 are all present, the layout the multi-drawer branch
				// writes.
				bool is_DeckA4 = isPresent(mResListInputs, 11) && isPresent(mResListInputs, 12) && isPresent(mResListInputs, 13);
				if (present == true || is_DeckA4 == false)
				{
					setPresent(mResListInputs, 11, present);
					setPresent(mResListInputs, 12, false);
					setPresent(mResListInputs, 13, false);
				}
			}
			else if (moduleName == "StackByPassB1")
			{
				setPresent(mResListInputs, 14, present);
			}
			else if (moduleName == "InserterM1")
			{
				setPresent(mResListInputs, 5, present);
				setPresent(mResListInputs, 6, present);
			}
		}
	}
	
	/// <summary>
	/// Same module-to-input map, deck guards and family name as PersistSpecificClient_A388.
	/// </summary>
	class PersistSpecificClient_A388XYZ : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "A388";

		public PersistSpecificClient_A388XYZ(PersistClient persistClient, IServerSession persistServerSession) :
            base(persistClient, persistServerSession)
		{
			Dus.Trace2("Persist client specific part for A388 engines.");
		}
        public override void initialize()
		{
			
		}

        public override void setModulePresent(String moduleName, bool present)
		{
            Dus.Trace2("module " + moduleName + " present " + present.ToString());
            if (moduleName == "InternalPIM")
            {
                setPresent(mResListInputs, 1, present);
                setPresent(mResListInputs, 2, present);
                setPresent(mResListInputs, 3, present);
            }
            else if (moduleName == "MultiDrawerDeckB1")
            {
                bool is_MultiDrawer = isPresent(mResListInputs, 11) && !isPresent(mResListInputs, 12) && !isPresent(mResListInputs, 13);
                if (present == true || is_MultiDrawer == false)
                {
                    setPresent(mResListInputs, 11, present);
                    setPresent(mResListInputs, 12, present);
                    setPresent(mResListInputs, 13, present);
                }
            }
            else if (moduleName == "PODDeckLiteB1" || moduleName == "PODDeckLiteXL")
            {
                bool is_DeckA4 = isPresent(mResListInputs, 11) && isPresent(mResListInputs, 12) && isPresent(mResListInputs, 13);
                if (present == true || is_DeckA4 == false)
                {
                    setPresent(mResListInputs, 11, present);
                    setPresent(mResListInputs, 12, false);
                    setPresent(mResListInputs, 13, false);
                }
            }
            else if (moduleName == "StackByPassB1")
            {
                setPresent(mResListInputs, 14, present);
            }
            else if (moduleName == "InserterM1")
            {
                setPresent(mResListInputs, 5, present);
                setPresent(mResListInputs, 6, present);
            }
        }
	}

	class PersistSpecificClient_IPRC10000 : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "IPRC10000";

		public PersistSpecificClient_IPRC10000(PersistClient persistClient, IServerSession persistServerSession) :
			base(persistClient, persistServerSession) { }
		public override void initialize()
		{
		}

		public override void setModulePresent(String moduleName, bool present)
		{
			Dus.Trace2("module " + moduleName + " present " + present.ToString());
			// Map for this family: InternalPIM drives only inputs 1 and 2. PODDeckA1_1 uses 11 to
			// 13 with the multi-drawer guard. PODDeckA1_2 drives 21 to 23, and VxFeeder drives 92.
			// PODDeckLiteXL is not recognised here.
			if (moduleName == "InternalPIM")
			{
				setPresent(mResListInputs, 1, present);
				setPresent(mResListInputs, 2, present);
			}
			else if (moduleName == "PODDeckA1_1")
			{
				bool is_multiDrawer = isPresent(mResListInputs, 11) && !isPresent(mResListInputs, 12) && !isPresent(mResListInputs, 13);
				if ((present == true) || (is_multiDrawer == false))
				{
					setPresent(mResListInputs, 11, present);
					setPresent(mResListInputs, 12, present);
					setPresent(mResListInputs, 13, present);
				}
			}
			else if (moduleName == "PODDeckA1_2")
			{
				// No other branch writes inputs 21 to 23, so this deck needs no guard.
				setPresent(mResListInputs, 21, present);
				setPresent(mResListInputs, 22, present);
				setPresent(mResListInputs, 23, present);
			}
			else if (moduleName == "PODDeckLiteB1")
			{
				// A removal is skipped when 11 to 13 are all present, the layout PODDeckA1_1
				// writes.
				bool is_DeckA4 = isPresent(mResListInputs, 11) && isPresent(mResListInputs, 12) && isPresent(mResListInputs, 13);
				if ((present == true) || (is_DeckA4 == false))
				{
					setPresent(mResListInputs, 11, present);
					setPresent(mResListInputs, 12, false);
					setPresent(mResListInputs, 13, false);
				}
			}
			else if (moduleName == "StackByPassB1")
			{
				setPresent(mResListInputs, 14, present);
			}
			else if (moduleName == "VxFeeder")
			{
				setPresent(mResListInputs, 92, present);
			}
			else if (moduleName == "InserterM1")
			{
				setPresent(mResListInputs, 5, present);
				setPresent(mResListInputs, 6, present);
			}
		}
	}

	/// <summary>
	/// Same map and guards as PersistSpecificClient_IPRC10000, under its own family name.
	/// </summary>
	class PersistSpecificClient_IPRC10010 : PersistSpecificClient
	{
		protected override string PrinterFamilyName { get; } = "IPRC10010";

		public PersistSpecificClient_IPRC10010(PersistClient persistClient, IServerSession persistServerSession) :
          base(persistClient, persistServerSession) { }

        public override void initialize()
		{
			
		}

        public override void setModulePresent(String moduleName, bool present)
		{
			Dus.Trace2("module " + moduleName + " present " + present.ToString());
			if (moduleName == "InternalPIM")
			{
				setPresent(mResListInputs, 1, present);
				setPresent(mResListInputs, 2, present);
			}
			else if (moduleName == "PODDeckA1_1")
			{
				bool is_multiDrawer = isPresent(mResListInputs, 11) && !isPresent(mResListInputs, 12) && !isPresent(mResListInputs, 13);
				if ((present == true) || (is_multiDrawer == false))
				{
					setPresent(mResListInputs, 11, present);
					setPresent(mResListInputs, 12, present);
					setPresent(mResListInputs, 13, present);
				}
			}
			else if (moduleName == "PODDeckA1_2")
			{
				setPresent(mResListInputs, 21, present);
				setPresent(mResListInputs, 22, present);
				setPresent(mResListInputs, 23, present);
			}
			else if (moduleName == "PODDeckLiteB1")
			{
				bool is_DeckA4 = isPresent(mResListInputs, 11) && isPresent(mResListInputs, 12) && isPresent(mResListInputs, 13);
				if ((present == true) || (is_DeckA4 == false))
				{
					setPresent(mResListInputs, 11, present);
					setPresent(mResListInputs, 12, false);
					setPresent(mResListInputs, 13, false);
				}
			}
			else if (moduleName == "StackByPassB1")
			{
				setPresent(mResListInputs, 14, present);
			}
			else if (moduleName == "VxFeeder")
			{
				setPresent(mResListInputs, 92, present);
			}
			else if (moduleName == "InserterM1")
			{
				setPresent(mResListInputs, 5, present);
                setPresent(mResListInputs, 6, present);
			}
		}
	}
}
