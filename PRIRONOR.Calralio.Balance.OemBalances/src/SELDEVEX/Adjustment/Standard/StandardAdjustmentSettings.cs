/*
 * Holds the reference weight, conventional weight, weight class and units for a standard
 * adjustment, and validates them against the loaded Specification. Both weight setters reject
 * values with more than nine decimals, zero or negative values, and values above Capacity1. The
 * conventional weight must also stay near a reference weight when one is set. ResetToDefaults
 * copies values from Specification, and HasModifications compares the current weights with it;
 * both branch on whether the weight class string contains "*". Specification must be assigned
 * before a non-null weight is set or a reset runs, since those paths dereference it.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Standard;
using PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;


namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Adjustment.Standard
{
    /// <inheritdoc cref="IStandardAdjustmentBaseSettings" />
    public class StandardAdjustmentSettings : StandardAdjustmentBaseSettings, IStandardAdjustmentSettings
    {
        private WeightClass _weightClass;
        /// <inheritdoc cref="IStandardAdjustmentSettings"/>
        public WeightClass WeightClass
        {
            get => _weightClass;
            set
            {
                // Raises PropertyChanged only on a real change, so re-assigning the same class
                // sends no notification.
                if (value != _weightClass)
                {
                    _weightClass = value;
                    RaisePropertyChanged(nameof(WeightClass));
                }
            }
        }

        /// <inheritdoc cref="IStandardAdjustmentSettings"/>
        public Unit DefinitionUnit { get; set; }

        /// <inheritdoc />
        public override Weight ReferenceWeight
        {
            get => _referenceWeight;
            set
            {
                // A value equal to the current one returns before validation, so it can neither
                // throw nor notify; null to null also ends here.
                if (value == _referenceWeight)
                {
                    return;
                }
                // Null clears the reference weight without any checks.
                if (value != null)
                {
                    // The message states the nine-decimal limit converted to the current
                    // MeasurementUnit.
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }
                    if (value <= Weight.Zero)
                    {
                        throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                    }
                    if (value > Specification.Capacity1)
                    {
                        // ReferenceWeight still holds the old value here. With Capacity1 = 200 g
                        // and a Capacity2 set, a first assignment of 250 g gets the
                        // device-configuration hint appended. Once 100 g is stored, 250 g gets
                        // only the plain capacity message.
                        if (ReferenceWeight == null && Specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                                                                             Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }
                _referenceWeight = value;
                RaisePropertyChanged(nameof(ReferenceWeight));
            }
        }

        /// <inheritdoc />
        public override Weight ConventionalWeight
        {
            get => _conventionalWeight;
            set
            {
                // Same early return as the reference weight, so re-setting an equal value is never
                // validated.
                if (value == _conventionalWeight)
                {
                    return;
                }
                if (value != null)
                {
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }
                    if (value <= Weight.Zero)
                    {
                        throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                    }
                    if (value > Specification.Capacity1)
                    {
                        // As in ReferenceWeight, this tests the previous conventional weight, so
                        // the extra hint only appears while none is set yet.
                        if (ConventionalWeight == null && Specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                                Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                    // If reference weight is null, the user can edit the conventional weight.
                    // But if the reference weight is not null, the conventional weight must lie within
                    // a tolerance of 0.1 times the reference weight.
                    if (ReferenceWeight != null && !value.IsInRange(ReferenceWeight, new Weight(ReferenceWeight.Gram * 0.1m)))
                    {
                        // With a 200 g reference weight, the tolerance passed is 20 g, so 230 g is
                        // rejected here and 190 g is accepted.
                        throw new BalanceCapacityException(string.Format(Text.ValueMustNotBeEmptyand, Specification.Capacity1 + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }
                _conventionalWeight = value;
                RaisePropertyChanged(nameof(ConventionalWeight));
            }
        }


        /// <inheritdoc />
        public override void ResetMeasurementUnitToDefault()
        {
            // Unit.Empty and Unit.Default both mean no definition unit was given, so the
            // specification's unit is used instead.
            MeasurementUnit = DefinitionUnit == Unit.Empty || DefinitionUnit == Unit.Default ? Specification.Unit : DefinitionUnit;
        }

        /// <inheritdoc />
        public override void ResetToDefaults()
        {
            // The unit is reset first, so any message built from MeasurementUnit during the
            // following assignments uses the default unit.
            ResetMeasurementUnitToDefault();
            // Goes through the validating setter, so a specification reference weight above
            // Capacity1 makes the reset throw.
            ReferenceWeight = Specification.ReferenceWeight;
            WeightClassString = Specification.WeightClassString;
            if (Specification.WeightClassString != null && Specification.WeightClassString.Contains("*"))
            {
                //Reset the conventional weight if weight class is NX Nonstandard XX
                _conventionalWeight = null;
                // The field is cleared directly so the conventional-weight validation is skipped,
                // then the change is announced by hand.
                RaisePropertyChanged(nameof(ConventionalWeight));
            }
            else
            {
                WeightClass = WeightClass.Unspecified;
                // Written to the field, bypassing the tolerance check; it copies the reference
                // weight's grams and decimals, e.g. 200 g with 2 decimals becomes 200.00 g.
                _conventionalWeight = ReferenceWeight != null ? new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals) : null;
            }
            // Remarks are cleared through the field and then notified explicitly.
            _remarks = "";
            RaisePropertyChanged(nameof(Remarks));
        }

        /// <inheritdoc />
        public override bool HasModifications
        {
            get
            {
                //We need the check for nonstandard weight class to work
                if (Specification.WeightClassString != null && Specification.WeightClassString.Contains("*"))
                {
                    // For nonstandard classes a set conventional weight counts as a modification
                    // when the reference weight is null or differs in grams.
                    if (ConventionalWeight != null && (ReferenceWeight == null || ConventionalWeight.Gram != ReferenceWeight.Gram))
                    {
                        return true;
                    }
                }
                else
                {
                    // For standard classes, only a difference from
                    // Specification.ConventionalWeight counts; e.g. 100 g specified and 100.5 g
                    // entered returns true. If either weight is null, no modification is reported.
                    if (ConventionalWeight != null && Specification.ConventionalWeight != null && ConventionalWeight.Gram != Specification.ConventionalWeight.Gram)
                    {
                        return true;
                    }
                }
                // Changes to the reference weight, weight class or remarks alone are not detected
                // by this property.
                return false;
            }
        }
    }
}
