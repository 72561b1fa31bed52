/*
 * Code-behind for the piston home position adjustment view; construction only loads the
 * XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.PistonHomePositionAdjustment
{
    public partial class PistonHomePositionAdjustmentActivityView : UserControl
    {
        public PistonHomePositionAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
