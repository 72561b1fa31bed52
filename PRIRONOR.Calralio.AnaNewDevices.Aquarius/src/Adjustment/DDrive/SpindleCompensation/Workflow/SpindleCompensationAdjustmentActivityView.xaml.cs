/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation.Workflow
{
    public partial class SpindleCompensationAdjustmentActivityView : UserControl
    {
        public SpindleCompensationAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
