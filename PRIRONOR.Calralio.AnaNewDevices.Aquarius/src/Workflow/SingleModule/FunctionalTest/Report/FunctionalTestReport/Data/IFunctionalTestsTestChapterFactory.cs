/*
 * Adds no members to the functional tests base chapter factory contract;
 * FunctionalTestsTestChapterFactory implements it.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    public interface IFunctionalTestsTestChapterFactory : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest.IFunctionalTestsBaseTestChapterFactory
    {
    }
}
