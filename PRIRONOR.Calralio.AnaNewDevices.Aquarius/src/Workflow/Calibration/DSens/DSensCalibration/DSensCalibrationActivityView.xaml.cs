/*
 * Code-behind for the D-Sens calibration step view; it only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DSens.DSensCalibration {
    /// <summary>
    /// Interaction logic for DSensCalibrationActivityView.xaml
    /// </summary>
    public partial class DSensCalibrationActivityView : UserControl {
        public DSensCalibrationActivityView() {
            InitializeComponent();
        }
    }
}
