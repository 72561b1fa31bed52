using System;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory
{
    /// <summary>
    ///     Represents an item within a temperature history.
    /// </summary>
    public class TemperatureHistoryItem : ITemperatureHistoryItem
    {
        /// <summary>
        /// Filled from the last field of the instrument's response record.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the timestamp of when the item was created.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        ///     Gets or sets the target1.
        /// </summary>
        public double Target1 { get; set; }

        /// <summary>
        ///     Gets or sets the heating time1.
        /// </summary>
        public double HeatingTime1 { get; set; }

        /// <summary>
        ///     Gets or sets the sensor1.
        /// </summary>
        public double Sensor1 { get; set; }

        /// <summary>
        ///     Gets or sets the kit temperature 1.
        /// </summary>
        public double KitTemp1 { get; set; }

        /// <summary>
        ///     Gets or sets the target2.
        /// </summary>
        public double Target2 { get; set; }

        /// <summary>
        ///     Gets or sets the heating time2.
        /// </summary>
        public double HeatingTime2 { get; set; }

        /// <summary>
        ///     Gets or sets the sensor2.
        /// </summary>
        public double Sensor2 { get; set; }

        /// <summary>
        ///     Gets or sets the kit temperature 2.
        /// </summary>
        public double KitTemp2 { get; set; }

        /// <summary>
        /// Always true, so every temperature record offers a details view.
        /// </summary>
        public bool HasDetails { get { return true; } }
    }
}
