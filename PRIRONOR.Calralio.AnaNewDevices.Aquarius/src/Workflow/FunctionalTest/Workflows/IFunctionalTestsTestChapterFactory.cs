/*
 * Implemented by FunctionalTestsTestChapterFactory, which builds its chapter from the modules the
 * module manager reports.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public interface IFunctionalTestsTestChapterFactory : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest.IFunctionalTestsBaseTestChapterFactory
    {
    }
}
