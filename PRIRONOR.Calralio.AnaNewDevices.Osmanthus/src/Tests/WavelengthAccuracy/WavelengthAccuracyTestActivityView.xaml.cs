/*
 * Code-behind for the wavelength accuracy test view; the constructor only calls
 * InitializeComponent to build the layout defined in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.WavelengthAccuracy
{
    /// <summary>
    /// Interaction logic for WavelengthAccuracyTestActivityView.xaml
    /// </summary>
    public partial class WavelengthAccuracyTestActivityView : UserControl
    {
        public WavelengthAccuracyTestActivityView()
        {
            InitializeComponent();
        }
    }
}
