/*
 * Code-behind for the burette define-modules view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules
{
    public partial class DefineModulesActivityView : UserControl
    {
        public DefineModulesActivityView()
        {
            InitializeComponent();
        }
    }
}
