/*
 * A history entry naming firmware by its software id and version.
 */
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    public interface IFirmwareHistoryItem : IHistoryItem
    {
        string SoftwareId { get; }
        string Version { get; }
    }
}
