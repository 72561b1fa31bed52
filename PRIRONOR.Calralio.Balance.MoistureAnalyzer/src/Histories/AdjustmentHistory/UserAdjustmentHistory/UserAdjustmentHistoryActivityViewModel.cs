/*
 * Supplies the export layout for user adjustment history. ExportHeader lists nine column titles,
 * and ExportItem turns each adjustment item into one nine-value row in the same order. Compared
 * with the service adjustment export, it omits only the inclination-state column.
 */
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Style.Converter;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.UserAdjustmentHistory
{
    public class UserAdjustmentHistoryActivityViewModel : AdjustmentHistoryActivityViewModel
    {
        /// <summary>
        /// Adds no header items of its own, so the ones created by the base constructor are used as
        /// they are.
        /// </summary>
        public UserAdjustmentHistoryActivityViewModel(UserAdjustmentHistoryActivity activity)
            : base(activity)
        {
        }

        #region Export

        /// <inheritdoc />
        protected override string[] ExportHeader => new[]
        {
            PRIRONOR.Calralio.Balance.Properties.Text.Method,
            PRIRONOR.Calralio.Balance.Properties.Text.Trigger,
            PRIRONOR.Calralio.Balance.Properties.Text.DateTime,
            PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties.MoistureAnalyzerText.LoadCellTemperature,
            PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties.MoistureAnalyzerText.ReferenceWeight,
            PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties.MoistureAnalyzerText.DeviationFactor,
            PRIRONOR.Calralio.Balance.Properties.Text.Environment,
            PRIRONOR.Calralio.Balance.Properties.Text.ValueRelease,
            PRIRONOR.Calralio.Balance.Properties.Text.AutoZero
        };

        /// <inheritdoc />
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            // A null item, or one that does not implement IAdjustmentHistoryItem, throws
            // ArgumentException with "item" as its message.
            var historyItem = item as IAdjustmentHistoryItem;
            if (historyItem == null)
            {
                throw new System.ArgumentException("item");
            }

            // Enum fields are converted to display text with the "Name" parameter and the
            // invariant culture, and only the timestamp uses the current culture.
            var enumConverter = new EnumToDisplayAttributeConverter();
            // Each item yields exactly one row, with the reference weight always written in
            // kilograms.
            return new[]
            {
                new[]
                {
                    (string) enumConverter.Convert(historyItem.Type, typeof(AdjustmentType), "Name", CultureInfo.InvariantCulture),
                    (string) enumConverter.Convert(historyItem.Trigger, typeof(AdjustmentTrigger), "Name", CultureInfo.InvariantCulture),
                    historyItem.Timestamp.ToString(CultureInfo.CurrentCulture),
                    historyItem.TemperatureOneText,
                    historyItem.ReferenceWeight.ToString(Unit.KG, true),
                    historyItem.DeviationText,
                    (string) enumConverter.Convert(historyItem.EnvironmentMode, typeof(EnvironmentMode), "Name", CultureInfo.InvariantCulture),
                    (string) enumConverter.Convert(historyItem.ValueRelease, typeof(ValueRelease), "Name", CultureInfo.InvariantCulture),
                    (string) enumConverter.Convert(historyItem.AutoZero, typeof(AutoZero), "Name", CultureInfo.InvariantCulture)
                }
            };
        }

        #endregion
    }
}
