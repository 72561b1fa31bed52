/*
 * Code-behind for the standard dashboard view, a ContentControl whose constructor only loads its
 * XAML content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdDashboard
{
    /// <summary>
    /// Interaction logic for StdDashboardActivityView.xaml
    /// </summary>
    public partial class StdWorkflowDashboardActivityView : ContentControl
    {
        public StdWorkflowDashboardActivityView()
        {
            InitializeComponent();
        }
    }
}
