/*
 * Loads the XAML-defined layout of the generator interface calibration view through
 * InitializeComponent and holds no other logic.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GeneratorInterfaceCalibrationActivityView.xaml
    /// </summary>
    public partial class GeneratorInterfaceCalibrationActivityView : UserControl
    {
        public GeneratorInterfaceCalibrationActivityView()
        {
            InitializeComponent();
        }
    }
}
