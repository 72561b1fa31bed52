/*
 * Parses change history rows returned over the Sics client into change history items.
 */
using System;
using System.Collections.Generic;

using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.ChangeHistory
{
    public class ChangeHistoryProvider : Sics.Balance.ChangeHistoryProvider
    {
        #region ChangeHistoryProvider

        public ChangeHistoryProvider(ISicsClient sicsClient)
          : base(sicsClient)
        {
        }

        /// <summary>
        /// Rows tagged A are skipped. Any other row must be a B row with exactly 12 fields, or a
        /// ResponseParsingException is thrown; the adjustment provider, by contrast, only logs bad
        /// rows.
        /// </summary>
        protected override void ProcessNewItem(IReadOnlyList<string> data)
        {
            if (data[0] == "A") return;

            if (data.Count != 12 || data[0] != "B")
                throw new ResponseParsingException();

            // Fields 2 to 6 hold day, month, year, hour and minute, and seconds are set to zero. A
            // non-numeric part or an out-of-range value throws from int.Parse or the DateTime
            // constructor.
            var item = new ChangeHistoryItem
            {
                Timestamp = new DateTime(int.Parse(data[4]/*year*/), int.Parse(data[3]/*month*/), int.Parse(data[2]/*day*/), int.Parse(data[5]/*hour*/), int.Parse(data[6]/*minute*/), 0),
                UserName = data[7],
                UserId = data[8],
                Name = data[9],
                OldValue = data[10],
                NewValue = data[11]
            };

            HistoryItems.Add(item);
        }

        #endregion ChangeHistoryProvider
    }
}
