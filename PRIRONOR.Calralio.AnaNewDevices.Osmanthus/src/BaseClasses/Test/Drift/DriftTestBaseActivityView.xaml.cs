/*
 * Code-behind for the drift test view; the constructor only loads the XAML-defined control.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Drift
{
    public partial class DriftTestBaseActivityView : UserControl
    {
        public DriftTestBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
