/*
 * Code-behind of the view for the repeated mechanics test; its only work is loading its markup
 * through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment.Automechanics
{
    /// <summary>
    /// The view of <see cref="AutoMechanicsTestAfterAdjustmentActivityViewModel"/>.
    /// </summary>
    public partial class AutoMechanicsTestAfterAdjustmentActivityView : ActivityView
    {
        public AutoMechanicsTestAfterAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
