/*
 * Concrete view model for the standard dashboard; it binds a StdWorkflowDashboardActivity to the
 * behaviour inherited from WorkflowDashboardBaseProActivityViewModel.
 */
namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdDashboard
{
    public class StdWorkflowDashboardActivityViewModel : WorkflowDashboardBaseProActivityViewModel
    {
        #region Constructor
        public StdWorkflowDashboardActivityViewModel(StdWorkflowDashboardActivity activity)
            : base(activity)
        { }
        #endregion Constructor

    }
}
