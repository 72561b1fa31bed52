namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.ServiceAdjustmentHistory
{
    /// <summary>
    /// An activity showing all adjustment history items from service.
    /// </summary>
    public class ServiceAdjustmentHistoryActivity : AdjustmentHistoryActivity
    {
        /// <summary>
        /// The name of the activity.
        /// </summary>
        public override string Name => Properties.MoistureAnalyzerText.ServiceAdjustmentHistoryActivityTitle;

        /// <param name="historyProvider"></param>
        public ServiceAdjustmentHistoryActivity(ServiceAdjustmentHistoryProvider historyProvider)
            : base(historyProvider)
        {
        }
    }
}
