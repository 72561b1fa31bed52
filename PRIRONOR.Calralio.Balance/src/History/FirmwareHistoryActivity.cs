using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// The firmware history of the balance: which software was loaded when.
    /// </summary>
    public class FirmwareHistoryActivity : HistoryActivity
    {
        public FirmwareHistoryActivity(IFirmwareHistoryProvider historyProvider, ICore core)
            : base(historyProvider)
        {
            Core = core;
        }

        public override string Name => Text.FirmwareHistoryTitle;

        protected ICore Core { get; }
    }
}
