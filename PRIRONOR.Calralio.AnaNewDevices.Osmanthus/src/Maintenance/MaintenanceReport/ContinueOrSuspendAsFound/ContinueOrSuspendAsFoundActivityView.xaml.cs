/*
 * Code-behind for the as-found continue-or-suspend view; its constructor only loads the XAML via
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspendAsFound
{
    public partial class ContinueOrSuspendAsFoundActivityView : UserControl
    {
        public ContinueOrSuspendAsFoundActivityView()
        {
            InitializeComponent();
        }
    }
}
