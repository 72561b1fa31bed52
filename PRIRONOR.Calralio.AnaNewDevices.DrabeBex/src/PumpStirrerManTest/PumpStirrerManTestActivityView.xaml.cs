/*
 * Code-behind of an ActivityView whose constructor only loads the view's XAML markup through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest
{
    /// <summary>
    /// The view of <see cref="PumpStirrerManTestActivityViewModel"/>.
    /// </summary>
    public partial class PumpStirrerManTestActivityView : ActivityView
    {
        public PumpStirrerManTestActivityView()
        {
            // Without this call, the controls declared in the markup are never created.
            InitializeComponent();
        }
    }
}
