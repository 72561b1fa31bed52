/*
 * Settings whose setters check a value before storing it, always in the same order: at most nine
 * decimals, then the sign, then the upper capacity bound, then, for the two weights only, the 30 %
 * lower bound. The capacity used is Capacity2 when the specification has one, otherwise Capacity1.
 * An equal value returns silently, and each accepted change raises a property-changed
 * notification.
 */
using System;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalUser
{
    /// <summary>
    /// Balance-specific settings for external sensitivity adjustment; reference and conventional
    /// weights must lie between 30 % and 100 % of Capacity2 (Capacity1 on a balance with one range).
    /// </summary>
    public class ExternalSensitivityAdjustmentSettings : BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings
    {
        public override Weight ReferenceWeight
        {
            get
            {
                // Returns the backing field as a Weight; a value that came in through this setter
                // has passed all of the checks below.
                return (Weight) _referenceWeight;
            }

            set
            {
                // Because an equal value returns before validation, assigning the current value
                // again never throws, even if the specification's capacity has changed since it
                // was stored.
                if (value == _referenceWeight)
                {
                    return;
                }
                // The message shows the nine-decimal limit converted to the current
                // MeasurementUnit through DecimalsInUnit.
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals,Weight.DecimalsInUnit(9,MeasurementUnit)));
                }
                // Zero and negative values raise ArgumentException rather than
                // BalanceCapacityException, so a caller can tell bad input from an out-of-range
                // weight.
                if (value <= Weight.Zero)
                {
                    throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                }
                // The upper bound is checked first, so a value above capacity reports the capacity
                // error rather than the range error.
                if (value > (_specification.Capacity2 ?? _specification.Capacity1))
                {
                    // The message shows the capacity formatted in the specification's unit,
                    // followed by that unit's locale-invariant abbreviation.
                    throw new BalanceCapacityException(String.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,(_specification.Capacity2 ?? _specification.Capacity1).ToString(_specification.Unit, true)+Weighing.UnitMethods.LocaleInvariantAbbreviation(_specification.Unit)));
                }
                // Lower bound compared in grams: with Capacity2 of 200 g, anything under 60 g is
                // rejected, while exactly 60 g passes.
                if (value.Gram < (_specification.Capacity2 ?? _specification.Capacity1).Gram * 0.3M)
                {
                    throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
                }

                // The field is stored before the notification, so handlers that read
                // ReferenceWeight see the new value.
                _referenceWeight = value;
                RaisePropertyChanged(nameof(ReferenceWeight));
            }
        }

        public override Weight ConventionalWeight
        {
            get
            {
                return (Weight) _conventionalWeight;
            }
            set
            {
                // Conventional weight goes through the same checks, in the same order, as the
                // reference weight.
                if (value != _conventionalWeight)
                {
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals,Weight.DecimalsInUnit(9,MeasurementUnit)));
                    }
                    if (value <= Weight.Zero)
                    {
                        throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                    }
                    if (value > (_specification.Capacity2 ?? _specification.Capacity1))
                    {
                        throw new BalanceCapacityException(String.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,(_specification.Capacity2 ?? _specification.Capacity1).ToString(_specification.Unit, true)+Weighing.UnitMethods.LocaleInvariantAbbreviation(_specification.Unit)));
                    }
                    if (value.Gram < (_specification.Capacity2 ?? _specification.Capacity1).Gram * 0.3M)
                    {
                        throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
                    }
                    
                    // Stored before notifying, for the same reason as the reference weight.
                    _conventionalWeight = value;
                    RaisePropertyChanged(nameof(ConventionalWeight));
                }
            }
        }

        /// <summary>
        /// Tolerance may range from zero up to the full capacity. For example, with a Capacity1 of
        /// 200 g and no Capacity2, both 0 g and 200 g are accepted, while any value above 200 g
        /// throws.
        /// </summary>
        public override Weight Tolerance
        {
            get
            {
                return _tolerance;
            }
            set
            {
                if (value != _tolerance)
                {
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals,Weight.DecimalsInUnit(9,MeasurementUnit)));
                    }
                    // A zero tolerance is allowed; it is not subject to the 30 % lower bound that
                    // applies to the weights.
                    if (value < Weight.Zero)
                    {
                        // This uses a different message from the weights, because zero is valid
                        // here and only negative values are rejected.
                        throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
                    }
                    if (value > (_specification.Capacity2 ?? _specification.Capacity1))
                    {
                        // The message is specific to tolerance, not the weight capacity message
                        // used by the other two setters.
                        throw new BalanceCapacityException(String.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity,(_specification.Capacity2 ?? _specification.Capacity1).ToString(_specification.Unit, true)+Weighing.UnitMethods.LocaleInvariantAbbreviation(_specification.Unit)));
                    }
                    
                    _tolerance = value;
                    RaisePropertyChanged(nameof(Tolerance));
                }
            }
        }

    }
}
