/*
 * Defines the change history item for these balances, adding a user name and user ID to the shared
 * change history item.
 */
using System;

using PRIRONOR.Calralio.Balance.History;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.ChangeHistory
{
    #region ChangeHistoryItem

    public interface IChangeHistoryItem : Calralio.Balance.History.IChangeHistoryItem
    {
        string UserName { get; }

        string UserId { get; }
    }

    /// <summary>
    /// The setters are internal, so only code in this assembly can fill these items. HasDetails is
    /// always false.
    /// </summary>
    public class ChangeHistoryItem : IChangeHistoryItem
    {
        public string Name { get; internal set; }

        public DateTime Timestamp { get; internal set; }

        public bool HasDetails
        {
            get { return false; }
        }

        public string OldValue { get; internal set; }

        public string NewValue { get; internal set; }

        public string UserName { get; internal set; }

        public string UserId { get; internal set; }
    }

    #endregion ChangeHistoryItem
}
