/*
 * Code-behind for the generator electrode functional test view. Its constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest
{
    using System.Windows.Controls;
    
    public partial class GeneratorElectrodeFunctionalTestActivityView : UserControl
    {
        public GeneratorElectrodeFunctionalTestActivityView()
        {
            InitializeComponent();
        }

        
    }
}
