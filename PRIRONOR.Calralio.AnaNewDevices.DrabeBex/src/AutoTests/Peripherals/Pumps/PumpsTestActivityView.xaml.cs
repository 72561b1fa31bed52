/*
 * Code-behind of the pump test view; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps
{
    /// <summary>
    /// The view of <see cref="PumpsTestActivityViewModel"/>.
    /// </summary>
    public partial class PumpsTestActivityView : ActivityView
    {
        public PumpsTestActivityView()
        {
            InitializeComponent();
        }
    }
}
