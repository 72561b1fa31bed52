/*
 * Code-behind for the USB-B test view; the constructor only calls InitializeComponent to load the
 * XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_B
{
    /// <summary>
    /// Interaction logic for UsbBTestActivityView.xaml
    /// </summary>
    public partial class UsbBTestActivityView : UserControl
    {
        public UsbBTestActivityView()
        {
            InitializeComponent();
        }
    }
}
