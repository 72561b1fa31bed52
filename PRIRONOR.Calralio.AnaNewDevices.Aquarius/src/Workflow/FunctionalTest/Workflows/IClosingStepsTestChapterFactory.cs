/*
 * Implemented by ClosingStepsTestChapterFactory; declares nothing beyond
 * IAquariusBaseTestChapterFactory, so only the type sets it apart.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public interface IClosingStepsTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
