/*
 * Code-behind for the main device cleaning view; it only loads the XAML layout through
 * InitializeComponent and holds no logic.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.MainDevice
{
    /// <summary>
    /// Interaction logic for MainDeviceWorkflowCleaningActivityView.xaml
    /// </summary>
    public partial class MainDeviceWorkflowCleaningActivityView : UserControl
    {
        public MainDeviceWorkflowCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
