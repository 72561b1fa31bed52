using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow
{
    /// <summary>
    /// Builds the test and adjustment chapters of the mass comparator workflows.
    /// </summary>
    public interface IMcTestChapterFactory : ITestChapterBaseFactory
    {
    }
}
