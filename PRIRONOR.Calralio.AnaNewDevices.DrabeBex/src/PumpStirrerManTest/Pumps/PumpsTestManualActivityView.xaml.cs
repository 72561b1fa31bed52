/*
 * Code-behind for the manual pump test screen; its constructor only builds the view from its XAML
 * markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps
{
    /// <summary>
    /// The view of <see cref="PumpsTestManualActivityViewModel"/>.
    /// </summary>
    public partial class PumpsTestManualActivityView : ActivityView
    {
        public PumpsTestManualActivityView()
        {
            InitializeComponent();
        }
    }
}
