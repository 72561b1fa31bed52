/*
 * Code-behind whose constructor builds this activity view from its XAML markup and adds no other
 * code.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.TemperatureAdjustmentBasedOnTestResult
{
    public partial class TemperatureAdjustmentBasedOnTestResultActivityView : ActivityView
    {
        public TemperatureAdjustmentBasedOnTestResultActivityView()
        {
            InitializeComponent();
        }
    }
}
