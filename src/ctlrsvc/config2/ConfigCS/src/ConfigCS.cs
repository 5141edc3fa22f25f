/*
 * Defines a module name constant and two callback contracts: one receives license lists, the other
 * hears of SDS session entry and exit.
 */
using Ixvera.Proglibs.Dus;
using System.Collections.Generic;
using Ixvera.IFace.Systemconfig;

internal struct Defines
{
    public const string ModuleName = "CONFIGCS";
}

namespace Ixvera.Ctlrsvc.Config2
{
    public interface ILicenseObserver
    {
        void SendUpdate(List<LicenseInfo> licenses);
    }

    public interface ISsm2Observer
    {
        void EnterSDSSession();
        void LeaveSDSSession();
    }
}
