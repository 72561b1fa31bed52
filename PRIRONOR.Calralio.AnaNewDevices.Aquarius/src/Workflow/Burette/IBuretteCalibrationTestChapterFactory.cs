/*
 * Empty interface giving the burette calibration chapter factory a type of its own.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette
{
    public interface IBuretteCalibrationTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
