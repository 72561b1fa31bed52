/*
 * Holds the adjustment settings for the user-run external sensitivity adjustment: reference weight
 * validation and the default/modification logic mirror the service-side settings class. In
 * addition, SetNewReferenceWeight accepts a new reference weight, rounds it to the specification's
 * decimals and remembers it as the baseline. ResetToDefaults and HasModifications then treat that
 * remembered weight as the default instead of the specification's value. The specification must be
 * set before non-null weights are assigned, because the setter reads its capacities. Only
 * ReferenceWeight is overridden here, so ConventionalWeight uses the inherited property.
 */
using System;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalSensitivityAdjustmentSettings : Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings
    {
        public override ISensitivitySpecification Specification { set { _specification = value; } }

        public override Weight ReferenceWeight
        {
            get { return _referenceWeight; }
            set
            {
                // An equal value by Weight's == operator returns without validation or
                // notification.
                if (value == _referenceWeight) return;

                // Null bypasses validation and clears the field.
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

                    // Values above Capacity1 are rejected; the configuration hint is added only on
                    // the first assignment when a second capacity exists.
                    if (value > _specification.Capacity1)
                    {
                        if (ReferenceWeight == null && _specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
                    }

                    // The minimum is 30 % of Capacity1, for example 60 g when Capacity1 is 200 g.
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

        public override void ResetToDefaults()
        {
            // The unit comes first so that the weights assigned afterwards are validated and
            // displayed in it.
            MeasurementUnit = _definitionUnit == Unit.Default ? _specification.Unit : _definitionUnit;
            // A weight stored by SetNewReferenceWeight wins over the specification's reference
            // weight.
            ReferenceWeight = _newReferenceWeight ?? _specification.ReferenceWeight;

            // The null test is on the specification's reference weight, while the copy is taken
            // from ReferenceWeight as just assigned.
            ConventionalWeight = _specification.ReferenceWeight == null
                ? null
                : new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals);

            // Tolerance is only overwritten when the specification supplies one.
            if (_specification.Tolerance != null)
            {
                Tolerance = _specification.Tolerance;
            }

            // A trailing '*' is trimmed before parsing; an absent or unparsable string sets the
            // class to Unknown.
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

            // The field is cleared directly, so the notification is raised explicitly.
            _remarks = "";
            RaisePropertyChanged("Remarks");
        }

        public override bool HasModifications
        {
            get
            {
                if (_specification == null)
                    return false;

                // Uses the same baseline as ResetToDefaults, so a freshly reset settings object
                // reports no modifications.
                var specWeight = _newReferenceWeight ?? _specification.ReferenceWeight;

                // Only gram values are compared, and a null on either side counts as unchanged.
                if (ReferenceWeight != null && specWeight != null && ReferenceWeight.Gram != specWeight.Gram)
                    return true;

                if (ConventionalWeight != null && specWeight != null && ConventionalWeight.Gram != specWeight.Gram)
                    return true;

                // Tolerance is compared only when both sides are non-null.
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

        /// <summary>
        /// Null input is ignored; otherwise the weight is rounded, validated, remembered as the new
        /// baseline and copied into ConventionalWeight.
        /// </summary>
        public override void SetNewReferenceWeight(Weight newReferenceWeight)
        {
            if (newReferenceWeight != null)
            {
                //round reference weight to number of decimals defined in specification
                var newValue = new Weight(newReferenceWeight.Gram, _specification.ReferenceWeight != null ? _specification.ReferenceWeight.Decimals : newReferenceWeight.Decimals).RoundedValue;
                // For example, 100.004 g with two specification decimals is rounded to 100.00 g
                // before being wrapped in a new Weight.
                Weight weight = new Weight(newValue);

                // Assigning through the validating setter first means an out-of-range weight
                // throws before _newReferenceWeight is changed.
                ReferenceWeight = weight;
                // Remembering the weight makes later ResetToDefaults calls and HasModifications
                // use it as the default.
                _newReferenceWeight = weight;
                ConventionalWeight = new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals);
            }
        }
    }
}
