/*
 * Code-behind for the gas flow adjustment view; its only work is loading the view's XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.GasFlow
{
    /// <summary>
    /// The view of <see cref="GasFlowAdjustmentActivityViewModel"/>.
    /// </summary>
    public partial class GasFlowAdjustmentActivityView : ActivityView
    {
        public GasFlowAdjustmentActivityView()
        {
            // The controls declared in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
