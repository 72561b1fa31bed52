using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// Adjustment history source: the service and user adjustments the balance has stored.
    /// </summary>
    public interface IAdjustmentHistoryProvider : IHistoryProvider
    {
    }
}
