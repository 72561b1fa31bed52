/*
 * Code-behind for the d-drive module-definition view; it only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DefineModules {
    /// <summary>
    /// Interaction logic for DefineModulesActivityView.xaml
    /// </summary>
    public partial class DefineModulesActivityView : UserControl {
        public DefineModulesActivityView() {
            InitializeComponent();
        }
    }
}
