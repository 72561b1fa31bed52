/*
 * Adds no members; it only gives IDSensCalibrationMethodExecutor a separate type in the
 * DirectConnect namespace.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    public interface IDirectConnectDSensCalibrationMethodExecutor : IDSensCalibrationMethodExecutor
    {
    }
}
