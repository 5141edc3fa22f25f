/*
 * Passes simplex and duplex speeds to an ISpeedNotifications receiver through a dedicated active
 * object, so delivery is scheduled work rather than done inside SendUpdate.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.AO;
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Ctlrsvc.Config2
{
	public class SpeedObserver
	{
		private readonly ISpeedNotifications mSpeedNotifications;
		private readonly IActiveObject mActiveObjectForNotifs = ActiveObjectFactory.CreateActiveObject();

		public SpeedObserver(ISpeedNotifications speedNotifications)
		{
			mSpeedNotifications = speedNotifications;
		}

		public void SendUpdate(Int32 SimplexSpeed, Int32 DuplexSpeed)
		{
			Dus.Trace2("");
			// Both ints are captured with the values passed to this call.
			mActiveObjectForNotifs.Schedule(() =>
			{
				Dus.Trace2("Updating observer");
				mSpeedNotifications.SpeedsUpdated(SimplexSpeed, DuplexSpeed);
			});
		}
	}



}
