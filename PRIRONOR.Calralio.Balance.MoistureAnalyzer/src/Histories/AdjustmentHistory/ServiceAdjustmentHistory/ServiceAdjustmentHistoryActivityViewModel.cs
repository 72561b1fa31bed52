/*
 * Extends the adjustment history view model for service adjustments by adding an inclination-state
 * column to the headers and to the export. ExportHeader gives ten column titles, and ExportItem
 * gives one ten-value row per history item in the same order. A column added to one therefore
 * needs a matching entry at the same position in the other.
 */
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Style.Converter;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.ServiceAdjustmentHistory
{
    /// <summary>
    /// The ViewModel for the <see cref="ServiceAdjustmentHistoryActivity"/>.
    /// </summary>
    public class ServiceAdjustmentHistoryActivityViewModel : AdjustmentHistoryActivityViewModel
    {
        /// <param name="activity"></param>
        public ServiceAdjustmentHistoryActivityViewModel(ServiceAdjustmentHistoryActivity activity)
            : base(activity)
        {
            // "InclinationState" joins the inherited header keys such as "Type" and "AutoZero",
            // and matches the item property of the same name.
            InclinationStateHeaderItem = new HeaderItemViewModel(this, "InclinationState", Properties.MoistureAnalyzerText.InclinationState);
        }

        /// <summary>
        /// The instance holding Properties and logic concerning the HeaderItem relating to the InclinationState.
        /// </summary>
        public HeaderItemViewModel InclinationStateHeaderItem { get; }

        #region Export

        /// <inheritdoc />
        protected override string[] ExportHeader => new[]
        {
            PRIRONOR.Calralio.Balance.Properties.Text.Method,
            PRIRONOR.Calralio.Balance.Properties.Text.Trigger,
            PRIRONOR.Calralio.Balance.Properties.Text.DateTime,
            Properties.MoistureAnalyzerText.LoadCellTemperature,
            Properties.MoistureAnalyzerText.ReferenceWeight,
            Properties.MoistureAnalyzerText.DeviationFactor,
            PRIRONOR.Calralio.Balance.Properties.Text.Environment,
            PRIRONOR.Calralio.Balance.Properties.Text.ValueRelease,
            PRIRONOR.Calralio.Balance.Properties.Text.AutoZero,
            Properties.MoistureAnalyzerText.InclinationState
        };

        /// <inheritdoc />
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            // A null item, or one that does not implement IAdjustmentHistoryItem, raises
            // ArgumentException instead of producing a row.
            var historyItem = item as IAdjustmentHistoryItem;
            if (historyItem == null)
            {
                throw new System.ArgumentException("item");
            }

            // Enum values go through this converter with the "Name" parameter and the invariant
            // culture, while the timestamp is formatted with the current culture.
            var enumConverter = new EnumToDisplayAttributeConverter();
            // Exactly one row is returned per item, and the reference weight is always written in
            // kilograms (Unit.KG).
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
                    (string) enumConverter.Convert(historyItem.AutoZero, typeof(AutoZero), "Name", CultureInfo.InvariantCulture),
                    (string) enumConverter.Convert(historyItem.InclinationState, typeof(InclinationState), "Name", CultureInfo.InvariantCulture)
                }
            };
        }

        #endregion
    }
}
