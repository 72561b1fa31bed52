using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.ServiceTemperatureAdjustmentHistory
{
    /// <summary>
    ///     Provides functionality to read, and manage service temperature adjustment history.
    /// </summary>
    public class ServiceTemperatureAdjustmentHistoryProvider : TemperatureHistoryProvider
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ServiceTemperatureAdjustmentHistoryProvider"/> class.
        /// </summary>
        /// <param name="sicsClient">An implementation of a SICS client.</param>
        public ServiceTemperatureAdjustmentHistoryProvider(ISicsClient sicsClient) : base(sicsClient)
        {
            // Selects the service temperature adjustment history; parsing is shared with the other
            // temperature histories.
            CommandIdRequestCode = "XM0031";
        }
    }
}
