/*
 * Code-behind for the dSens calibration view that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens
{
    public partial class DSensCalibrationActivityView : UserControl
    {
        public DSensCalibrationActivityView()
        {
            InitializeComponent();
        }
    }
}
