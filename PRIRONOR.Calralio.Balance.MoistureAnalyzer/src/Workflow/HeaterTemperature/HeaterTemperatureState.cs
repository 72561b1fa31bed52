/*
 * Stages of the heater temperature workflow: a value for each loaded step, plus the end states
 * ForRepair and Done.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.HeaterTemperature
{
    public enum HeaterTemperatureState
    {
        CoolDownDryerUnitLoaded,
        TemperatureTestLoaded,
        AdjustTempBasedOnTestResultLoaded,
        ReferenceResistorCalAdjLoaded,
        TemperatureAdjustmentLoaded,
        ForRepair,
        Done
    }
}
