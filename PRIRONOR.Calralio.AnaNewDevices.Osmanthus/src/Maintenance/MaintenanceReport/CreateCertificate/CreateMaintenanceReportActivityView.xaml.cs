/*
 * Code-behind for the maintenance-report creation view, an ActivityView whose constructor only
 * loads its XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.CreateCertificate
{
    public partial class CreateMaintenanceReportActivityView : ActivityView
    {
        public CreateMaintenanceReportActivityView()
        {
            InitializeComponent();
        }
    }
}
