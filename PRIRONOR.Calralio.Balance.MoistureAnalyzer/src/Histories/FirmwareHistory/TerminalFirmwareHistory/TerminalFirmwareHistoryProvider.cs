using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.TerminalFirmwareHistory
{
    /// <summary>
    /// This FirmwareHistoryProvider handles all operations concerning the balance terminal FirmwareHistory.
    /// </summary>
    public class TerminalFirmwareHistoryProvider : FirmwareHistoryProvider
    {
        /// <param name="sicsClient">The SicsClient used to communicate with the balance.</param>
        public TerminalFirmwareHistoryProvider(ISicsClient sicsClient)
            : base(sicsClient)
        {
            // Command code sent to the balance to list the terminal firmware history; each
            // provider subclass differs only in this code.
            CommandIdRequestCode = "XU0004";
        }
    }
}
