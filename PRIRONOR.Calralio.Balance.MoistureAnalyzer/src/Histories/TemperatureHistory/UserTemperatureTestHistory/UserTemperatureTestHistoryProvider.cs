using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureTestHistory
{
    /// <summary>
    ///     Provides functionality to read, and manage user temperature test history.
    /// </summary>
    public class UserTemperatureTestHistoryProvider : TemperatureHistoryProvider
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureTestHistoryProvider"/> class.
        /// </summary>
        /// <param name="sicsClient">An implementation of a SICS client.</param>
        public UserTemperatureTestHistoryProvider(ISicsClient sicsClient) : base(sicsClient)
        {
            // Selects which instrument history the shared temperature provider reads; all three
            // temperature histories use the same record layout.
            CommandIdRequestCode = "XM0034";
        }
    }
}
