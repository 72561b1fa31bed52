namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.UserAdjustmentHistory
{
    /// <summary>
    /// An activity showing all user adjustment history items.
    /// </summary>
    public class UserAdjustmentHistoryActivity : AdjustmentHistoryActivity
    {
        /// <summary>
        /// The name of the activity.
        /// </summary>
        public override string Name => Properties.MoistureAnalyzerText.UserAdjustmentHistoryActivityTitle;

        /// <param name="historyProvider"></param>
        public UserAdjustmentHistoryActivity(UserAdjustmentHistoryProvider historyProvider)
            : base(historyProvider)
        {
        }
    }
}
