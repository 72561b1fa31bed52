/*
 * Code-behind of the stirrer test view; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Stirrers
{
    /// <summary>
    /// The view of <see cref="StirrersTestActivityViewModel"/>.
    /// </summary>
    public partial class StirrersTestActivityView : ActivityView
    {
        public StirrersTestActivityView()
        {
            InitializeComponent();
        }
    }
}
