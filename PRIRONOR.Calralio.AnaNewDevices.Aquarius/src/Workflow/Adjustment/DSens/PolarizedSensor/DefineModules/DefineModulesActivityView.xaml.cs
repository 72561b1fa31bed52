/*
 * Code-behind for the DSens module definition view; construction only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.DefineModules
{
    public partial class DefineModulesActivityView : UserControl
    {
        public DefineModulesActivityView()
        {
            InitializeComponent();
        }
    }
}
