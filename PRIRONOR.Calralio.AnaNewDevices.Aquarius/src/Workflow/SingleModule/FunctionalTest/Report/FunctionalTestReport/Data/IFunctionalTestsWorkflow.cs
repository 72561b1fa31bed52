/*
 * Adds no members; only inherits the functional tests base workflow contract for single-module
 * reporting.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    public interface IFunctionalTestsWorkflow : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest.IFunctionalTestsBaseWorkflow
    {
    }
}
