/*
 * Code-behind for the automatic mechanics test view; its only work is loading the view's XAML
 * markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Mechanics
{
    /// <summary>
    /// The view of <see cref="AutoMechanicsTestActivityViewModel"/>.
    /// </summary>
    public partial class AutoMechanicsTestActivityView : ActivityView
    {
        public AutoMechanicsTestActivityView()
        {
            // The controls declared in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
