/*
 * Code-behind of the sensor test view; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Sensors
{
    /// <summary>
    /// The view of <see cref="AutoSensorsTestActivityViewModel"/>.
    /// </summary>
    public partial class AutoSensorsTestActivityView : ActivityView
    {
        public AutoSensorsTestActivityView()
        {
            InitializeComponent();
        }
    }
}
