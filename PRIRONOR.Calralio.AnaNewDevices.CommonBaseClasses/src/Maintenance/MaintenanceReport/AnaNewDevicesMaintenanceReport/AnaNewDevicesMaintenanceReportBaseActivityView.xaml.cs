namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport
{
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    /// Interaction logic for AnaNewDevicesMaintenanceReportBaseActivityView.xaml
    /// </summary>
    public partial class AnaNewDevicesMaintenanceReportBaseActivityView : ActivityView
    {
        /// <summary>
        /// The <see cref="AnaNewDevicesMaintenanceReportBaseActivityView"/> class.
        /// </summary>
        public AnaNewDevicesMaintenanceReportBaseActivityView()
        {
            this.InitializeComponent();
        }
    }
}
