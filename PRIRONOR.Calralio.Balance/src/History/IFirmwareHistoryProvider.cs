using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// The firmware history: the firmware versions the balance has run.
    /// </summary>
    public interface IFirmwareHistoryProvider : IHistoryProvider
    {
    }
}
