/*
 * A history entry recording a change as old and new string values.
 */
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.History
{
    public interface IChangeHistoryItem : IHistoryItem
    {
        string OldValue { get; }
        string NewValue { get; }
    }
}
