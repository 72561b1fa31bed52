/*
 * Holds the user-editable settings of an eccentricity test: test weight, tolerance, number of test
 * points, remarks and the measurement unit. Assigning Specification stores it and calls
 * ResetToDefaults, which copies the defaults from that specification. The capacity checks in the
 * setters dereference the stored specification, so it has to be assigned before they are used.
 * Each setter validates its value, returns early when the value is unchanged and raises
 * PropertyChanged only on a real change. HasModifications compares the current values with the
 * specification, and TestWeightD picks the display decimals from the balance range that holds the
 * test weight.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    public class EccentricityBaseSettings : TestBaseSettings, IEccentricityBaseSettings
    {
        protected Weight TestWeightBase;
        protected Weight ToleranceBase;

        /// <summary>
        /// Copied into TargetWeightTolerance by ResetToDefaults.
        /// </summary>
        protected const decimal FirstCenterTargetWeightTolerance = 0.05M;

        private int _numberOfTestsRequested;

        protected string BaseRemarks;

        private Unit _measurementUnit = Unit.None;

        protected IEccentricitySpecification BaseSpecification;

        /// <summary>
        /// Write-only: setting it is the one way to load defaults, and it discards any earlier
        /// edits.
        /// </summary>
        public IEccentricitySpecification Specification

        {
            set
            {
                BaseSpecification = value;
                ResetToDefaults();
            }
        }

#region properties

        public Unit MeasurementUnit
        {
            get { return _measurementUnit; }
            protected set
            {
                if (value == _measurementUnit)
                {
                    return;
                }

                _measurementUnit = value;
                RaisePropertyChanged(nameof(MeasurementUnit));
            }
        }

        public Weight ReferenceCenterWeight { get; set; }
        

        /// <summary>
        /// Setting it also moves ReferenceCenterWeight to the same value. A value equal to the
        /// current one returns before validation.
        /// </summary>
        public virtual Weight TestWeight
        {
            get { return TestWeightBase; }
            set
            {
                if (value == TestWeightBase)
                {
                    return;
                }

                // Rejects more than nine decimals, values of zero or below, and values above the
                // first capacity.
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                }

                if (value <= Weight.Zero)
                {
                    throw new ArgumentException(Properties.Text.ValueCannotBeZeroOrNegative);
                }

                if (value > BaseSpecification.Capacity1)
                {
                    // A null TestWeight means this is the first assignment, normally from
                    // ResetToDefaults. If the balance also has a second capacity, the message adds
                    // a hint to check the ranges in the device configuration.
                    if (TestWeight == null && BaseSpecification.Capacity2 != null)
                    {
                        throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionWeightCannotExceedCapacity, 
                                                                          BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation()) 
                                                                         + Properties.Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                    }

                    throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionWeightCannotExceedCapacity, 
                                                                     BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation()));
                }

                TestWeightBase = value;
                ReferenceCenterWeight = value;
                RaisePropertyChanged(nameof(TestWeight));
            }
        }

        /// <summary>
        /// Validated like TestWeight, except that zero is allowed and only negative values are
        /// rejected.
        /// </summary>
        public virtual Weight Tolerance
        {
            get { return ToleranceBase; }
            set
            {
                if (value == ToleranceBase)
                {
                    return;
                }

                if (value.Decimals > 9)
                {
                    throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                }

                if (value < Weight.Zero)
                {
                    throw new ArgumentException(Properties.Text.ArgumentExceptionWeightCannotBeNegative);
                }

                if (value > BaseSpecification.Capacity1)
                {
                    // As with TestWeight, the configuration hint is only added on the first
                    // assignment when a second capacity exists.
                    if (Tolerance == null && BaseSpecification.Capacity2 != null)
                    {
                        throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, 
                                                                          BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation()) 
                                                                         + Properties.Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                    }

                    throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionToleranceCannotExceedCapacity,
                                                                     BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation()));
                }

                ToleranceBase = value;
                RaisePropertyChanged(nameof(Tolerance));
            }
        }
        /// <summary>
        /// Accepts 2 to 10 inclusive. ResetToDefaults copies the specification's Points through
        /// this setter, so a specification outside that range makes the reset throw.
        /// </summary>
        public int NumberOfTestsRequested
        {
            get { return _numberOfTestsRequested; }
            set
            {
                if (value == _numberOfTestsRequested)
                {
                    return;
                }

                if (value < 2 || value > 10)
                {
                    throw new ArgumentException(Properties.Text.ArgumentExceptionNumberOfTests);
                }

                _numberOfTestsRequested = value;
                RaisePropertyChanged(nameof(NumberOfTestsRequested));
            }
        }

        public string Remarks
        {
            get { return BaseRemarks; }
            set
            {
                // Null, empty and a single space are rejected; other whitespace, such as two
                // spaces, passes.
                if (string.IsNullOrEmpty(value) || value == " ")
                {
                    throw new ArgumentException(Properties.Text.ArgumentExceptionNotEmptyOrSpace);
                }

                if (value.Length > 300)
                {
                    throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxCharacters, 300));
                }

                // Validation runs before the equality check, so even re-assigning the current text
                // must pass it.
                if (value != BaseRemarks)
                {
                    BaseRemarks = value;
                    RaisePropertyChanged(nameof(Remarks));
                }
            }
        }
        
        /// <summary>
        /// Without a specification nothing counts as modified. A null TestWeight or Tolerance is
        /// not compared. Weights are compared in grams, so the same mass in another unit is not a
        /// change.
        /// </summary>
        public virtual bool HasModifications
        {
            get
            {
                if (BaseSpecification == null)
                {
                    return false;
                }

                if (TestWeight != null && TestWeight.Gram != BaseSpecification.ReferenceWeight.Gram)
                {
                    return true;
                }

                if (Tolerance != null && Tolerance.Gram != BaseSpecification.ToleranceWeight.Gram)
                {
                    return true;
                }
                
                if (NumberOfTestsRequested != BaseSpecification.Points)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Example: with a second capacity present and the test weight at or below it, D2's
        /// decimals are used; otherwise, including balances with one range, D1's decimals.
        /// </summary>
        public decimal TestWeightD => (decimal)(BaseSpecification.Capacity2 != null && TestWeight <= BaseSpecification.Capacity2 
                                                                                    ? BaseSpecification.D2.Decimals 
                                                                                    : BaseSpecification.D1.Decimals);

        public Decimal TargetWeightTolerance { get; set; }

#endregion properties


        public virtual void ResetToDefaults()
        {
            // The unit is set first because the decimals error messages of the TestWeight and
            // Tolerance setters are formatted in MeasurementUnit.
            MeasurementUnit = BaseSpecification.Unit;
            // Set explicitly because the TestWeight setter returns early and leaves
            // ReferenceCenterWeight unchanged when the test weight already equals the
            // specification's value.
            ReferenceCenterWeight = BaseSpecification.ReferenceWeight;
            TestWeight = BaseSpecification.ReferenceWeight;
            Tolerance = BaseSpecification.ToleranceWeight;
            NumberOfTestsRequested = BaseSpecification.Points;
            TargetWeightTolerance = FirstCenterTargetWeightTolerance;

            // Written to the field directly, because the Remarks setter rejects an empty string;
            // the change event is then raised by hand.
            BaseRemarks = "";
            RaisePropertyChanged(nameof(Remarks));
        }

        public EccentricityBaseSettings()
        {
        }
    }
}
