
/*
 * Enumerates the four activation states stored per license, with None as the fallback.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    public enum LicenseActivationState
    {
        None,
        Inactive,
        Active,
        Disabled
    }
}
