using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory
{
    /// <summary>
    /// An activity showing all adjustment history items.
    /// </summary>
    public class AdjustmentHistoryActivity : PRIRONOR.Calralio.Balance.History.AdjustmentHistoryActivity
    {
        /// <param name="historyProvider"></param>
        public AdjustmentHistoryActivity(IAdjustmentHistoryProvider historyProvider)
            : base(historyProvider)
        {
        }
    }
}
