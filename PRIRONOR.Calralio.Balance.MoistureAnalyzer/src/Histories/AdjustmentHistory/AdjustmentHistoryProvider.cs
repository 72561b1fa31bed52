/*
 * Reads the adjustment history list from the balance over a SICS client and turns each record into
 * an AdjustmentHistoryItem. ReadHistoryAsync empties HistoryItems, then runs a ListReadCommand
 * built with CommandIdRequestCode, so that code must be set before the read starts. ProcessNewItem
 * works through one record's fields in a fixed order, mapping numeric codes to enums and parsing
 * temperatures, weight and deviation. The first field that fails stops the method, so HistoryItems
 * only ever gains fully parsed items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory
{
    /// <summary>
    /// Parses the adjustment records read from the balance into history items; subclasses choose
    /// the list by setting CommandIdRequestCode.
    /// </summary>
    public class AdjustmentHistoryProvider : Sics.Balance.AdjustmentHistoryProvider
    {
        /// <summary>
        /// A single static logger serves every instance and every record.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Read only when ReadHistoryAsync builds its command, so a change takes effect on the next
        /// read, not on one already running.
        /// </summary>
        public string CommandIdRequestCode { get; set; }

        /// <summary>
        /// The client passed to the base constructor is the one ReadHistoryAsync later reads
        /// through as _sicsClient.
        /// </summary>
        public AdjustmentHistoryProvider(ISicsClient sicsClient) : base(sicsClient)
        {
        }

        /// <summary>
        /// Expects exactly 22 fields per record; any record of another length, or with any field
        /// that fails to parse or maps to an unknown code, is logged and dropped without adding an
        /// item, so one bad line never aborts the rest of the list.
        /// </summary>
        protected override void ProcessNewItem(IReadOnlyList<string> data, PRIRONOR.Calralio.Balance.History.AdjustmentMode mode)
        {
            // Checking the count first keeps every later index, up to data[21], inside the list.
            if (data.Count != 22)
            {
                Logger.Error($"Wrong data count: {data.Count}");
                // The raw fields are logged comma-joined so the rejected line can be seen as
                // received.
                Logger.Error(String.Join(",", data));
                return;
            }

            // These parse targets are reused field after field, and each TryParse overwrites the
            // previous value.
            int intParse;
            double doubleParse;
            decimal decimalParse;

            // START    ... "R A" 0x0D 0x0A "...1406131144 W 2 D 0 TO 25.9 TU 26.1 WT 100.00001A 0.0033 46024\r\n"
            AdjustmentHistoryItem item = new AdjustmentHistoryItem { Mode = mode, ServiceTechnicianName = data[20] };
            
            // 1:   ... W ...
            if (Int32.TryParse(data[1], out intParse))
            {
                // Codes 1 to 19 each map to one adjustment type, for example "2" gives
                // A1Linearization.
                switch (intParse)
                {
                    case 1: item.Type = AdjustmentType.InternalTestweight;
                        break;
                    case 2: item.Type = AdjustmentType.A1Linearization;
                        break;
                    case 3: item.Type = AdjustmentType.PrecisionCheck;
                        break;
                    case 4: item.Type = AdjustmentType.InternalAutoAdjust;
                        break;
                    case 5: item.Type = AdjustmentType.TemperatureAdjustment;
                        break;
                    case 6: item.Type = AdjustmentType.PrecisionAdjustment;
                        break;
                    case 7: item.Type = AdjustmentType.LinearAdjustment;
                        break;
                    case 8: item.Type = AdjustmentType.AdvanceTemperatureAdjustment;
                        break;
                    case 9: item.Type = AdjustmentType.AdvancedPrecisionTest;
                        break;
                    case 10: item.Type = AdjustmentType.ExternalLinearization;
                        break;
                    case 11: item.Type = AdjustmentType.AzdBalancing;
                        break;
                    case 12: item.Type = AdjustmentType.GaitWidth;
                        break;
                    case 13: item.Type = AdjustmentType.Temperature;
                        break;
                    case 14: item.Type = AdjustmentType.InitalAdjustment;
                        break;
                    case 15: item.Type = AdjustmentType.AutomaticTemperatureLinearity;
                        break;
                    case 16: item.Type = AdjustmentType.ExternalTestweightAdjustment;
                        break;
                    case 17: item.Type = AdjustmentType.AdjustmentCheck;
                        break;
                    case 18: item.Type = AdjustmentType.GaitWidthAdjustment;
                        break;
                    case 19: item.Type = AdjustmentType.Inclination;
                        break;
                    default:
                        // A code outside 1 to 19, such as 0 or 20, drops the whole record.
                        Logger.Error($"Unknown Method: {intParse}");
                        return;
                }
            }
            else
            {
                // Text that is not an integer, such as an empty string, fails TryParse. A value
                // like "-1" does parse, but then falls to the default case above.
                Logger.Error($"Parse Error (Method): {data[1]}");
                return;
            }

            // 2:   ... ... ... D ...
            if (Int32.TryParse(data[2], out intParse))
            {
                // Trigger codes run from 0 (Manual) to 5 (External), so "1" gives Timer.
                switch (intParse)
                {
                    case 0: item.Trigger = AdjustmentTrigger.Manual;
                        break;
                    case 1: item.Trigger = AdjustmentTrigger.Timer;
                        break;
                    case 2: item.Trigger = AdjustmentTrigger.TemperatureDifference;
                        break;
                    case 3: item.Trigger = AdjustmentTrigger.TimeAndTemperature;
                        break;
                    case 4: item.Trigger = AdjustmentTrigger.Program;
                        break;
                    case 5: item.Trigger = AdjustmentTrigger.External;
                        break;
                    default:
                        // Any other trigger code drops the record.
                        Logger.Error($"Unknown Trigger: {intParse}");
                        return;
                }
            }
            else
            {
                Logger.Error($"Parse Error (Trigger): {data[2]}");
                return;
            }

            // 4 - 9: year, month, day, hour, minute, second
            try
            {
                // Int32.Parse throws on non-numeric text, and the DateTime constructor throws on
                // an impossible value such as month 13 or hour 24. Both are caught below.
                item.Timestamp = new DateTime(Int32.Parse(data[4]), Int32.Parse(data[5]), Int32.Parse(data[6]), Int32.Parse(data[7]), Int32.Parse(data[8]), Int32.Parse(data[9]));
            }
            catch (Exception)
            {
                // All six fields are logged together, because the exception does not show which
                // one was wrong.
                Logger.Error($"Parse Error (Timestamp - YYYY/MM/DD HH:mm:SS): {data[4]}/{data[5]}/{data[6]} {data[7]}:{data[8]}:{data[9]}");
                return;
            }

            // 10:  ... ... ... ... ... ... TO ... TU ...
            if (Double.TryParse(data[10], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out doubleParse))
            {
                // AllowDecimalPoint alone permits no sign and no surrounding whitespace, and the
                // invariant culture fixes "." as the separator. So "25.9" parses, while "-1.5", "
                // 25.9" or "25,9" drops the record.
                item.TemperatureOne = doubleParse;
            }
            else
            {
                Logger.Error($"Parse Error (TemperatureOne): {data[10]}");
                return;
            }

            // 11:  ... ... ... ... ... ... TO ... TU ... WT ...
            if (Double.TryParse(data[11], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out doubleParse))
            {
                // Uses the same strict format as field 10.
                item.TemperatureTwo = doubleParse;
            }
            else
            {
                Logger.Error($"Parse Error (TemperatureTwo): {data[11]}");
                return;
            }
            
            // 12:  ... W ... D ... TO ... TU ... WT XXXXA ...
            try
            {
                // Any exception from Weight.FromString is caught, and the record is dropped.
                item.ReferenceWeight = Weight.FromString(data[12], Unit.KG, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                Logger.Error($"Parse Error (Reference Weight): {data[12]}");
                return;
            }

            // 13:  ... W ... D ... TO ... TU ... WT ... A+/-YYYY ...
            if (Decimal.TryParse(data[13], NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out decimalParse))
            {
                // Unlike the temperatures, the deviation may carry a sign and surrounding
                // whitespace, so " -0.0033 " parses to -0.0033.
                item.Deviation = decimalParse;
            }
            else
            {
                Logger.Error($"Parse Error (Deviation): {data[13]}");
                return;
            }

            // 14:  ... ... ... ... ... ... TO ... TU ... WT ... A ... U Z
            if (Int32.TryParse(data[14], out intParse))
            {
                // Only the integer parse is checked here. How the id maps to a weighing mode is
                // left to Converter.
                item.WeighingMode = Sics.Balance.Converter.WeighingModeFromId(intParse);
            }
            else
            {
                Logger.Error($"Parse Error (Weighing mode ID): {data[14]}");
                return;
            }

            // 15:  ... ... ... ... ... ... TO ... TU ... WT ... A ... U ... Z
            if (Int32.TryParse(data[15], out intParse))
            {
                // Same pattern as field 14, for the environmental condition id.
                item.EnvironmentMode = Sics.Balance.Converter.EnvironmentalConditionFromId(intParse);
            }
            else
            {
                Logger.Error($"Parse Error (Environmental condition ID): {data[15]}");
                return;
            }

            // 16:  ... ... ... ... ... ... TO ... TU ... WT ... A ... U ... Z ... +
            if (Int32.TryParse(data[16], out intParse))
            {
                // Same pattern, for the weighing value release id.
                item.ValueRelease = Sics.Balance.Converter.WeighingValueReleaseFromId(intParse);
            }
            else
            {
                Logger.Error($"Parse Error (Weighing value release ID): {data[16]}");
                return;
            }

            // 17:  ... ... ... ... ... ... TO ... TU ... WT ... A ... U ... Z ... + ... P
            if (Int32.TryParse(data[17], out intParse))
            {
                // Same pattern, for the auto zero state id.
                item.AutoZero = Sics.Balance.Converter.AutoZeroStateFromId(intParse);
            }
            else
            {
                Logger.Error($"Parse Error (Auto zero state): {data[17]}");
                return;
            }

            // 21:  inclination state
            if (Int32.TryParse(data[21], out intParse))
            {
                // Codes 0 to 3 map to the four inclination states, so "2" gives
                // InclinationToStart.
                switch (intParse)
                {
                    case 0:
                        item.InclinationState = InclinationState.InclinationDisabled;
                        break;
                    case 1:
                        item.InclinationState = InclinationState.InclinationEnabled;
                        break;
                    case 2:
                        item.InclinationState = InclinationState.InclinationToStart;
                        break;
                    case 3:
                        item.InclinationState = InclinationState.Disabled;
                        break;
                    default:
                        // Any other inclination code drops the record, even though every earlier
                        // field parsed.
                        Logger.Error($"Unknown InclinationState: {intParse}");
                        return;
                }
            }
            else
            {
                Logger.Error($"Parse Error (InclinationState):{data[21]}");
                return;
            }
            // Only a record whose every field parsed reaches this point.
            HistoryItems.Add(item);
        }

        public override async Task ReadHistoryAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Clearing first keeps a second read from appending a duplicate copy of every record.
            HistoryItems.Clear(); // Assures double-loading issues are circumvented

            // Each received line is handed to ProcessNewServiceItem with the command code set by
            // the subclass.
            ListReadCommand command = new ListReadCommand(_sicsClient, ProcessNewServiceItem, CommandIdRequestCode);
            // The cancellation token goes straight to the command. The method completes when the
            // command's ExecuteAsync completes.
            await command.ExecuteAsync(cancellationToken);
        }
    }
}
