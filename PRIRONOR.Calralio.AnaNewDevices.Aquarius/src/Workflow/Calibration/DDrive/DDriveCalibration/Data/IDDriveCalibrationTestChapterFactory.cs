/*
 * Adds no members to IAquariusBaseTestChapterFactory; it gives the D-Drive calibration chapter
 * factory its own type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration.Data
{
    public interface IDDriveCalibrationTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
