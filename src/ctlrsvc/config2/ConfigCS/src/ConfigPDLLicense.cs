/*
 * Names the PDL license options; most members pair a language with a low, high or all-speed tier.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    public enum ConfigPDLLicense
    {
        DP_PS_LOW_SPEED,
        DP_PS_HIGH_SPEED,
        DP_PCL_LOW_SPEED,
        DP_PCL_HIGH_SPEED,
        DP_XPS_LOW_SPEED,
        DP_XPS_HIGH_SPEED,
        TP_PCL_ALL_SPEED,
        TP_IPDS_ALL_SPEED,
        DP_APPE_PDF,
        DP_PPML,

    }
}
