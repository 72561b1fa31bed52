/*
 * Adds series-count and start-delay settings on top of the base repeatability settings. Each is
 * validated against fixed limits, can be restored to its default and counts toward
 * HasModifications.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class InternalRepeatabilitySeriesBaseSettings : InternalRepeatabilityBaseSettings
    {
        private const int NumberOfSeriesMin = 1;
        private const int NumberOfSeriesMax = 10;
        private const int NumberOfSeriesDefault = 1;
        /// <summary>
        /// Starts at 0, below the allowed range, until a value is assigned or ResetToDefaults runs.
        /// </summary>
        private int _numberOfSeries;
        private const int StartDelayMin = 0;
        private const int StartDelayMax = 48;
        private const int StartDelayDefault = 0;
        private int _startDelay;

        public int NumberOfSeries
        {
            get { return _numberOfSeries; }
            set
            {
                // Values outside 1 to 10 throw rather than being clamped. Setting the current
                // value again raises no notification.
                if ((value < NumberOfSeriesMin) || (value > NumberOfSeriesMax))
                {
                    throw new ArgumentException(Text.ValueMustBeWithin1to10);
                }
                if (value != _numberOfSeries)
                {
                    _numberOfSeries = value;
                    RaisePropertyChanged("NumberOfSeries");
                }
            }
        }

        public int StartDelay
        {
            get { return _startDelay; }
            set
            {
                // Accepts 0 to 48 inclusive; for example, 49 throws with the localized message.
                if ((value < StartDelayMin) || (value > StartDelayMax))
                {
                    throw new ArgumentException(Text.ValueMustBeWithin0to48);
                }
                if (value != _startDelay)
                {
                    _startDelay = value;
                    RaisePropertyChanged("StartDelay");
                }
            }
        }

        public override void ResetToDefaults()
        {
            // Own defaults are applied before the base reset, and both pass validation because
            // they lie within their ranges.
            NumberOfSeries = NumberOfSeriesDefault;
            StartDelay = StartDelayDefault;
            base.ResetToDefaults();
        }

        public override bool HasModifications
        {
            get
            {
                // Reports a change as soon as either own value differs from its default, so when
                // both are at their defaults the answer comes from the base.
                if (NumberOfSeries != NumberOfSeriesDefault)
                {
                    return true;
                }
                if (StartDelay != StartDelayDefault)
                {
                    return true;
                }
                return base.HasModifications;
            }
        }
    }
}
