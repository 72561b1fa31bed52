/*
 * Holds the settings for an eccentricity adjustment and checks each value as it is set.
 * ResetToDefaults loads the reference weight, tolerance and point count from the base
 * specification and chooses the measurement unit. The TestWeight and Tolerance setters reject too
 * many decimals, a wrong sign, or values above the first capacity before storing them. Setting the
 * test weight also moves the center reference weight to the same value.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment
{
    public class EccentricityAdjustmentBaseSettings : EccentricityBaseSettings, IEccentricityAdjustmentBaseSettings
	{
        #region Public Methods  

        public override void ResetToDefaults()
        {
            // An unsupported display unit makes both display and measurement unit switch to the
            // specification's unit. Otherwise only the measurement unit follows the display unit.
            if (!DisplayUnit.IsSupported())
            {
                SetMeasurementUnit(BaseSpecification.Unit);
            }
            else
            {
                MeasurementUnit = DisplayUnit;
            }

            // The TestWeight setter below runs its checks on the specification's reference weight
            // and assigns ReferenceCenterWeight again with the same value.
            ReferenceCenterWeight = BaseSpecification.ReferenceWeight;
            TestWeight = BaseSpecification.ReferenceWeight;
            Tolerance = BaseSpecification.ToleranceWeight;
            NumberOfTestsRequested = BaseSpecification.Points;

            TargetWeightTolerance = 0.05m;
            BaseRemarks = "";
        }

        public void SetMeasurementUnit(Unit value)
        {
            DisplayUnit = value;
            MeasurementUnit = value;
        }

        #endregion

        #region Public Properties

        public Unit DisplayUnit
        {
            get
            {
                return _displayUnit;
            }
            protected set
            {
                // Assigning the same unit again raises no notification.
                if (value == _displayUnit)
                {
                    return;
                }

                _displayUnit = value;
                RaisePropertyChanged(nameof(DisplayUnit));
            }
        }

        public override Weight TestWeight
        {
            get
            {
                return base.TestWeight;
            }
            set
            {
                // Checks run in order: decimals, then sign, then capacity. A test weight above
                // Capacity1 gets the extra device-configuration hint only when no test weight was
                // set before and a second capacity exists.
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(
                        string.Format(Text.ArgumentExceptionMaxDecimals, 
                        Weight.DecimalsInUnit(9, MeasurementUnit))
                        );
                }

                if (value <= Weight.Zero)
                {
                    throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                }

                if (value > BaseSpecification.Capacity1)
                {
                    if (TestWeight == null && BaseSpecification.Capacity2 != null)
                    {
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, 
                            BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation())
                            + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                    }
                    else
                    {
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                            BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation()));
                    }
                }

                // The center reference is kept equal to the test weight.
                TestWeightBase = value;
                ReferenceCenterWeight = value;
                RaisePropertyChanged(nameof(TestWeight));
            }
        }

        public override Weight Tolerance
        {
            get
            {
                return base.Tolerance;
            }
            set
            {
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(
                        string.Format(Text.ArgumentExceptionMaxDecimals,
                        Weight.DecimalsInUnit(9, MeasurementUnit))
                        );
                }

                // Unlike TestWeight, a zero tolerance is accepted; only negative values are
                // rejected.
                if (value < Weight.Zero)
                {
                    throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
                }

                if (value > BaseSpecification.Capacity1)
                {
                    if (Tolerance == null && BaseSpecification.Capacity2 != null)
                    {
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, 
                            BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation())
                            + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                    }
                    else
                    {
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, 
                            BaseSpecification.Capacity1.ToString(BaseSpecification.Unit, true) + BaseSpecification.Unit.LocaleInvariantAbbreviation()));
                    }
                }

                ToleranceBase = value;
                RaisePropertyChanged(nameof(Tolerance));
            }
        }      

        #endregion

        #region Private Fields

        private Unit _displayUnit = Unit.None;

        #endregion                                
    }
}
