using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory
{
    /// <summary>
    ///     Represents a firmware history activity view model that extends the firmware history activity view model.
    /// </summary>
    public class FirmwareHistoryActivityViewModel : PRIRONOR.Calralio.Balance.History.FirmwareHistoryActivityViewModel
    {
        /// <summary>
        ///     Gets the user header item.
        /// </summary>
        public HeaderItemViewModel UserHeaderItem { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FirmwareHistoryActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Parent activity of the history.</param>
        public FirmwareHistoryActivityViewModel(FirmwareHistoryActivity activity) : base(activity)
        {
            // Adds a user column on top of the base firmware history columns.
            UserHeaderItem = new HeaderItemViewModel(this, nameof(FirmwareHistoryItem.User), Text.UserName);
        }

        /// <summary>
        /// Column order must match the value order in ExportItem, which writes by position.
        /// </summary>
        protected override string[] ExportHeader => new[]
        {
            MoistureAnalyzerText.Designation,
            MoistureAnalyzerText.SoftwareOrderNo,
            Text.Version,
            Text.DateTime,
            Text.UserName
        };

        /// <summary>
        /// Returns exactly one row per firmware item; any other item type, or null, is rejected.
        /// </summary>
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            var firmwareHistoryItem = item as FirmwareHistoryItem;

            if (firmwareHistoryItem == null)
            {
                throw new ArgumentException(nameof(item));
            }

            // Write line of table
            return new[]
            {
                new[]
                {
                    firmwareHistoryItem.Name,
                    firmwareHistoryItem.SoftwareId,
                    firmwareHistoryItem.Version,
                    firmwareHistoryItem.Timestamp != new BlankTimestampConverter().UnsetDateTime 
                    ? firmwareHistoryItem.Timestamp.ToString(CultureInfo.CurrentCulture)
                    : string.Empty,
                    firmwareHistoryItem.User
                }
            };
        }
    }
}
