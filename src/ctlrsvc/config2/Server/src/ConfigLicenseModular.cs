/*
 * Declares a contract for objects that can report their MriInfo.
 */
using Ixvera.IFace.Systemconfig;

namespace Ixvera.Ctlrsvc.Config2
{
    internal interface IModularResource
    {
        MriInfo GetMriInfo();
    }
}
