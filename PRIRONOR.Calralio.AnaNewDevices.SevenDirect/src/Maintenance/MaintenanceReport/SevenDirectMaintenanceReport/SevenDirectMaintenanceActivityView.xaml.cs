/*
 * Holds the code-behind of the maintenance dashboard view, which only loads its XAML. It also
 * holds the view model that hands the SevenDirectMaintenanceActivity to the shared maintenance
 * report view model, with no behaviour of its own.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.SevenDirectMaintenanceReport
{
    /// <summary>
    /// Interaction logic for SevenDirectMaintenanceActivityView.xaml
    /// </summary>
    public partial class SevenDirectMaintenanceActivityView : UserControl
    {
        public SevenDirectMaintenanceActivityView()
        {
            InitializeComponent();
        }
    }

    public class SevenDirectMaintenanceActivityViewModel : AnaNewDevicesMaintenanceReportBaseActivityViewModel
    {
        public SevenDirectMaintenanceActivityViewModel(SevenDirectMaintenanceActivity activity) : base(activity)
        {
        }
    }
}
