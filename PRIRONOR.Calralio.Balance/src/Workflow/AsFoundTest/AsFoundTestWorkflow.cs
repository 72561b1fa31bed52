/*
 * As-found test workflow that builds on its base with a chapter factory and reports the localized
 * as-found title as its Name.
 */
using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest
{
    public class AsFoundTestWorkflow : AsFoundTestBaseWorkflow, IAsFoundTestWorkflow
    {
        public override string Name => PRIRONOR.Calralio.Balance.Properties.Text.AsFoundTestWorkflowTitle;

        public AsFoundTestWorkflow(ITestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }
    }
}
