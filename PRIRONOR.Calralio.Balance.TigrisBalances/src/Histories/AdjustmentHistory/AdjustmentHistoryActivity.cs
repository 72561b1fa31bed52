/*
 * Adapts the shared adjustment history activity to these balances by passing the given history
 * provider straight to its base.
 */
using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.AdjustmentHistory
{
    public class AdjustmentHistoryActivity : Calralio.Balance.History.AdjustmentHistoryActivity
    {
        public AdjustmentHistoryActivity(IAdjustmentHistoryProvider historyProvider)
          : base(historyProvider)
        {
        }
    }
}
