/*
 * Code-behind for the preparation view; it only loads the XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.Preparation
{
    public partial class PreparationActivityView : UserControl
    {
        public PreparationActivityView()
        {
            InitializeComponent();
        }
    }
}
