/*
 * Code-behind for the view of the create-maintenance-report step; it only loads the XAML layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.CreateCertificate
{
    /// <summary>
    /// Interaction logic for CreateMaintenanceReportActivityView.xaml
    /// </summary>
    public partial class CreateMaintenanceReportActivityView : UserControl
    {
        public CreateMaintenanceReportActivityView()
        {
            InitializeComponent();
        }
    }
}
