/*
 * Adds no members to IFunctionalTestsBaseWorkflow; it gives the functional tests workflow its own
 * type.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public interface IFunctionalTestsWorkflow : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest.IFunctionalTestsBaseWorkflow
    {
    }
}
