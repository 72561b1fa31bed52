namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.TerminalFirmwareHistory
{
    /// <summary>
    /// The ViewModel for the terminal firmware history.
    /// </summary>
    public class TerminalFirmwareHistoryActivityViewModel : FirmwareHistoryActivityViewModel
    { 
        /// <param name="activity"></param>
        public TerminalFirmwareHistoryActivityViewModel(TerminalFirmwareHistoryActivity activity)
            : base(activity)
        {
        }
    }
}
