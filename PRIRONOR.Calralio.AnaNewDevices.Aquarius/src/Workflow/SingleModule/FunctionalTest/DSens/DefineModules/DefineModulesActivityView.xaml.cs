/*
 * WPF code-behind for the dSens module definition view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DefineModules
{
    public partial class DefineModulesActivityView : UserControl
    {
        public DefineModulesActivityView()
        {
            InitializeComponent();
        }
    }
}
