using PRIRONOR.Calralio.History;
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory
{
    /// <summary>
    ///     Represents a temperature history activity that extends the generic history activity.
    /// </summary>
    public class TemperatureHistoryActivity : HistoryActivity
    {
        /// <summary>
        /// Returns an empty title; each concrete history activity overrides this with its own
        /// localized title, so this base never names a screen itself.
        /// </summary>
        public override string Name { get { return string.Empty; } }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TemperatureHistoryActivity"/> class.
        /// </summary>
        /// <param name="historyProvider">A provider interface for the history.</param>
        public TemperatureHistoryActivity(ITemperatureHistoryProvider historyProvider) : base(historyProvider) { }
    }
}
