/*
 * Holds the linearity test settings and checks every assigned test weight, maximum capacity and
 * tolerance against the SELDEVEX specification, which must be set before any non-null value is
 * assigned. Each setter ignores an unchanged value and lets null through unchecked. A rejected
 * value throws; any other value is stored and a change notification is raised. HasModifications
 * compares the current values with the reference weight and the specification, and ResetToDefaults
 * puts the specification values back.
 */
using System;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Linearity
{
    /// <summary>
    /// <see cref="LinearityBaseTestSettings"/>
    /// </summary>
    public class LinearityTestSettings : LinearityBaseTestSettings
    {
        protected static readonly ILogger Logger = new Logger();

        /// <summary>
        /// <see cref="LinearityBaseTestSettings.TestWeight"/>
        /// </summary>
        public override Weight TestWeight
        {
            get => _testWeight;
            set
            {
                // An equal value returns before any check, so reassigning the current weight never
                // throws and raises no notification.
                if (value == _testWeight)
                    return;
                
                // Null skips every check and is stored, clearing the test weight.
                if (value != null)
                {
                    // The message states the high-resolution decimal limit converted into the
                    // current measurement unit.
                    if (value.Decimals > (int)Weight.Resolution.HighResolution)
                    {

                        throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit((int)Weight.Resolution.HighResolution, MeasurementUnit)));

                    }

                    // Unlike maximum capacity and tolerance, a test weight of exactly zero is
                    // rejected.
                    if (value <= Weight.Zero)
                        throw new ArgumentException(Properties.Text.ValueCannotBeZeroOrNegative);

                    // The accepted range is 16 % to 50 % of the maximum capacity, inclusive; for
                    // 200 g that is 32 g to 100 g.
                    if (value.Gram < Specification.MaxCapacity.Gram * 0.16m || value.Gram > Specification.MaxCapacity.Gram * 0.5m)
                        throw new BalanceCapacityException(Properties.Text.ValueMustBeBetween16And50Percent);
                }

                // Reached only when every check passed, so a rejected value leaves the previous
                // weight in place.
                _testWeight = value;
                RaisePropertyChanged(nameof(TestWeight));
            }
        }

        /// <summary>
        /// <see cref="LinearityBaseTestSettings.MaxCapacity"/>
        /// </summary>
        public override Weight MaxCapacity
        {
            get => _maxCapacity;
            set
            {
                if (value == _maxCapacity)
                    return;

                if (value != null)
                {
                    if (value.Decimals > (int)Weight.Resolution.HighResolution)
                    {

                        throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit((int)Weight.Resolution.HighResolution, MeasurementUnit)));

                    }

                    // Zero is accepted here; only negative capacities are rejected.
                    if (value < Weight.Zero)
                        throw new ArgumentException(Properties.Text.ArgumentExceptionWeightCannotBeNegative);

                    if (value > Specification.Capacity1)
                    {
                        // When no maximum capacity is stored yet and the specification has a
                        // second capacity, the message also points to the device configuration
                        // ranges. For example, a first assignment of 500 g against a Capacity1 of
                        // 220 g gets this longer message.
                        if (MaxCapacity == null && Specification.Capacity2 != null)
                            throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Properties.Text.MakeSureRangesAreCorrectInDsmDeviceConfig);

                        throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }

                _maxCapacity = value;
                RaisePropertyChanged(nameof(MaxCapacity));
            }
        }

        /// <summary>
        /// <see cref="LinearityBaseTestSettings.Tolerance"/>
        /// </summary>
        public override Weight Tolerance
        {
            get => _tolerance;
            set
            {
                if (value == _tolerance)
                    return;

                if (value != null)
                {
                    if (value.Decimals > (int)Weight.Resolution.HighResolution)
                    {

                        throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit((int)Weight.Resolution.HighResolution, MeasurementUnit)));

                    }

                    if (value < Weight.Zero)
                        throw new ArgumentException(Properties.Text.ArgumentExceptionWeightCannotBeNegative);

                    if (value > Specification.Capacity1)
                    {
                        // Same rule as for maximum capacity: the tolerance is limited by
                        // Capacity1, and the configuration hint is added only while no tolerance
                        // is stored and Capacity2 exists.
                        if (Tolerance == null && Specification.Capacity2 != null)
                            throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Properties.Text.MakeSureRangesAreCorrectInDsmDeviceConfig);

                        throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }

                _tolerance = value;
                RaisePropertyChanged(nameof(Tolerance));
            }
        }

        /// <summary>
        /// <see cref="BaseClasses.Linearity.Test.LinearityBaseTestSettings.HasModifications"/>
        /// </summary>
        public override bool HasModifications
        {
            get
            {
                // Values are compared by their Gram amount with null-conditional access, so two
                // nulls count as equal while one null against a value counts as a change. The test
                // weight is compared with the stored reference weight rather than with the
                // specification.
                if (TestWeight?.Gram != _referenceWeight?.Gram)
                    return true;

                if (Tolerance?.Gram != Specification.Tolerance?.Gram)
                    return true;

                if (MaxCapacity?.Gram != Specification.MaxCapacity?.Gram)
                    return true;

                if (Absolute != Specification.Absolute)
                    return true;

                if (MeasurementUnit != Specification.Unit)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// <see cref="BaseClasses.ITestSettings.ResetToDefaults"/>
        /// </summary>
        public override void ResetToDefaults()
        {
            // The unit is set first, so any decimal error raised by the setters below is worded in
            // the specification unit.
            MeasurementUnit = Specification.Unit;

            // The backing field is written directly, because the reference weight can lie outside
            // the 16 % to 50 % range that the setter enforces.
            _testWeight = Specification.ReferenceWeight;
            RaisePropertyChanged(nameof(TestWeight));

            // Tolerance and maximum capacity go through their validating setters, so a
            // specification value above Capacity1 throws here and leaves the later settings
            // unchanged.
            Tolerance = Specification.Tolerance;
            MaxCapacity = Specification.MaxCapacity;
            Absolute = Specification.Absolute;
            // The remarks are cleared through the field, so no change notification is raised for
            // them here.
            _remarks = "";
        }
    }
}
