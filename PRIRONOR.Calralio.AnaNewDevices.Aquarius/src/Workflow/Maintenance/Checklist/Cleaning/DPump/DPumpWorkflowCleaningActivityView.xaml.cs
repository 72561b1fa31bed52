/*
 * Code-behind for the DPump cleaning view; it only loads the XAML layout through
 * InitializeComponent and adds no behaviour.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DPump
{
    /// <summary>
    /// Interaction logic for DPumpWorkflowCleaningActivityView.xaml
    /// </summary>
    public partial class DPumpWorkflowCleaningActivityView : UserControl
    {
        public DPumpWorkflowCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
