/*
 * Code-behind for the USB-A test view; the constructor only calls InitializeComponent to load the
 * XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_A
{
    /// <summary>
    /// Interaction logic for UsbATestActivityView.xaml
    /// </summary>
    public partial class UsbATestActivityView : UserControl
    {
        public UsbATestActivityView()
        {
            InitializeComponent();
        }
    }
}
