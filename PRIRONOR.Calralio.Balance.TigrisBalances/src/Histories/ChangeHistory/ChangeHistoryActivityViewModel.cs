/*
 * Extends the shared change history view model with user name and user ID columns, both for
 * display and for export.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.ChangeHistory
{
    public class ChangeHistoryActivityViewModel : Calralio.Balance.History.ChangeHistoryActivityViewModel
    {
        #region ChangeHistoryActivityViewModel

        public ChangeHistoryActivityViewModel(ChangeHistoryActivity activity)
          : base(activity)
        {
            // Header items for the two extra user columns, keyed by the names of the matching item
            // properties.
            UserNameHeaderItem = new HeaderItemViewModel(this, "UserName", Text.User);
            UserIdHeaderItem = new HeaderItemViewModel(this, "UserId", Text.ID);
        }

        public HeaderItemViewModel UserNameHeaderItem { get; }

        public HeaderItemViewModel UserIdHeaderItem { get; }

        /// <summary>
        /// Six export columns, in the same order as the six values ExportItem writes for each item;
        /// keep the two in step when adding a column.
        /// </summary>
        protected override string[] ExportHeader
        {
            get { return new[] { Text.DateTime, Text.UserName, Text.UserId, Text.ItemChanged, Text.From, Text.To }; }
        }

        /// <summary>
        /// Produces one row per item. Only this namespace's change history items carry the user
        /// fields, so any other item type raises an ArgumentException. The timestamp is formatted
        /// in the current culture.
        /// </summary>
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            var historyItem = item as IChangeHistoryItem;

            if (historyItem == null)
                throw new ArgumentException("item");

            return new[]
            {
              new[] { historyItem.Timestamp.ToString(CultureInfo.CurrentCulture), historyItem.UserName, historyItem.UserId, historyItem.Name, historyItem.OldValue, historyItem.NewValue }
            };
        }

        #endregion ChangeHistoryActivityViewModel
    }
}
