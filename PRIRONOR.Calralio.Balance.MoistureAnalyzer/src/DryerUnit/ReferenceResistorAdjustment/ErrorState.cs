/*
 * Error conditions of the reference resistor adjustment: temperatures that are not at ambient, a
 * missing or mounted resistor or kit, a failed calibration or adjustment, and a busy instrument.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment
{
    public enum ErrorState
    {
        NoError,
        NoErrorWithNotice,
        DryerUnitNotAmbientTemperature,
        TemperatureKitNotAmbientTemperature,
        NoReferenceResistor,
        NoTemperatureKit,
        ReferenceResistorMounted,
        ReferenceResistorCalibrationFailed,
        TemperatureResistorAdjustmentFailed,
        InstrumentBusy
    }
}
