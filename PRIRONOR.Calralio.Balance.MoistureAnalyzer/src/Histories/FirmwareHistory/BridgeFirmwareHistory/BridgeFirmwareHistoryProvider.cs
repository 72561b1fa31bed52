using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.BridgeFirmwareHistory
{
    /// <summary>
    /// This FirmwareHistoryProvider handles all operations concerning the balance bridge FirmwareHistory.
    /// </summary>
    public class BridgeFirmwareHistoryProvider : FirmwareHistoryProvider
    {
        /// <param name="sicsClient">The SicsClient used to communicate with the balance.</param>
        public BridgeFirmwareHistoryProvider(ISicsClient sicsClient)
            : base(sicsClient)
        {
            // Command code sent to the balance to list the weighing-module firmware history; each
            // provider subclass differs only in this code.
            CommandIdRequestCode = "XM0006";
        }
    }
}
