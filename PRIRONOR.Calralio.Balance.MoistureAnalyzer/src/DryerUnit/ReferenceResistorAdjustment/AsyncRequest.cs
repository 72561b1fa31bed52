/*
 * A pending user request in the resistor adjustment: none, confirm or reset.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment
{
    public enum AsyncRequest
    {
        None,
        Confirm,
        Reset
    }
}
