using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc
{
    /// <summary>
    /// The as-found tests of a mass comparator.
    /// </summary>
    public interface IMcAsFoundTestWorkflow : IWorkflow
    {
    }
}
