/*
 * No base and no members; the pump counters class in this namespace implements it.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DPump
{
    public interface IDPumpCounters
    {
    }
}
