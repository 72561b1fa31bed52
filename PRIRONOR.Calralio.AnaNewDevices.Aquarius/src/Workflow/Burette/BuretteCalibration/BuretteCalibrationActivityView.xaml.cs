/*
 * Code-behind for the burette calibration activity view; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteCalibration
{
    public partial class BuretteCalibrationActivityView : UserControl
    {
        public BuretteCalibrationActivityView()
        {
            InitializeComponent();
        }
    }
}
