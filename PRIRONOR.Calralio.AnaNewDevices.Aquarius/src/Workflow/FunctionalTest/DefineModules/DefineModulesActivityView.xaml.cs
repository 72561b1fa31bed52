/*
 * Code-behind for the define-modules view. The constructor only calls InitializeComponent to load
 * its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules
{
    /// <summary>
    /// Interaction logic for DefineModulesActivityView.xaml
    /// </summary>
    public partial class DefineModulesActivityView : UserControl
    {
        public DefineModulesActivityView()
        {
            InitializeComponent();
        }
    }
}
