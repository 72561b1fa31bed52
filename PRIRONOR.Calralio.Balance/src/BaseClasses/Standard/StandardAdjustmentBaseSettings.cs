/*
 * Holds the editable settings for a standard balance adjustment, seeded from and checked against a
 * sensitivity specification. Assigning Specification resets the unit, reference weight, weight
 * class and conventional weight from it and clears the remarks. The weight setters read the
 * specification's capacity, so a specification must be assigned before they are used. Both weight
 * setters reject more than nine decimals, values of zero or below, and values above the first
 * capacity. The conventional weight must also be in range of the reference weight. Changed values
 * raise a change notification through the observable base class.
 */
using System;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Standard
{
    public class StandardAdjustmentBaseSettings : ObservableObject, IStandardAdjustmentBaseSettings
    {
        #region Variables

        protected Weight _referenceWeight;
        protected Weight _conventionalWeight;
        protected string _remarks;
        private string _weightClassString;

        private int _numberOfInternalWeights;

        private ISensitivitySpecification _specification;
        private Unit _measurementUnit = Unit.None;
        private bool _displayReady;

        #endregion

        #region Properties

        /// <summary>
        /// Assigning a specification at once overwrites unit, weights, weight class and remarks
        /// with its defaults through ResetToDefaults, so any earlier edits are lost.
        /// </summary>
        public ISensitivitySpecification Specification
        {
            get => _specification;
            set
            {
                _specification = value;
                ResetToDefaults();
            }
        }

        public int NumberOfInternalWeights
        {
            get => _numberOfInternalWeights;
            set
            {
                if (value == _numberOfInternalWeights)
                {
                    return;
                }

                _numberOfInternalWeights = value;

                RaisePropertyChanged("NumberOfInternalWeights");
            }
        }
        public Unit MeasurementUnit
        {
            get => _measurementUnit;
            set
            {
                if (value == _measurementUnit)
                {
                    return;
                }
                _measurementUnit = value;
                RaisePropertyChanged("MeasurementUnit");
            }
        }

        public string WeightClassString
        {
            get => _weightClassString;
            set
            {
                if (value == _weightClassString)
                {
                    return;
                }

                _weightClassString = value;
                RaisePropertyChanged("WeightClassString");
            }
        }

        public virtual Weight ReferenceWeight
        {
            get => _referenceWeight;
            set
            {
                // An equal value returns before validation, so reassigning the current weight
                // raises no notification and no exception.
                if (value == _referenceWeight)
                {
                    return;
                }

                // The error message converts the nine-decimal limit into the current
                // MeasurementUnit, so the unit should already be set when this check fails.
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                }

                if (value <= Weight.Zero)
                {
                    throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                }
                // Only Capacity1 bounds the weight, even when the specification also defines
                // Capacity2.
                if (value > _specification.Capacity1)
                {
                    // The extra hint about the configured ranges is added only while no reference
                    // weight has been stored yet and a second capacity exists.
                    if ((ReferenceWeight == null) && (_specification.Capacity2 != null))
                    {
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + (_specification.Unit.LocaleInvariantAbbreviation())) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                    }
                    throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + (_specification.Unit.LocaleInvariantAbbreviation())));
                }
                _referenceWeight = value;
                RaisePropertyChanged("ReferenceWeight");
            }
        }

        public virtual Weight ConventionalWeight
        {
            get => _conventionalWeight;
            set
            {
                // Null is refused here, so the only way to clear this weight is the direct field
                // write in ResetToDefaults.
                if (value == null)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionEmptyFieldNotAllowed, new object[0]));
                }
                if (value == _conventionalWeight)
                {
                    return;
                }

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
                    if ((ConventionalWeight == null) && (_specification.Capacity2 != null))
                    {
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + (_specification.Unit.LocaleInvariantAbbreviation())) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                    }
                    throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + (_specification.Unit.LocaleInvariantAbbreviation())));
                }
                // The tolerance is one tenth of the reference weight's grams, so a 200 g reference
                // passes a 20 g tolerance to IsInRange. ReferenceWeight must already be set,
                // because its Gram value is read here.
                if ((!value.IsInRange(ReferenceWeight, new Weight(ReferenceWeight.Gram * 0.1m))))
                {
                    throw new BalanceCapacityException(string.Format(Text.ValueMustNotBeEmptyand, _specification.Capacity1 + (_specification.Unit.LocaleInvariantAbbreviation())));
                }
                _conventionalWeight = value;
                RaisePropertyChanged("ConventionalWeight");
            }
        }

        public string Remarks
        {
            get => _remarks;
            set
            {
                // A null, empty or single-space string is rejected before the equality check, so
                // such a value always throws, even if it matches the stored remarks.
                if ((string.IsNullOrEmpty(value)) || (value == " "))
                {
                    throw new ArgumentException(Text.ArgumentExceptionNotEmptyOrSpace);
                }
                if (value.Length > 300)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 300));
                }
                if (value == _remarks)
                {
                    return;
                }

                _remarks = value;
                RaisePropertyChanged("Remarks");

            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The steps run in this order because the reference weight must exist before the
        /// conventional weight's range check, and the unit must be set before any decimal-limit
        /// message is built.
        /// </summary>
        public virtual void ResetToDefaults()
        {
            ResetMeasurementUnitToDefault();

            ReferenceWeight = _specification.ReferenceWeight;
            WeightClassString = _specification.WeightClassString;
            // A weight class containing an asterisk has no default conventional weight. The field
            // is cleared directly because the setter refuses null.
            if (_specification.WeightClassString.Contains("*"))
            {
                _conventionalWeight = null;
                RaisePropertyChanged("ConventionalWeight");
            }
            else
            {
                // Otherwise the conventional weight starts equal to the specification's conventional
                // weight, with the same decimals.
                ConventionalWeight = new Weight(_specification.ConventionalWeight.Gram, _specification.ConventionalWeight.Decimals);
            }

            // Remarks are cleared through the field because the Remarks setter rejects an empty
            // string.
            _remarks = "";
            RaisePropertyChanged("Remarks");
        }

        public virtual void ResetMeasurementUnitToDefault()
        {
            MeasurementUnit = _specification.Unit;
        }

        /// <summary>
        /// Only the conventional weight is compared. A null conventional weight counts as
        /// unmodified, and so do changes to the unit, the reference weight or the remarks.
        /// </summary>
        public virtual bool HasModifications
        {
            get
            {
                // For asterisk classes the baseline is the current reference weight; otherwise it
                // is the specification's conventional weight, compared in grams.
                if (_specification.WeightClassString.Contains("*"))
                {
                    if ((ConventionalWeight != null) && (ConventionalWeight.Gram != ReferenceWeight.Gram))
                    {
                        return true;
                    }
                }
                else if ((ConventionalWeight != null) && (ConventionalWeight.Gram != _specification.ConventionalWeight.Gram))
                {
                    return true;
                }
                return false;
            }
        }

        public bool DisplayReady
        {
            get => _displayReady;
            set
            {
                // No equality check is made, so every assignment raises a notification, even when
                // the value is unchanged.
                _displayReady = value;
                RaisePropertyChanged("DisplayReady");
            }
        }

        #endregion
    }
}
