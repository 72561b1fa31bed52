/*
 * Dashboard activity for the as-found test that adds nothing to its base and only hands the
 * executable on.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest
{
    public class AsFoundTestActivity : AsFoundTestBaseActivity
    {
        public AsFoundTestActivity(AsFoundTestBaseExecutable workflowExecutable) : base(workflowExecutable)
        {
        }
    }
}
