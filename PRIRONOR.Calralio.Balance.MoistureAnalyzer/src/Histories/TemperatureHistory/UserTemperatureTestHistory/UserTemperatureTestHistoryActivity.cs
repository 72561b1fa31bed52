using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureTestHistory
{
    /// <summary>
    ///     Represents a user temperature test history activity that extends the temperature history activity.
    /// </summary>
    public class UserTemperatureTestHistoryActivity : TemperatureHistoryActivity
    {
        /// <summary>
        /// Supplies the localized title for the user temperature test history screen.
        /// </summary>
        public override string Name { get { return MoistureAnalyzerText.TemperatureTestHistoryActivityTitle; } }

        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureTestHistoryActivity"/> class.
        /// </summary>
        /// <param name="historyProvider">A provider interface for the history.</param>
        public UserTemperatureTestHistoryActivity(UserTemperatureTestHistoryProvider historyProvider) : base(historyProvider) { }
    }
}
