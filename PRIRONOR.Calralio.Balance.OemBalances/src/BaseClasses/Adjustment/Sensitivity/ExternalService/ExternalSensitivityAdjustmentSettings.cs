/*
 * Validates and stores the reference and conventional weights for an external sensitivity
 * adjustment against the sensitivity specification, and restores them and the other settings to
 * specification defaults. The specification can only be written through Specification, so it must
 * be set before any non-null weight is assigned, because both weight setters read its capacities.
 * ResetToDefaults pushes the baseline values through the validating setters, and HasModifications
 * compares the current values against that same baseline, which is _newReferenceWeight when one
 * exists and otherwise the specification's reference weight.
 */
using System;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService
{    
    public class ExternalSensitivityAdjustmentSettings : Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings
    {
        /// <summary>
        /// Write-only override: the stored specification is read by the weight setters,
        /// ResetToDefaults and HasModifications.
        /// </summary>
        public override ISensitivitySpecification Specification { set { _specification = value; } }

        public override Weight ReferenceWeight
        {
            get { return _referenceWeight; }
            set
            {
                // A value equal to the stored one by Weight's == operator returns early, so it is
                // neither validated again nor announced through a change notification.
                if (value == _referenceWeight) return;

                // Null skips every check and clears the stored weight.
                if (value != null)
                {
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }

                    // Zero and negative weights are rejected before the capacity checks.
                    if (value <= Weight.Zero)
                    {
                        throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                    }

                    // The upper bound is Capacity1; with Capacity1 = 200 g, a value of 250 g ends
                    // here.
                    if (value > _specification.Capacity1)
                    {
                        // The configuration hint is appended only while the property is still null
                        // and the specification has a second capacity, which is the case on the
                        // first assignment from the specification.
                        if (ReferenceWeight == null && _specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
                    }

                    // The lower bound is 30 % of Capacity1 in grams: with Capacity1 = 200 g,
                    // minValue is 60 g, so 50 g throws and 150 g is accepted.
                    var minValue = _specification.Capacity1.Gram*0.3m;
                    if (value.Gram < minValue)
                    {
                        if (ReferenceWeight == null && _specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
                    }
                }

                _referenceWeight = value;

                RaisePropertyChanged("ReferenceWeight");
            }
        }

        public override Weight ConventionalWeight
        {
            get { return _conventionalWeight; }
            set
            {
                // Same early return on equal values as ReferenceWeight, followed by identical
                // validation against the same specification bounds.
                if (value == _conventionalWeight) return;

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

                    if (value > _specification.Capacity1)
                    {
                        // The hint depends on ConventionalWeight being null, not ReferenceWeight,
                        // so each property decides this on its own.
                        if (ConventionalWeight == null && _specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
                    }

                    var minValue = _specification.Capacity1.Gram*0.3m;
                    if (value.Gram < minValue)
                    {
                        if (ConventionalWeight == null && _specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
                    }
                }

                _conventionalWeight = value;

                RaisePropertyChanged("ConventionalWeight");
            }
        }

        /// <summary>
        /// The order matters: the unit is set first, then ReferenceWeight goes through its
        /// validating setter, and only after that is ConventionalWeight derived from the stored
        /// ReferenceWeight.
        /// </summary>
        public override void ResetToDefaults()
        {
            // Unit.Default in _definitionUnit means no definition unit was given, so the
            // specification's unit is used.
            MeasurementUnit = _definitionUnit == Unit.Default ? _specification.Unit : _definitionUnit;
            // A reference weight stored by SetNewReferenceWeight takes precedence over the
            // specification's own reference weight.
            ReferenceWeight = _newReferenceWeight ?? _specification.ReferenceWeight;

            // ConventionalWeight becomes a new Weight built from the reference weight's grams and
            // decimals, or null when the specification has no reference weight.
            ConventionalWeight = _specification.ReferenceWeight == null
                ? null
                : new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals);

            // A null specification tolerance leaves the current Tolerance unchanged rather than
            // clearing it.
            if (_specification.Tolerance != null)
            {
                Tolerance = _specification.Tolerance;
            }

            // Trailing '*' characters are trimmed before parsing, so a class string ending in '*'
            // parses to the same member as the string without it; a missing or unparsable string
            // resets the class to Unknown.
            if (_specification.WeightClassString != null && Enum.TryParse(_specification.WeightClassString.TrimEnd('*'), out WeightClass weightClass))
            {
                if (WeightClass != weightClass)
                {
                    WeightClass = weightClass;
                }
            }
            else
            {
                WeightClass = WeightClass.Unknown;
            }

            // Remarks is cleared through its field, so the change notification is raised by hand
            // on the next line.
            _remarks = "";
            RaisePropertyChanged("Remarks");
        }

        public override bool HasModifications
        {
            get
            {
                // Without a specification there is no baseline to compare against, so nothing
                // counts as modified.
                if (_specification == null)
                    return false;

                // The baseline is the same one ResetToDefaults applies, so a reset makes the
                // weight comparisons below return false.
                var specWeight = _newReferenceWeight ?? _specification.ReferenceWeight;

                // Weights are compared by gram value only, and a null on either side is not
                // treated as a change.
                if (ReferenceWeight != null && specWeight != null && ReferenceWeight.Gram != specWeight.Gram)
                    return true;

                // The conventional weight is compared against the reference baseline, because
                // ResetToDefaults copies it from the reference weight.
                if (ConventionalWeight != null && specWeight != null && ConventionalWeight.Gram != specWeight.Gram)
                    return true;

                // Tolerance counts only when both sides are non-null.
                if (Tolerance != null && _specification.Tolerance != null && Tolerance != _specification.Tolerance)
                    return true;

                if (_specification.WeightClassString != null && Enum.TryParse(_specification.WeightClassString.TrimEnd('*'), out WeightClass weightClass))
                {
                    if (WeightClass != weightClass)
                    {
                        return true;
                    }
                }
                else
                {
                    //WeightClass.Unknown is default for user based instruments and we need to compare it 
                    if (WeightClass != WeightClass.Unknown)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
