/*
 * Prepares the adjustment history export for these balances. ExportHeader names fourteen columns,
 * and ExportItem turns each item into one row of fourteen strings in the same order. The
 * constructor adds the header item for the type column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Style.Converter;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.AdjustmentHistory
{
    /// <summary>
    /// Adds a type header and exports the full adjustment record.
    /// </summary>
    public class AdjustmentHistoryActivityViewModel : Calralio.Balance.History.AdjustmentHistoryActivityViewModel
    {
        #region AdjustmentHistoryActivityViewModel

        public AdjustmentHistoryActivityViewModel(AdjustmentHistoryActivity activity)
          : base(activity)
        {
            // The key "Type" must match the item property bound by the header.
            TypeHeaderItem = new HeaderItemViewModel(this, "Type", Text.Type);
        }

        protected override string[] ExportHeader
        {
            // Fourteen columns whose order must match ExportItem. The two cell-temperature headers
            // get suffixes so they differ.
            get { return new[] { Text.Mode, Text.Type, Text.Trigger, Text.DateTime, $"{Text.CellTemperature}{Text.One}", $"{Text.CellTemperature}{Text.Two}", Text.Referenceweight, Text.Leveled, Text.ServiceTechnicianName, Text.Correction, Text.WeighingMode, Text.EnvironmentMode, Text.ValueRelease, Text.AutoZero }; }
        }

        /// <summary>
        /// One row per item. Enum values are shown by their display names, and numbers use the
        /// current culture followed by unit symbols.
        /// </summary>
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            // A null item or one of another type throws an ArgumentException whose message, not
            // its parameter name, is the text "item".
            var historyItem = item as IAdjustmentHistoryItem;

            if (historyItem == null)
                throw new ArgumentException("item");

            // One converter serves every enum column in the row. Mode is the exception: it uses
            // ToString and so shows the enum member name, not a display name.
            var converter = new EnumToDisplayAttributeConverter();

            // Columns pair with ExportHeader by position. TemperatureOne and TemperatureTwo go
            // under the two suffixed cell-temperature headers, InclinationState goes under
            // Leveled, and Deviation goes under Correction. For example, a deviation of 0.5 in a
            // culture that uses a comma as decimal separator is written as 0,5 followed by the
            // Percent text.
            return new[]
            {
              new[]
            {
              historyItem.Mode.ToString(),
              (string)converter.Convert(historyItem.Type, typeof(AdjustmentType), "Name", CultureInfo.InvariantCulture),
              (string)converter.Convert(historyItem.Trigger, typeof(AdjustmentTrigger), "Name", CultureInfo.InvariantCulture),
              historyItem.Timestamp.ToString(CultureInfo.CurrentCulture),
              $"{historyItem.TemperatureOne.ToString(CultureInfo.CurrentCulture)}{Text.CentigradeSymbol}",
              $"{historyItem.TemperatureTwo.ToString(CultureInfo.CurrentCulture)}{Text.CentigradeSymbol}",
              $"{historyItem.ReferenceWeight.ToString(Unit.Gram, true)}{Text.G}",
              (string)converter.Convert(historyItem.InclinationState, typeof(InclinationState), "Name", CultureInfo.InvariantCulture),
              historyItem.ServiceTechnicianName,
              $"{historyItem.Deviation.ToString(CultureInfo.CurrentCulture)}{Text.Percent}",
              (string)converter.Convert(historyItem.WeighingMode, typeof(WeighingMode), "Name", CultureInfo.InvariantCulture),
              (string)converter.Convert(historyItem.EnvironmentMode, typeof(EnvironmentMode), "Name", CultureInfo.InvariantCulture),
              (string)converter.Convert(historyItem.ValueRelease, typeof(ValueRelease), "Name", CultureInfo.InvariantCulture),
              (string)converter.Convert(historyItem.AutoZero, typeof(AutoZero), "Name", CultureInfo.InvariantCulture)
            }
            };
        }

        #endregion AdjustmentHistoryActivityViewModel
    }
}
