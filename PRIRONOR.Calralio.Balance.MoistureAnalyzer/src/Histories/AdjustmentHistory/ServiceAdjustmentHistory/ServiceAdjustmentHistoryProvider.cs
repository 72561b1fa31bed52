using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.ServiceAdjustmentHistory
{
    /// <summary>
    /// This AdjustmentHistoryProvider handles all operations concerning the history of service adjustments.
    /// </summary>
    public class ServiceAdjustmentHistoryProvider : AdjustmentHistoryProvider
    {
        /// <param name="sicsClient">The SicsClient used to communicate with the balance.</param>
        public ServiceAdjustmentHistoryProvider(ISicsClient sicsClient)
            : base(sicsClient)
        {
            // Command code that lists the service adjustment records.
            CommandIdRequestCode = "XM0029";
        }
    }
}
