using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.UserAdjustmentHistory
{
    /// <summary>
    /// This AdjustmentHistoryProvider handles all operations concerning the history of user adjustments.
    /// </summary>
    public class UserAdjustmentHistoryProvider : AdjustmentHistoryProvider
    {
        /// <param name="sicsClient">The SicsClient used to communicate with the balance.</param>
        public UserAdjustmentHistoryProvider(ISicsClient sicsClient)
            : base(sicsClient)
        {
            // Command code that lists the user adjustment records.
            CommandIdRequestCode = "XM0030";
        }
    }
}
