/*
 * Code-behind for the arm rack adjustment view; its only work is loading the view's XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.ArmRack
{
    /// <summary>
    /// The view of <see cref="ArmRackAdjustmentActivityViewModel"/>.
    /// </summary>
    public partial class ArmRackAdjustmentActivityView : ActivityView
    {
        public ArmRackAdjustmentActivityView()
        {
            // The controls declared in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
