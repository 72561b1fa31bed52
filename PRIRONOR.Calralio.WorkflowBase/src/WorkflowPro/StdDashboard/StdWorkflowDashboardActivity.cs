/*
 * Gives the standard workflow dashboard a concrete activity type; everything it shows and does
 * comes from WorkflowDashboardBaseProActivity.
 */
namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdDashboard
{
    public class StdWorkflowDashboardActivity : WorkflowDashboardBaseProActivity
    {
        
        #region Constructor
        public StdWorkflowDashboardActivity(WorkflowBaseProExecutable workflowExecutable)
        : base(workflowExecutable)
        {
        }
        #endregion Constructor
    }
}
