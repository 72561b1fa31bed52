/*
 * Code-behind for the adjustment activity view; the constructor only loads its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment
{
    public partial class AdjustmentWorkflowBaseActivityView : UserControl
    {
        public AdjustmentWorkflowBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
