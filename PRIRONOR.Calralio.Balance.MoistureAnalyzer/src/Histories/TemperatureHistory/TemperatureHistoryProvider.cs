/*
 * Reads one temperature history from the instrument over a SICS client and parses each response
 * line into a TemperatureHistoryItem. The shown subclasses pick the history by setting
 * CommandIdRequestCode in their constructors. ReadHistoryAsync clears the shared observable list,
 * then runs a list-read command that calls ProcessNewItem for each line. A line with the wrong
 * field count throws an exception. A line whose timestamp or numbers do not parse is only logged
 * and skipped. Items are added as they arrive, so views bound to the collection receive them one
 * at a time.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory
{
    /// <summary>
    ///     Provides functionality to read, and manage temperature history.
    /// </summary>
    public class TemperatureHistoryProvider : ITemperatureHistoryProvider
    {
        private static readonly ILogger Logger = new Logger();
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// Created once and afterwards only cleared and refilled, so the same collection instance
        /// stays exposed for the provider's whole lifetime.
        /// </summary>
        private readonly ObservableCollection<IHistoryItem> _historyItems;

        /// <summary>
        ///     Gets the temperature history items.
        /// </summary>
        public ObservableCollection<IHistoryItem> HistoryItems { get { return _historyItems; } }

        /// <summary>
        /// Gets the Command Request Code relevant for the history, i.e. XM0031, XM0032 or XM0034
        /// </summary>
        public string CommandIdRequestCode { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TemperatureHistoryProvider"/> class.
        /// </summary>
        /// <param name="sicsClient">An implementation of a SICS client.</param>
        public TemperatureHistoryProvider(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
            _historyItems = new ObservableCollection<IHistoryItem>();
        }
        
        /// <summary>
        ///     Clears and reads the temperature history.
        /// </summary>
        /// <returns></returns>
        public async Task ReadHistoryAsync(CancellationToken cancellationToken)
        {
            // Cleared before reading so that each call shows only the latest response instead of
            // appending to earlier entries.
            _historyItems.Clear();
            
            // In this base class CommandIdRequestCode stays null unless assigned; the shown
            // subclasses set XM0031, XM0032 or XM0034 in their constructors.
            var cmdTemperatureHistory = new ListReadCommand(_sicsClient, ProcessNewItem, CommandIdRequestCode);
            await cmdTemperatureHistory.ExecuteAsync(cancellationToken, transparent: true);
        }

        protected void ProcessNewItem(IReadOnlyList<string> data)
        {
            // A line made of the single field A is skipped without adding anything.
            if (data.Count == 1 && data[0] == "A")
            {
                return;
            }

            // Any other line must have exactly 22 fields. A different count throws instead of
            // being skipped, unlike the parse failures below.
            if (data.Count != 22)
            {
                throw new ResponseParsingException();
            }

            // Field 21, the last one, becomes the name.
            var temperatureHistoryItem = new TemperatureHistoryItem { Name = data[21] };

            try
            {
                // Fields 2 to 7 are year, month, day, hour, minute and second. Text that is not an
                // integer, or an out-of-range value such as month 13, throws and is caught below.
                temperatureHistoryItem.Timestamp = new DateTime(
                    int.Parse(data[2]), int.Parse(data[3]), int.Parse(data[4]),
                    int.Parse(data[5]), int.Parse(data[6]), int.Parse(data[7]));
            }
            catch (Exception)
            {
                // The fields are logged in year/month/day hour:minute:second order, and the line
                // is dropped.
                Logger.Error($"Parse Error (Timestamp - YYYY/MM/DD HH:mm:SS): { data[2] + "/" + data[3] + "/" + data[4] + " " + data[5] + ":" + data[6] + ":" + data[7] }");
                return;
            }

            // Fields 8 to 11 hold target 1, heating time 1, target 2 and heating time 2.
            // AllowDecimalPoint without sign or thousands flags, in the invariant culture, means
            // 12.5 parses but 12,5 and -1.5 fail and drop the line.
            if (double.TryParse(data[8], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double target1))
            {
                temperatureHistoryItem.Target1 = target1;
            }
            else
            {
                Logger.Error($"Parse Error (Target1): {data[8]}");
                return;
            }

            if (double.TryParse(data[9], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double heatingTime1))
            {
                temperatureHistoryItem.HeatingTime1 = heatingTime1;
            }
            else
            {
                Logger.Error($"Parse Error (HeatingTime1): {data[9]}");
                return;
            }

            if (double.TryParse(data[10], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double target2))
            {
                temperatureHistoryItem.Target2 = target2;
            }
            else
            {
                Logger.Error($"Parse Error (Target2): {data[10]}");
                return;
            }

            if (double.TryParse(data[11], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double heatingTime2))
            {
                temperatureHistoryItem.HeatingTime2 = heatingTime2;
            }
            else
            {
                Logger.Error($"Parse Error (HeatingTime2): {data[11]}");
                return;
            }

            // Fields 12 and 13 are not read. Fields 14 to 17 are sensor 1, kit temperature 1,
            // sensor 2 and kit temperature 2.
            if (double.TryParse(data[14], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double sensor1))
            {
                temperatureHistoryItem.Sensor1 = sensor1;
            }
            else
            {
                Logger.Error($"Parse Error (Sensor1): {data[14]}");
                return;
            }

            if (double.TryParse(data[15], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double kitTemp1))
            {
                temperatureHistoryItem.KitTemp1 = kitTemp1;
            }
            else
            {
                Logger.Error($"Parse Error (KitTemp1): {data[15]}");
                return;
            }

            if (double.TryParse(data[16], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double sensor2))
            {
                temperatureHistoryItem.Sensor2 = sensor2;
            }
            else
            {
                Logger.Error($"Parse Error (Sensor2): {data[16]}");
                return;
            }

            if (double.TryParse(data[17], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double kitTemp2))
            {
                temperatureHistoryItem.KitTemp2 = kitTemp2;
            }
            else
            {
                Logger.Error($"Parse Error (KitTemp2): {data[17]}");
                return;
            }

            // Reached only when every field has parsed, so an earlier return never leaves a
            // partial item in the list.
            HistoryItems.Add(temperatureHistoryItem);
        }
    }
}
