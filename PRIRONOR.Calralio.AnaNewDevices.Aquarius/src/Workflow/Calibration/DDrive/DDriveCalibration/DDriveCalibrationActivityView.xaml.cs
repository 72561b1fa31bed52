/*
 * Code-behind for the d-drive calibration step view; it only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DDriveCalibration {
    /// <summary>
    /// Interaction logic for DDriveCalibrationActivityView.xaml
    /// </summary>
    public partial class DDriveCalibrationActivityView : UserControl {
        public DDriveCalibrationActivityView() {
            InitializeComponent();
        }
    }
}
