using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;

namespace PRIRONOR.Calralio.Balance.Workflow.AsLeftTest.Mc
{
    /// <summary>
    /// The as-left tests of a mass comparator, with the adjustments they call for.
    /// </summary>
    public interface IMcAsLeftTestWorkflow : IAsLeftTestBaseWorkflow
    {
    }
}
