/*
 * Code-behind for the define-modules step's view; it only loads the XAML-defined layout through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules
{
    /// <summary>
    /// Interaction logic for DefineModulesBaseActivityView.xaml
    /// </summary>
    public partial class DefineModulesBaseActivityView : ActivityView
    {
        public DefineModulesBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
