using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureAdjustmentHistory
{
    /// <summary>
    ///     Provides functionality to read, and manage user temperature adjustment history.
    /// </summary>
    public class UserTemperatureAdjustmentHistoryProvider : TemperatureHistoryProvider
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureAdjustmentHistoryProvider"/> class.
        /// </summary>
        /// <param name="sicsClient">An implementation of a SICS client.</param>
        public UserTemperatureAdjustmentHistoryProvider(ISicsClient sicsClient) : base(sicsClient)
        {
            // Selects the user temperature adjustment history; parsing is shared with the other
            // temperature histories.
            CommandIdRequestCode = "XM0032";
        }
    }
}
