/*
 * An initializable workflow collection that exposes one functional tests workflow through a
 * read-only property.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
    public interface IFunctionalTestsWorkflowCollection : IAquariusBaseWorkflowCollection, IInitializable, IUniqueExtension
    {
        IFunctionalTestsWorkflow FunctionalTestsWorkflow { get; }
    }
}
