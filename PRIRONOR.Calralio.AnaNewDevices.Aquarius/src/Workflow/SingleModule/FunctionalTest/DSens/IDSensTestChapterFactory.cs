/*
 * Adds no members; gives the base Aquarius test chapter factory a separate DSens type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens
{
    public interface IDSensTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
