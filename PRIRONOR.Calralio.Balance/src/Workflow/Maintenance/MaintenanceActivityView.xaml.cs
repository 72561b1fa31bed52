/*
 * Code-behind of the maintenance activity view; all its content comes from the markup that
 * InitializeComponent loads.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Workflow.Maintenance
{
    public partial class MaintenanceActivityView : ActivityView
    {
        public MaintenanceActivityView()
        {
            InitializeComponent();
        }
    }
}
