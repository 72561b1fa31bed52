/*
 * Two method identifiers, where SpHSDNone is 0 and therefore the default.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    public enum AquariusMethods
    {
        SpHSDNone,
        SANTiEVAFTSTIR
    }
}
