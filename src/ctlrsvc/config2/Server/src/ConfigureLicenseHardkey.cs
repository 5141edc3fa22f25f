/*
 * Declares two enums: eight performance license levels, perf1 to perf8, and ten total-counter
 * license levels.
 */
namespace Ixvera.Ctlrsvc.Config2
{
    public enum ConfigSpeedLicense
    {
        perf1, perf2, perf3, perf4, perf5, perf6, perf7, perf8
    }

    public enum ConfigTotalCounterLicense
    {
        MULTI_1_0, MULTI_1_1, MULTI_1_2, MULTI_1_3, MULTI_1_4, MULTI_1_5, MULTI_1_6, MULTI_1_7, MULTI_1_8, MULTI_1_9
    }
}
