using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest
{
    /// <summary>
    /// The as-left tests of a balance, with the adjustments they call for.
    /// </summary>
    public interface IAsLeftTestWorkflow : IAsLeftTestBaseWorkflow
    {
    }
}
