/*
 * Code-behind for the main-device test view; the constructor only builds the XAML layout via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice
{
    /// <summary>
    /// Interaktionslogik für MainDeviceTestActivityView.xaml
    /// </summary>
    public partial class MainDeviceTestActivityView : UserControl
    {
        public MainDeviceTestActivityView()
        {
            InitializeComponent();
        }
    }
}
