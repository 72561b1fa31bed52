/*
 * Shows the firmware history as a table with an export. The constructor builds four header items
 * keyed by IFirmwareHistoryItem property names. ExportHeader and ExportItem produce the same four
 * columns in the same order. There is no state or command handling of its own here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.History;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// Firmware history screen: column headers and the export of name, software id, version and time.
    /// </summary>
    public class FirmwareHistoryActivityViewModel : HistoryActivityViewModel
    {
        public FirmwareHistoryActivityViewModel(FirmwareHistoryActivity activity) : base(activity)
        {
            // Each header item is keyed by the property name via nameof, with the matching caption
            // as the third argument.
            NameHeaderItem = new HeaderItemViewModel(this, nameof(IFirmwareHistoryItem.Name), Text.Name);
            SoftwareIdHeaderItem = new HeaderItemViewModel(this, nameof(IFirmwareHistoryItem.SoftwareId), Text.SoftwareId);
            VersionHeaderItem = new HeaderItemViewModel(this, nameof(IFirmwareHistoryItem.Version), Text.Version);
            TimestampHeaderItem = new HeaderItemViewModel(this, nameof(IFirmwareHistoryItem.Timestamp), Text.DateTime);
        }

        public HeaderItemViewModel NameHeaderItem { get; }

        public HeaderItemViewModel SoftwareIdHeaderItem { get; }

        public HeaderItemViewModel VersionHeaderItem { get; }

        public HeaderItemViewModel TimestampHeaderItem { get; }

        /// <summary>
        /// This order must match the field order of the row built in ExportItem.
        /// </summary>
        protected override string[] ExportHeader => new[] { Text.Name, Text.SoftwareId, Text.Version, Text.DateTime };

        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            // A null item, or one that does not implement IFirmwareHistoryItem, gives null here
            // and is rejected.
            var firmwareHistoryItem = item as IFirmwareHistoryItem;
            if (firmwareHistoryItem == null)
            {
                throw new ArgumentException(nameof(item));
            }

            // Each item gives exactly one row. The timestamp is formatted with the current
            // culture, so the same entry exports differently under different locales.
            return new[]
            {
                new[]
                {
                    firmwareHistoryItem.Name,
                    firmwareHistoryItem.SoftwareId,
                    firmwareHistoryItem.Version,
                    firmwareHistoryItem.Timestamp.ToString(CultureInfo.CurrentCulture)
                }
            };
        }
    }
}
