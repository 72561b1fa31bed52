using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest
{
    /// <summary>
    /// The as-found tests of a balance, run before anything is changed on it.
    /// </summary>
    public interface IAsFoundTestWorkflow : IWorkflow
    {
    }
}
