/*
 * An initializable workflow collection for single-module functional tests that exposes one
 * functional tests workflow through a read-only property.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    public interface ISingleModuleFunctionalTestsWorkflowCollection : IAquariusBaseWorkflowCollection, IInitializable, IUniqueExtension
    {
        IFunctionalTestsWorkflow FunctionalTestsWorkflow { get; }
    }
}
