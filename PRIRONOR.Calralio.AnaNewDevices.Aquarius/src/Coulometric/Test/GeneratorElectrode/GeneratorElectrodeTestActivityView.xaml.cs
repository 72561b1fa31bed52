/*
 * Code-behind for the generator electrode test view. Its constructor only loads the layout defined
 * in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.GeneratorElectrode
{
    /// <summary>
    /// Interaction logic for GeneratorElectrodeTestActivityView.xaml
    /// </summary>
    public partial class GeneratorElectrodeTestActivityView : UserControl
    {
        public GeneratorElectrodeTestActivityView()
        {
            InitializeComponent();
        }
    }
}
