/*
 * Code-behind for the ISO 8655 calibration view, which loads only its XAML-defined content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette.BuretteISO8655
{
    /// <summary>
    /// Interaction logic for BuretteISO8655CalibrationActivityView.xaml
    /// </summary>
    public partial class BuretteISO8655CalibrationActivityView : UserControl
    {
        public BuretteISO8655CalibrationActivityView()
        {
            InitializeComponent();
        }
    }
}
