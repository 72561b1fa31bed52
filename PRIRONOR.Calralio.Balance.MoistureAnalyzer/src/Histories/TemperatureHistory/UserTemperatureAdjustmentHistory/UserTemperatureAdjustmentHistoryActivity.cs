using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureAdjustmentHistory
{
    /// <summary>
    ///     Represents a user temperature adjustment history activity that extends the temperature history activity.
    /// </summary>
    public class UserTemperatureAdjustmentHistoryActivity : TemperatureHistoryActivity
    {
        /// <summary>
        /// Supplies the localized title for the user temperature adjustment history screen.
        /// </summary>
        public override string Name { get { return MoistureAnalyzerText.TemperatureAdjustmentHistoryActivityTitle; } }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureAdjustmentHistoryActivity"/> class.
        /// </summary>
        /// <param name="historyProvider">A provider interface for the history.</param>
        public UserTemperatureAdjustmentHistoryActivity(UserTemperatureAdjustmentHistoryProvider historyProvider) : base(historyProvider) { }
    }
}
