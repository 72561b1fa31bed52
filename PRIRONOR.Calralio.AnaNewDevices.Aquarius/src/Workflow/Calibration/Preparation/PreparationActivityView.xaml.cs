/*
 * Code-behind for the calibration preparation view; it only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.Preparation {
    /// <summary>
    /// Interaction logic for PreparationActivityView.xaml
    /// </summary>
    public partial class PreparationActivityView : UserControl {
        public PreparationActivityView() {
            InitializeComponent();
        }
    }
}
