/*
 * Serves POC actions built from entries held by the persist client, reading and writing through
 * that shared client. The configurable-POC license is read once, at construction. Without that
 * license, every configurable action is reported as enabled.
 */
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.Systemconfig;
using Ixvera.IFace.Licenses;

namespace Ixvera.Ctlrsvc.Config2
{
	class PocConfig : IPocConfig
	{
		private IServerSession mServerSession;
		private PersistClient mPersistClient;
		private bool mIsConfigurablePocLicensed;

		public PocConfig(IServerSession serverSession)
		{
			Dus.Trace2("Constructor");
			mPersistClient = ConfigServer.Instance.GetPersistClient();
			mServerSession = serverSession;

			mIsConfigurablePocLicensed = mServerSession.GetLicenseConfiguration().IsConfigurablePocLicensed();
		}

		#region IPocConfig
		List<PocAction> IPocConfig.GetAvailableActions(bool enabledOnly)
		{
			List<PocEntry> pocEntries = mPersistClient.GetEnabledPocEntries(enabledOnly);
			List<PocAction> actions = new List<PocAction>( );

			foreach (PocEntry pocEntry in pocEntries)
			{
				// When enabledOnly is true, entries whose MRI reports Unavailable are dropped;
				// with false every entry returned is kept.
				if( enabledOnly == false || ConfigServer.Instance.GetMriInfo(pocEntry.Mri) != MriInfo.Unavailable )
				{
					PocAction action = new PocAction();
					action.Id = pocEntry.Id;
					action.Description = pocEntry.Description;
					action.Configurable = pocEntry.Configurable;

					// Example: unlicensed, a configurable entry stored as disabled comes back
					// Enabled true; a non-configurable one keeps its stored flag.
					if (mIsConfigurablePocLicensed == true || action.Configurable == false)
						action.Enabled = pocEntry.Enabled;
					else if (action.Configurable == true)
						action.Enabled = true;

					actions.Add(action);
				}
			}

			return (actions);
		}

		PocAction IPocConfig.GetPocAction(int id)
		{
			Dus.Trace1("GetPocAction");
			PocAction action = new PocAction();

			Dus.Assert(mPersistClient.GetPocAction(id, ref action), "Invalid Poc action id: " + id);

			if (mIsConfigurablePocLicensed == false && action.Configurable == true)
				action.Enabled = true;

			return (action);
		}

		void IPocConfig.SetPocAction(int id, bool enable)
		{
			Dus.Trace1("SetPocAction");
			mPersistClient.SetPocAction(id, enable);
		}
		#endregion
	}
}
