/*
 * Code-behind for the D-drive calibration view; its constructor just loads the XAML content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive
{
    public partial class DDriveCalibrationActivityView : UserControl
    {
        public DDriveCalibrationActivityView()
        {
            InitializeComponent();
        }
    }
}
