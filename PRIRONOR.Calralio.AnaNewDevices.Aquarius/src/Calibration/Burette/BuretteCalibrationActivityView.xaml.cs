/*
 * Code-behind for the burette calibration view; its constructor just loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public partial class BuretteCalibrationActivityView : UserControl
    {
        public BuretteCalibrationActivityView()
        {
            InitializeComponent();
        }
    }
}
