/*
 * Code-behind for the firmware update view; the constructor only loads the markup-defined
 * component.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.FirmwareUpdate
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateActivityView.xaml
    /// </summary>
    public partial class FirmwareUpdateActivityView : UserControl
    {
        public FirmwareUpdateActivityView()
        {
            InitializeComponent();
        }
    }
}
