/*
 * Adds no members; it only gives IDDriveCalibrationMethodExecutor a separate type in the
 * DirectConnect namespace.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    public interface IDirectConnectDDriveCalibrationMethodExecutor : IDDriveCalibrationMethodExecutor
    {
    }
}
