/*
 * Adds no members; gives the base Aquarius test chapter factory a separate DDrive type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive
{
    public interface IDDriveTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
