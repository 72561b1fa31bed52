/*
 * Code-behind of the shared functional test activity view; its constructor only loads the
 * XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest
{
    public partial class SingleModuleFunctionalTestBaseActivityView : UserControl
    {
        public SingleModuleFunctionalTestBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
