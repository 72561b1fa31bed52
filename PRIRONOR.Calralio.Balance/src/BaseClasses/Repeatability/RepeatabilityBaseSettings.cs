/*
 * Holds the editable settings of a repeatability test, seeded from a specification. Assigning
 * Specification resets every setting to that specification's defaults, so it must be set before
 * anything reads TestWeight limits or HasModifications. Each setter checks its range and raises a
 * change notification only when the value actually differs. HasModifications compares the current
 * values against the specification.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    public class RepeatabilityBaseSettings : TestBaseSettings, IRepeatabilityBaseSettings
    {
        private IRepeatabilitySpecification _specification;

        protected Unit _measurementUnit = Unit.None;

        protected Weight SettingsTestWeight;
        protected Weight ToleranceWeight;
        protected int NumOfTestsRequested;
        protected int NumOfPretestsRequested;

        private string _remarks;

        /// <summary>
        /// Repeatability test specification
        /// </summary>
        public IRepeatabilitySpecification Specification
        {
            get { return _specification; }
            set
            {
                _specification = value;
                // A non-null specification is needed here, because ResetToDefaults reads its
                // members straight away.
                ResetToDefaults();
            }
        }

        public Unit MeasurementUnit
        {
            get { return _measurementUnit; }
            // The setter is private, so the unit changes only when ResetToDefaults copies it from
            // the specification.
            private set
            {
                if (value != _measurementUnit)
                {
                    _measurementUnit = value;
                    RaisePropertyChanged();
                }
            }
        }

        public virtual Weight TestWeight
        {
            get { return SettingsTestWeight; }
            set
            {
                if (value != SettingsTestWeight)
                {
                    // The decimals check runs before the sign check, and both run before the
                    // capacity check. A failing value leaves the stored weight untouched.
                    if (value.Decimals > 9) throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    if (value < Weight.Zero) throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);

                    if (value > Specification.Capacity1)
                    {
                        // TestWeight is still the previous value at this point. A null value means
                        // this is the first assignment, which normally comes from ResetToDefaults.
                        // When a second capacity exists, the message also gets a hint about range
                        // configuration.
                        if (TestWeight == null && Specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, $"{Specification.Capacity1}{Specification.Unit.LocaleInvariantAbbreviation()}") + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }

                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, $"{Specification.Capacity1}{Specification.Unit.LocaleInvariantAbbreviation()}"));
                    }

                    SettingsTestWeight = value;
                    RaisePropertyChanged();
                }
            }
        }

        public virtual Weight Tolerance
        {
            get { return ToleranceWeight; }
            set
            {
                if (value != ToleranceWeight)
                {
                    ToleranceWeight = value;
                    RaisePropertyChanged();
                }
            }
        }

        public virtual int NumberOfTestsRequested
        {
            get { return NumOfTestsRequested; }
            set
            {
                if (value != NumOfTestsRequested)
                {
                    // The accepted range is 2 to 10 inclusive. ResetToDefaults assigns
                    // Specification.Points here, so a specification outside that range makes the
                    // reset throw.
                    if (value < 2 || value > 10) throw new ArgumentException(Text.ArgumentExceptionNumberOfTests);

                    NumOfTestsRequested = value;
                    RaisePropertyChanged();
                }
            }
        }

        public virtual int NumberOfPretestsRequested
        {
            get { return NumOfPretestsRequested; }
            set
            {
                if (value != NumOfPretestsRequested)
                {
                    // The accepted range is 0 to 5 inclusive.
                    if (value < 0 || value > 5) throw new ArgumentException(Text.ArgumentExceptionNumberOfPretests);

                    NumOfPretestsRequested = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                // Only null, empty and a single space are rejected, so other all-whitespace
                // strings such as two spaces pass. The length limit is 300 characters inclusive.
                if (string.IsNullOrEmpty(value) || value == " ") throw new ArgumentException(Text.ArgumentExceptionNotEmptyOrSpace);
                if (value.Length > 300) throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 300));
                if (value != _remarks)
                {
                    _remarks = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// MeasurementUnit is set first so that a decimals error from TestWeight is formatted with
        /// the specification's unit.
        /// </summary>
        public virtual void ResetToDefaults()
        {
            MeasurementUnit = Specification.Unit;
            TestWeight = Specification.ReferenceWeight;
            Tolerance = Specification.ToleranceWeight;

            NumberOfPretestsRequested = 0;
            NumberOfTestsRequested = Specification.Points;
            // _remarks is written directly because the Remarks setter rejects an empty string.
            // This also means no change notification is raised for it.
            _remarks = "";
        }

        public virtual bool HasModifications
        {
            get
            {
                // Weights are compared by Gram, so the same mass held in a different form counts
                // as unchanged. A null TestWeight or Tolerance also counts as unchanged, and
                // Remarks is not considered at all.
                if (MeasurementUnit != Specification.Unit) return true;
                if (TestWeight != null && TestWeight.Gram != Specification.ReferenceWeight.Gram) return true;
                if (Tolerance != null && Tolerance.Gram != Specification.ToleranceWeight.Gram) { return true; }
                if (NumberOfPretestsRequested != 0) return true;
                if (NumberOfTestsRequested != Specification.Points) return true;

                return false;
            }
        }
    }
}
