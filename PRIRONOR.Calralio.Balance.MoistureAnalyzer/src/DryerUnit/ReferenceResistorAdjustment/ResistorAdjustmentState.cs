/*
 * Phases of the reference resistor adjustment. The reference resistor calibration, the temperature
 * resistor adjustment and the ambient temperature adjustment each have an awaiting, a started and
 * a done value, alongside values for Start, the mode switch and Finished.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment
{
    public enum ResistorAdjustmentState
    {
        None,
        Start,
        AwaitingModeSwitch,
        SwitchingMode,
        AwaitingReferenceResistorCalibration,
        ReferenceResistorCalibrationStarted,
        AwaitingTemperatureResistorAdjustment,
        TemperatureResistorAdjustmentStarted,
        TemperatureResistorAdjustmentDone,
        AwaitingAmbientTemperatureAdjustment,
        AmbientTemperatureAdjustmentStarted,
        AmbientTemperatureAdjustmentDone,
        ReferenceResistorCalibrationDone,
        Finished
    }
}
