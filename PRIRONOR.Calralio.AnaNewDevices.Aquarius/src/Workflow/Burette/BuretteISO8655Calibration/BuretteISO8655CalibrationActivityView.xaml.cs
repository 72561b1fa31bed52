/*
 * Code-behind for the ISO 8655 burette calibration activity view; it only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.BuretteISO8655Calibration
{
    public partial class BuretteISO8655CalibrationActivityView : UserControl
    {
        public BuretteISO8655CalibrationActivityView()
        {
            InitializeComponent();
        }
    }
}
