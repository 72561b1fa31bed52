/*
 * Dashboard activity for the Mc as-found test; it only hands its executable to the base activity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc
{
    public class McAsFoundTestActivity : AsFoundTestBaseActivity
    {
        public McAsFoundTestActivity(AsFoundTestBaseExecutable workflowExecutable) : base(workflowExecutable)
        {
        }
    }
}
