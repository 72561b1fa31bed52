/*
 * Sets up the sort headers for the mode, trigger, timestamp and deviation of adjustment history
 * items, and writes each item as one export row in the same column order as the export header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.History;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// The balance's adjustments, newest first as the provider reads them, sortable by mode, trigger, time and
    /// deviation. The families add their own columns.
    /// </summary>
    public class AdjustmentHistoryActivityViewModel : HistoryActivityViewModel
    {
        public AdjustmentHistoryActivityViewModel(AdjustmentHistoryActivity activity)
            : base(activity)
        {
            // Each header sorts by the item property whose name it is given; nameof keeps that key
            // in step if an IAdjustmentHistoryItem member is renamed.
            ModeHeaderItem = new HeaderItemViewModel(this, nameof(IAdjustmentHistoryItem.Mode), Text.Mode);
            TriggerHeaderItem = new HeaderItemViewModel(this, nameof(IAdjustmentHistoryItem.Trigger), Text.Trigger);
            TimestampHeaderItem = new HeaderItemViewModel(this, nameof(IAdjustmentHistoryItem.Timestamp), Text.DateTime);
            DeviationHeaderItem = new HeaderItemViewModel(this, nameof(IAdjustmentHistoryItem.Deviation), Text.Correction);
        }

        public HeaderItemViewModel ModeHeaderItem { get; }

        /// <summary>
        /// Not set here; it stays null unless a derived class assigns it.
        /// </summary>
        public HeaderItemViewModel TypeHeaderItem { get; protected set; }

        public HeaderItemViewModel TriggerHeaderItem { get; }

        public HeaderItemViewModel TimestampHeaderItem { get; }

        public HeaderItemViewModel DeviationHeaderItem { get; }

        /// <summary>
        /// This order must match the order of the cells built in ExportItem.
        /// </summary>
        protected override string[] ExportHeader => new[] { Text.Mode, Text.Trigger, Text.DateTime, Text.Correction };

        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            var historyItem = item as IAdjustmentHistoryItem;
            if (historyItem == null)
            {
                // Any item that is not an IAdjustmentHistoryItem, null included, ends the export
                // with ArgumentException.
                throw new ArgumentException(nameof(item));
            }

            // One row per item; timestamp and deviation use the current culture, so the text
            // differs between locales.
            return new[]
            {
                new[]
                {
                    historyItem.Mode.ToString(),
                    historyItem.Trigger.ToString(),
                    historyItem.Timestamp.ToString(CultureInfo.CurrentCulture),
                    historyItem.Deviation.ToString(CultureInfo.CurrentCulture)
                }
            };
        }
    }
}
