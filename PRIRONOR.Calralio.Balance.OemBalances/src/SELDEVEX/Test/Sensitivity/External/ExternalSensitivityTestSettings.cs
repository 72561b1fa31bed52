/*
 * Holds the editable settings of the SELDEVEX external sensitivity test and checks them against
 * the balance specification. The reference weight and tolerance setters reject more than nine
 * decimals, zero or negative values, and values above Capacity1. They raise a change notice only
 * when the value actually changes. ResetToDefaults copies unit, reference weight, tolerance and
 * weight class from Specification, and HasModifications compares the current values with those
 * same fields.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Sensitivity.External
{
    using System;
    using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Specification;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;
    using Properties;
    using PRIRONOR.Calralio.Balance.Properties;
    using Text = PRIRONOR.Calralio.Balance.Properties.Text;

    /// <summary>
    /// ExternalSensitivityTestSettings.
    /// </summary>
    public class ExternalSensitivityTestSettings : SensitivityTestBaseSettings
    {
        public override Weight ReferenceWeight
        {
            get
            {
                return _referenceWeight;
            }

            set
            {
                // An equal value returns early, so no validation runs and no change notice is
                // raised.
                if (value == _referenceWeight)
                {
                    return;
                }

                // Null skips validation and clears the value.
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

                    // A value above Capacity1 is refused. When no reference weight is set yet and
                    // Capacity2 exists, the message also gets the hint to check the configured
                    // ranges.
                    if (value > Specification.Capacity1)
                    {
                        if (ReferenceWeight == null && Specification.Capacity2 != null)
                        {
                            throw new Calralio.Balance.BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new Calralio.Balance.BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }
                
                _referenceWeight = value;
                RaisePropertyChanged("ReferenceWeight");
            }
        }


        public override Weight Tolerance
        {
            get { return _tolerance; }

            set
            {
                if (value == _tolerance)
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

                    // Same capacity rule as ReferenceWeight: a value above Capacity1 is rejected,
                    // and the ranges hint is added while no tolerance is set and Capacity2 exists.
                    if (value > Specification.Capacity1)
                    {
                        if (Tolerance == null && Specification.Capacity2 != null)
                        {
                            throw new Calralio.Balance.BalanceCapacityException(string.Format(Text.ToleranceExceedBalanceCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new Calralio.Balance.BalanceCapacityException(string.Format(Text.ToleranceExceedBalanceCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }

                _tolerance = value;
                RaisePropertyChanged("Tolerance");
            }
        }

        /// <summary>
        /// Reset settings to defaults.
        /// </summary>
        public override void ResetToDefaults()
        {
            MeasurementUnit = Specification.Unit;
            // Goes through the validating setter, so a specification reference weight above
            // Capacity1 or with too many decimals throws here. The conventional weight then copies
            // its grams and decimals.
            ReferenceWeight = Specification.ReferenceWeight;
            if (ReferenceWeight != null)
            {
                ConventionalWeight = new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals);
            }

            // Written straight to the field, bypassing the setter's checks, so the change notice
            // is raised by hand.
            _tolerance = Specification.Tolerance;
            RaisePropertyChanged("Tolerance");
            WeightClass specificationWeightClass;
            // Trailing asterisks are trimmed before parsing, and a null or unparsable class string
            // leaves the class Unknown.
            if (Enum.TryParse(Specification.WeightClassString?.TrimEnd('*'), out specificationWeightClass))
            {
                if (WeightClass != specificationWeightClass)
                {
                    WeightClass = specificationWeightClass;
                }
            }
            else
            {
                WeightClass = WeightClass.Unknown;
            }

            RaisePropertyChanged("Remarks");
        }

        /// <summary>
        /// Gets if settings currently has been modified since last time ResetToDefaults was invoked.
        /// </summary>
        public override bool HasModifications
        {
            get
            {
                // Without a specification nothing can differ, so it reports no modifications.
                if (Specification == null)
                {
                    return false;
                }

                // Weights are compared in grams, so the same mass held in another unit or
                // precision is not a change. A null on either side skips the check.
                if (ReferenceWeight != null && Specification.ReferenceWeight != null && ReferenceWeight.Gram != Specification.ReferenceWeight.Gram)
                {
                    return true;
                }

                if (ConventionalWeight != null && Specification.ReferenceWeight != null && ConventionalWeight.Gram != Specification.ReferenceWeight.Gram)
                {
                    return true;
                }

                if (Tolerance != null && Specification.Tolerance != null && Tolerance != Specification.Tolerance)
                {
                    return true;
                }

                // A tolerance entered when the specification has none counts as a change. The
                // reverse case, a null tolerance against a specified one, does not.
                if (Specification.Tolerance == null && Tolerance != null)
                {
                    return true;
                }

                WeightClass specificationWeightClass;
                // Mirrors ResetToDefaults: a missing or unparsable class string is expected to
                // leave Unknown, so any other class counts as a change.
                if (Specification.WeightClassString != null && Enum.TryParse(Specification.WeightClassString.TrimEnd('*'), out specificationWeightClass))
                {
                    if (WeightClass != specificationWeightClass)
                    {
                        return true;
                    }
                }
                else
                {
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
