/*
 * Holds one adjustment record from the balance's history: when it ran, its mode, type and trigger,
 * two temperatures, the reference weight, the deviation and the weighing settings in effect. The
 * Text properties turn the numbers into display strings in the current culture. AdjustmentName
 * maps the adjustment type to a localized title.
 */
using System;
using System.Globalization;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class AdjustmentHistoryItem : IAdjustmentHistoryItem
    {
        /// <summary>
        /// Derived from Mode on every read, so it follows any later change to Mode and has no
        /// storage of its own.
        /// </summary>
        public string Name => Mode.ToString();

        public DateTime Timestamp { get; set; }

        public AdjustmentMode Mode { get; set; }

        public AdjustmentType Type { get; set; }

        public AdjustmentTrigger Trigger { get; set; }

        public double TemperatureOne { get; set; }

        public double TemperatureTwo { get; set; }

        /// <summary>
        /// Formatted with the current culture on every read, so 21.5 shows as "21,5" under a
        /// culture that uses a comma as decimal separator.
        /// </summary>
        public string TemperatureOneText 
        {
            get
            {
                return TemperatureOne.ToString(CultureInfo.CurrentCulture);
            }
        }

        public string TemperatureTwoText 
        {
            get
            {
                return TemperatureTwo.ToString(CultureInfo.CurrentCulture);
            }
        }

        public Weight ReferenceWeight { get; set; }

        public decimal Deviation { get; set; }

        /// <summary>
        /// Uses the same current-culture formatting as the temperature texts, so the separator
        /// depends on the thread culture at the time of the read.
        /// </summary>
        public string DeviationText 
        {
            get
            {
                return Deviation.ToString(CultureInfo.CurrentCulture);
            }
        }

        public WeighingMode WeighingMode { get; set; }

        public EnvironmentMode EnvironmentMode { get; set; }

        public ValueRelease ValueRelease { get; set; }

        public AutoZero AutoZero { get; set; }

        public string ServiceTechnicianName { get; set; }

        public InclinationState InclinationState { get; set; }

        /// <summary>
        /// Constant: every item reports that it has details, whatever its type or mode.
        /// </summary>
        public bool HasDetails
        {
            get
            {
                return true;
            }
        }

        public string AdjustmentName
        {
            get
            {
                // Several types share one title: the three CalShort types map to the linearity
                // title, and SILinearization shares the user sensitivity title with SIUser.
                switch (Type)
                {
                    case AdjustmentType.CalShort1:
                    case AdjustmentType.CalShort2:
                    case AdjustmentType.CalShort3:
                        return Text.LinearityAdjustmentTitle;

                    case AdjustmentType.CalCalibration:
                        return Text.StandardAdjustmentTitle;

                    case AdjustmentType.SILinearization:
                    case AdjustmentType.SIUser:
                        return Text.InternalUserSensitivityAdjustmentTitle;

                    case AdjustmentType.SIService:
                        return Text.InternalServiceSensitivityAdjustmentTitle;

                    case AdjustmentType.SIServiceExtern:
                        return Text.ExternalServiceSensitivityAdjustment;

                    // Any type not listed gets an empty title rather than an exception, so callers
                    // must cope with an empty name.
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
