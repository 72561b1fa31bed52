/*
 * Code-behind for the burette visual checks view; it only loads the XAML layout through
 * InitializeComponent and holds no logic.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.Burette
{
    /// <summary>
    /// Interaction logic for BuretteWorkflowVisualChecksActivityView.xaml
    /// </summary>
    public partial class BuretteWorkflowVisualChecksActivityView : UserControl
    {
        public BuretteWorkflowVisualChecksActivityView()
        {
            InitializeComponent();
        }
    }
}
