namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.BridgeFirmwareHistory
{
    /// <summary>
    /// The ViewModel for the bridge firmware history.
    /// </summary>
    public class BridgeFirmwareHistoryActivityViewModel : FirmwareHistoryActivityViewModel
    { 
        /// <param name="activity"></param>
        public BridgeFirmwareHistoryActivityViewModel(BridgeFirmwareHistoryActivity activity)
            : base(activity)
        {
        }
    }
}
