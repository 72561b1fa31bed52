using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.TerminalFirmwareHistory
{
    /// <summary>
    ///     Represents a terminal firmware history activity that extends the firmware history activity.
    /// </summary>
    public class TerminalFirmwareHistoryActivity : FirmwareHistoryActivity
    {
        /// <summary>
        /// Supplies the localized title for the terminal firmware history screen.
        /// </summary>
        public override string Name { get { return MoistureAnalyzerText.TerminalFirmwareHistoryActivityTitle; } }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TerminalFirmwareHistoryActivity"/> class.
        /// </summary>
        /// <param name="historyProvider">A provider interface for the history.</param>
        public TerminalFirmwareHistoryActivity(TerminalFirmwareHistoryProvider historyProvider, ICore core) : base(historyProvider, core) { }
    }
}
