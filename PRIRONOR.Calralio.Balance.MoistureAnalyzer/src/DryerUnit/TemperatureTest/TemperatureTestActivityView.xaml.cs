/*
 * Code-behind for the temperature test view; its constructor only loads the XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureTest
{
    public partial class TemperatureTestActivityView : ActivityView
    {
        public TemperatureTestActivityView()
        {
            InitializeComponent();
        }
    }
}
