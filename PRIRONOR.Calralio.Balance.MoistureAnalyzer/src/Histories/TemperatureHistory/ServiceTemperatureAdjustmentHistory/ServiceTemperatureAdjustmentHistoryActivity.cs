using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.ServiceTemperatureAdjustmentHistory
{
    /// <summary>
    ///     Represents a service temperature adjustment history activity that extends the temperature history activity.
    /// </summary>
    public class ServiceTemperatureAdjustmentHistoryActivity : TemperatureHistoryActivity
    {
        /// <summary>
        /// Supplies the localized title for the service temperature adjustment history screen.
        /// </summary>
        public override string Name { get { return MoistureAnalyzerText.ServiceTemperatureAdjustmentHistoryActivityTitle; } }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ServiceTemperatureAdjustmentHistoryActivity"/> class.
        /// </summary>
        /// <param name="historyProvider">A provider interface for the history.</param>
        public ServiceTemperatureAdjustmentHistoryActivity(ServiceTemperatureAdjustmentHistoryProvider historyProvider) : base(historyProvider) { }
    }
}
