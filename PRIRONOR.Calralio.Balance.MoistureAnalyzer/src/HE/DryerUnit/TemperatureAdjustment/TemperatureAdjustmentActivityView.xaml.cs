/*
 * Code-behind for the HE temperature adjustment view, holding only a constructor that builds the
 * view from its markup.
 */
using System.Windows;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.DryerUnit.TemperatureAdjustment
{
    /// <summary>
    /// Interaction logic for TemperatureAdjustmentActivityView
    /// </summary>
    public partial class TemperatureAdjustmentActivityView
    {
        public TemperatureAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
