using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory
{
    /// <summary>
    ///     Represents the temperature history activity view model that extends the generic history activity view model.
    /// </summary>
    public class TemperatureHistoryActivityViewModel : HistoryActivityViewModel
    {
        #region Properties
        /// <summary>
        ///     Gets the timestamp header item.
        /// </summary>
        public HeaderItemViewModel TimestampHeaderItem { get; }

        /// <summary>
        ///     Gets the target1 header item.
        /// </summary>
        public HeaderItemViewModel Target1HeaderItem { get; }

        /// <summary>
        ///     Gets the heating time1 header item.
        /// </summary>
        public HeaderItemViewModel HeatingTime1HeaderItem { get; }

        /// <summary>
        ///     Gets the sensor1 header item.
        /// </summary>
        public HeaderItemViewModel Sensor1HeaderItem { get; }

        /// <summary>
        ///     Gets the kit temperature1 header item.
        /// </summary>
        public HeaderItemViewModel KitTemp1HeaderItem { get; }

        /// <summary>
        ///     Gets the target2 header item.
        /// </summary>
        public HeaderItemViewModel Target2HeaderItem { get; }

        /// <summary>
        ///     Gets the heating time2 header item.
        /// </summary>
        public HeaderItemViewModel HeatingTime2HeaderItem { get; }

        /// <summary>
        ///     Gets the sensor2 header item.
        /// </summary>
        public HeaderItemViewModel Sensor2HeaderItem { get; }

        /// <summary>
        ///     Gets the kit temperature2 header item.
        /// </summary>
        public HeaderItemViewModel KitTemp2HeaderItem { get; }
        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="TemperatureHistoryActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Parent activity of the history.</param>
        public TemperatureHistoryActivityViewModel(TemperatureHistoryActivity activity) : base(activity)
        {
            // Each header binds to a property by name via nameof, so renaming a property on
            // ITemperatureHistoryItem keeps the column binding in step at compile time.
            TimestampHeaderItem = new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.Timestamp), Text.DateTime);
            Target1HeaderItem = new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.Target1), MoistureAnalyzerText.Target1);
            HeatingTime1HeaderItem =
                new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.HeatingTime1), MoistureAnalyzerText.HeatingTime1);
            Sensor1HeaderItem = new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.Sensor1), MoistureAnalyzerText.Sensor1);
            KitTemp1HeaderItem = new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.KitTemp1), MoistureAnalyzerText.KitTemperature1);
            Target2HeaderItem = new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.Target2), MoistureAnalyzerText.Target2);
            HeatingTime2HeaderItem =
                new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.HeatingTime2), MoistureAnalyzerText.HeatingTime2);
            Sensor2HeaderItem = new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.Sensor2), MoistureAnalyzerText.Sensor2);
            KitTemp2HeaderItem = new HeaderItemViewModel(this, nameof(ITemperatureHistoryItem.KitTemp2), MoistureAnalyzerText.KitTemperature2);
        }

        /// <summary>
        /// The order of these headers must match the order of values produced in ExportItem, since
        /// columns are written by position; adding, removing or moving a column needs both lists
        /// changed together.
        /// </summary>
        protected override string[] ExportHeader => new[]
        {
            Text.DateTime,
            MoistureAnalyzerText.Target1,
            MoistureAnalyzerText.HeatingTime1,
            MoistureAnalyzerText.Sensor1,
            MoistureAnalyzerText.KitTemperature1,
            MoistureAnalyzerText.Target2,
            MoistureAnalyzerText.HeatingTime2,
            MoistureAnalyzerText.Sensor2,
            MoistureAnalyzerText.KitTemperature2
        };

        /// <summary>
        /// Returns exactly one row per history item, with nine values in the same order as
        /// ExportHeader.
        /// </summary>
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            var temperatureHistoryItem = item as ITemperatureHistoryItem;

            // Only temperature history items can be exported here; any other item type, or null,
            // is rejected with ArgumentException.
            if (temperatureHistoryItem == null)
            {
                throw new ArgumentException(nameof(item));
            }

            // Values are formatted with the current culture so the export matches what the
            // operator sees, e.g. 105.5 becomes "105,5" under a German culture.
            return new[]
            {
                new[]
                {
                    temperatureHistoryItem.Timestamp.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.Target1.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.HeatingTime1.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.Sensor1.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.KitTemp1.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.Target2.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.HeatingTime2.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.Sensor2.ToString(CultureInfo.CurrentCulture),
                    temperatureHistoryItem.KitTemp2.ToString(CultureInfo.CurrentCulture)
                }
            };
        }
    }
}
