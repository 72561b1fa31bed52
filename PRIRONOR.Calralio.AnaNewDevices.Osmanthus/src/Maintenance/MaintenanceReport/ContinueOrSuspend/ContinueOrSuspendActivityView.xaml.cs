/*
 * Code-behind for the continue-or-suspend view; the constructor loads its XAML through
 * InitializeComponent and does nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspend
{
    public partial class ContinueOrSuspendActivityView : UserControl
    {
        public ContinueOrSuspendActivityView()
        {
            InitializeComponent();
        }
    }
}
