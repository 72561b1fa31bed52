/*
 * Code-behind for the spindle compensation adjustment view; its constructor only loads the
 * XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.SpindleCompensationAdjustment
{
    public partial class SpindleCompensationAdjustmentActivityView : UserControl
    {
        public SpindleCompensationAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
