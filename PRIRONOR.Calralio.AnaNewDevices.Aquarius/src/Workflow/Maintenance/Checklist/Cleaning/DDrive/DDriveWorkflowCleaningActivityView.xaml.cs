/*
 * Code-behind for the DDrive cleaning view; it only loads the XAML layout through
 * InitializeComponent and holds no logic of its own.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DDrive
{
    /// <summary>
    /// Interaction logic for DDriveWorkflowCleaningActivityView.xaml
    /// </summary>
    public partial class DDriveWorkflowCleaningActivityView : UserControl
    {
        public DDriveWorkflowCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
