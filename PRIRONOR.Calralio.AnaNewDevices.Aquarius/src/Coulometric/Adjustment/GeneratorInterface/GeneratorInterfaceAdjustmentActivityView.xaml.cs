/*
 * Loads the XAML-defined layout of the generator interface adjustment view through
 * InitializeComponent and holds no other logic.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GeneratorInterfaceAdjustmentActivityView.xaml
    /// </summary>
    public partial class GeneratorInterfaceAdjustmentActivityView : UserControl
    {
        public GeneratorInterfaceAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
