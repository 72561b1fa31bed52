/*
 * Defines the adjustment history activity, which runs on the given adjustment history provider
 * through the base class and shows a localized title.
 */
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Balance.Properties;
namespace PRIRONOR.Calralio.Balance.History
{
    public class AdjustmentHistoryActivity : HistoryActivity
    {
        public AdjustmentHistoryActivity(IAdjustmentHistoryProvider historyProvider)
            : base(historyProvider)
        {
        }

        public override string Name => Text.AdjustmentHistoryTitle;
    }
}
