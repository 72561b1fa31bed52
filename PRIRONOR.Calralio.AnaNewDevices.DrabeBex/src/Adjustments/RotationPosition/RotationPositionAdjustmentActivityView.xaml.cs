/*
 * Code-behind for the rotation position adjustment view; its only work is loading the view's XAML
 * markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.RotationPosition
{
    /// <summary>
    /// The view of <see cref="RotationPositionAdjustmentActivityViewModel"/>.
    /// </summary>
    public partial class RotationPositionAdjustmentActivityView : ActivityView
    {
        public RotationPositionAdjustmentActivityView()
        {
            // The controls declared in the XAML exist only after this call, so it runs first.
            InitializeComponent();
        }
    }
}
