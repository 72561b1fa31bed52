/*
 * Code-behind for the shared dashboard view, an ActivityView whose constructor only loads its XAML
 * content.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    /// <summary>
    /// Interaction logic for WorkflowDashboardBaseProActivityView.xaml
    /// </summary>
    public partial class WorkflowDashboardBaseProActivityView : ActivityView
    {
        #region Constructor
        public WorkflowDashboardBaseProActivityView()
        {
            InitializeComponent();
        }
        #endregion Constructor
    }
}
