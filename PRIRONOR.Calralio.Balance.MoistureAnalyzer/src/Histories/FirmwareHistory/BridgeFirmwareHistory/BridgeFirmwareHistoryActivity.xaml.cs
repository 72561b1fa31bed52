namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.BridgeFirmwareHistory
{
    /// <summary>
    /// An Activity showing the firmware history
    /// </summary>
    public class BridgeFirmwareHistoryActivity : FirmwareHistoryActivity
    {
        /// <summary>
        /// The name of the activity to display
        /// </summary>
        public override string Name => Properties.MoistureAnalyzerText.BridgeFirmwareHistoryActivityTitle;

        
        /// <param name="historyProvider"></param>
        /// <param name="core">The active <see cref="ICore"/>.</param>
        public BridgeFirmwareHistoryActivity(BridgeFirmwareHistoryProvider historyProvider, ICore core)
            : base(historyProvider, core)
        { 
        }
    }
}
