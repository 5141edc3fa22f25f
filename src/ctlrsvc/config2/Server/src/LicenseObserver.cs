/*
 * Forwards license lists to an ILicenseNotifications receiver through a dedicated active object,
 * so the callback runs as scheduled work rather than inside SendUpdate.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.IFace.AO;
using Ixvera.IFace.Systemconfig;
using System.Collections.Generic;

namespace Ixvera.Ctlrsvc.Config2
{
	public class LicenseObserver : ILicenseObserver
	{
		private readonly ILicenseNotifications mLicenseNotifications;
		private readonly IActiveObject mActiveObjectForNotifs = ActiveObjectFactory.CreateActiveObject();

		public LicenseObserver(ILicenseNotifications licenseNotifications)
		{
			mLicenseNotifications = licenseNotifications;
		}

		public void SendUpdate(List<LicenseInfo> licenses)
		{
			Dus.Trace2("");
			// The lambda captures the list reference; changes the caller makes before the work
			// runs are seen by the receiver.
			mActiveObjectForNotifs.Schedule(() =>
			{
				Dus.Trace2("Updating observer");
				mLicenseNotifications.LicensesUpdated(licenses);
			});
		}
	}


}
