/*
 * Reads the adjustment history from the balance over the Sics client and turns each returned row
 * into an adjustment history item. ReadHistoryAsync empties HistoryItems, then runs two list reads
 * in turn, handing rows to ProcessNewServiceItem for the first list and ProcessNewUserItem for the
 * second. ProcessNewItem receives one row with its adjustment mode. It checks the field count and
 * decodes type, trigger, timestamp, measurements, modes and inclination state in that order,
 * logging and dropping the row at the first failure. Only a row that passes every step is added,
 * so no partly filled item is ever kept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.AdjustmentHistory
{
    public class AdjustmentHistoryProvider : Sics.Balance.AdjustmentHistoryProvider
    {
        #region AdjustmentHistoryProvider

        public AdjustmentHistoryProvider(ISicsClient sicsClient)
          : base(sicsClient)
        {
        }

        /// <summary>
        /// Field 0 is never read, and fields 13 and 14 are skipped; everything else maps to one
        /// property of the item.
        /// </summary>
        protected override void ProcessNewItem(IReadOnlyList<string> data, AdjustmentMode mode)
        {
            // A wrong-sized row is logged with its count and its full comma-joined content, then
            // skipped without throwing.
            if (data.Count != 16 && data.Count != 17)
            {
                Logger.Error("Wrong data count:" + data.Count);
                var joinedString = string.Join(",", data);
                Logger.Error(joinedString);
                return;
            }

            var item = new Sics.Balance.AdjustmentHistoryItem
            {
                Mode = mode
            };

            // One parse target is reused for the type, trigger and inclination codes.
            int parseResult;

            // Type codes 1 to 19 map to adjustment types. A numeric code outside that range falls
            // to the default branch, and the row is still kept with Type left at its initial
            // value. A non-numeric code drops the row.
            if (int.TryParse(data[1], out parseResult))
            {
                switch (parseResult)
                {
                    case 1:
                        item.Type = AdjustmentType.SensitivityAdjustment;
                        break;
                    case 2:
                        item.Type = AdjustmentType.LinearityCheckAdjustment;
                        break;
                    case 3:
                        item.Type = AdjustmentType.ReproducibilityAdjustment;
                        break;
                    case 4:
                        item.Type = AdjustmentType.LinearityAdjustment;
                        break;
                    case 5:
                        item.Type = AdjustmentType.ReproducibilityLevelAdjustment;
                        break;
                    case 6:
                        item.Type = AdjustmentType.DaDcAdjustment;
                        break;
                    case 7:
                        item.Type = AdjustmentType.DetermineProportioningFactor;
                        break;
                    case 8:
                        item.Type = AdjustmentType.DaDcAdjustmentInc;
                        break;
                    case 9:
                        item.Type = AdjustmentType.LinearityLevelAdjustment;
                        break;
                    case 10:
                        item.Type = AdjustmentType.GreenCouponAdjustment;
                        break;
                    case 11:
                        item.Type = AdjustmentType.ReproducibilityLevelAdjustment2;
                        break;
                    case 12:
                        item.Type = AdjustmentType.ReproducibilityLevelAdjustment3;
                        break;
                    case 13:
                        item.Type = AdjustmentType.ReproducibilityLevelAdjustment4;
                        break;
                    case 14:
                        item.Type = AdjustmentType.ZeroAdjustment;
                        break;
                    case 15:
                        item.Type = AdjustmentType.LinearityCheckLevelAdjustment;
                        break;
                    case 16:
                        item.Type = AdjustmentType.SensitivityAdjusmentWc;
                        break;
                    case 17:
                        item.Type = AdjustmentType.SensitivityAdjusmentLevelWc;
                        break;
                    case 18:
                        item.Type = AdjustmentType.LinearityAdjustmentLevelWc;
                        break;
                    case 19:
                        item.Type = AdjustmentType.GreenCouponAdjustmentLevel;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                Logger.Error("Parse Error:" + data[1]);
                return;
            }

            // Trigger codes 0 to 5 are accepted; unlike the type, an unknown trigger code drops
            // the row.
            if (int.TryParse(data[2], out parseResult))
            {
                switch (parseResult)
                {
                    case 0:
                        item.Trigger = AdjustmentTrigger.Undefined;
                        break;
                    case 1:
                        item.Trigger = AdjustmentTrigger.Operator;
                        break;
                    case 2:
                        item.Trigger = AdjustmentTrigger.Weighing;
                        break;
                    case 3:
                        item.Trigger = AdjustmentTrigger.Program;
                        break;
                    case 4:
                        item.Trigger = AdjustmentTrigger.Period;
                        break;
                    case 5:
                        item.Trigger = AdjustmentTrigger.InclinationChange;
                        break;
                    default:
                        Logger.Error("Parse Result (Trigger):" + parseResult);
                        return;
                }
            }
            else
            {
                Logger.Error("Parse Error (Trigger):" + data[2]);
                return;
            }

            DateTime timestamp;

            // Date and time arrive as separate fields and are joined with a space to fit the exact
            // pattern, day first with a 24-hour clock. The invariant culture keeps the parse
            // independent of the machine's settings.
            if (DateTime.TryParseExact(data[3] + " " + data[4], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out timestamp))
            {
                item.Timestamp = timestamp;
            }
            else
            {
                Logger.Error("Parse Error (Timestamp):" + data[3] + " " + data[4]);
                return;
            }

            // Fields 5 to 12 are read with calls that throw, so one catch covers them all. Any
            // exception from these parses or conversions drops the row and is logged.
            try
            {
                item.TemperatureOne = double.Parse(data[5], CultureInfo.InvariantCulture);
                item.TemperatureTwo = double.Parse(data[6], CultureInfo.InvariantCulture);
                // The reference weight is read with grams as the unit passed to Weight.FromString.
                item.ReferenceWeight = Weight.FromString(data[7], Unit.Gram, CultureInfo.InvariantCulture);
                item.Deviation = decimal.Parse(data[8], CultureInfo.InvariantCulture);
                item.WeighingMode = Converter.WeighingModeFromId(int.Parse(data[9]));
                item.EnvironmentMode = Converter.EnvironmentalConditionFromId(int.Parse(data[10]));
                item.ValueRelease = Converter.WeighingValueReleaseFromId(int.Parse(data[11]));
                item.AutoZero = Converter.AutoZeroStateFromId(int.Parse(data[12]));
            }
            catch (Exception e)
            {
                Logger.Error("Parse Error (Temp-Auto0):", e);
                return;
            }

            // Only service rows carry a technician name; other modes get the localized
            // not-available text.
            item.ServiceTechnicianName = item.Mode == AdjustmentMode.Service ? data[15] : Calralio.Balance.Properties.Text.NA;

            // The inclination field shifts by one for service rows because the technician name
            // takes field 15: a service row reads field 16, and any other row reads field 15.
            if (int.TryParse(data[15 + (item.Mode == AdjustmentMode.Service ? 1 : 0)], out parseResult))
            {
                switch (parseResult)
                {
                    case 0:
                        item.InclinationState = InclinationState.Undefined;
                        break;
                    case 1:
                        item.InclinationState = InclinationState.Unchanged;
                        break;
                    case 2:
                        item.InclinationState = InclinationState.Incorrect;
                        break;
                    case 3:
                        item.InclinationState = InclinationState.Corrected;
                        break;
                    // Inclination codes outside 0 to 3 drop the row.
                    default:
                        Logger.Error("Parse Result (InclinationState):" + parseResult);
                        return;
                }
            }
            else
            {
                Logger.Error("Parse Error (InclinationState):" + data[15 + (item.Mode == AdjustmentMode.Service ? 1 : 0)]);
                return;
            }

            // Reached only after every field has parsed.
            HistoryItems.Add(item);
        }

        public override async Task ReadHistoryAsync(CancellationToken cancellationToken)
        {
            // Cleared first so that a repeated read replaces the entries instead of adding to
            // them.
            HistoryItems.Clear();

            // The two reads run one after the other and share the cancellation token; if the first
            // read throws, the second is never issued.
            await new ListReadCommand(_sicsClient, ProcessNewServiceItem, "XU0002").ExecuteAsync(cancellationToken);

            await new ListReadCommand(_sicsClient, ProcessNewUserItem, "XU0003").ExecuteAsync(cancellationToken);
        }

        #endregion AdjustmentHistoryProvider

        /// <summary>
        /// One logger is shared by all instances.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
    }
}
