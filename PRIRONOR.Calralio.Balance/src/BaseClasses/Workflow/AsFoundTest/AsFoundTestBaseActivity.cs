/*
 * Base activity for as-found test workflows, passing its AsFoundTestBaseExecutable to the shared
 * workflow activity base.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest
{
    public class AsFoundTestBaseActivity : PRIRONOR.Calralio.Workflow.WorkflowExecutableActivity
    {
        protected AsFoundTestBaseActivity(AsFoundTestBaseExecutable workflowExecutable)
            : base(workflowExecutable)
        {}
    }
}
