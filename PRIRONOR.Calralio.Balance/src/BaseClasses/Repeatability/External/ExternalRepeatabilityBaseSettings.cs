/*
 * Holds the editable settings of an external repeatability test and checks each weight against the
 * balance specification before storing it. The test weight, tare and tolerance setters reject more
 * than nine decimals and negative values, and reject values above Capacity1; the test weight and
 * tare are checked together as a sum. They throw ArgumentException or BalanceCapacityException and
 * leave the stored value unchanged. Every accepted change raises a property-changed notification.
 * Switching low-load mode reassigns the test weight and tolerance through those same setters.
 * HasModifications compares the current values with the specification values and the defaults that
 * ResetToDefaults restores.
 */
using System;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External
{

    public class ExternalRepeatabilityBaseSettings : RepeatabilityBaseSettings, IExternalRepeatabilityBaseSettings
    {

        #region Fields

        /// <summary>
        /// Starts at zero so that, until a tare is set, the TestWeight capacity check compares the
        /// test weight alone with Capacity1.
        /// </summary>
        protected Weight _tareWeight = new Weight(0);
        private WeightClass _weightClass;
        private bool _isUsingZeroReading;
        private bool _isTestAtLowLoad;

        #endregion

        #region Properties

        public WeightClass WeightClass
        {
            get { return _weightClass; }
            set
            {
                if (value != _weightClass)
                {
                    _weightClass = value;
                    RaisePropertyChanged("WeightClass");
                }
            }
        }

        /// <summary>
        /// The value is stored in the base class's SettingsTestWeight. Checks run in a fixed order:
        /// decimals, then zero or negative, then tare plus test weight above Capacity1. Example:
        /// with Capacity1 200 g and a tare of 50 g, a test weight of 160 g gives 210 g and throws,
        /// while 150 g gives exactly 200 g and is accepted. A value equal to the current one
        /// returns at once and skips every check.
        /// </summary>
        public override Weight TestWeight
        {
            get { return SettingsTestWeight; }
            set
            {
                if (value != SettingsTestWeight)
                {
                    // Nine decimals is the limit. The message states that limit converted into the
                    // current MeasurementUnit by DecimalsInUnit.
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, PRIRONOR.Calralio.Balance.Weighing.Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }
                    else if (value <= Weight.Zero)
                    {
                        throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                    }
                    else if (value + _tareWeight > Specification.Capacity1)
                    {
                        // The DSM device config hint is appended only when no test weight has been
                        // stored yet (the getter still returns null) and the specification defines
                        // a second range.
                        if (TestWeight == null && Specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(Specification.Unit)) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }
                        else
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(Specification.Unit)));
                        }

                    }
                    else
                    {
                        // This is reached only after every check has passed, so an exception
                        // leaves the previous test weight and sends no notification.
                        SettingsTestWeight = value;
                        RaisePropertyChanged("TestWeight");
                    }
                }
            }
        }

        /// <summary>
        /// Tare weight for external repeatability test, used after pretests are executed.
        /// (During pretests, weight is zero).
        /// </summary>
        public Weight TareWeight
        {
            get { return _tareWeight; }
            set
            {
                // Mirrors the TestWeight setter, but allows zero, which is the value
                // ResetToDefaults restores. The capacity sum uses SettingsTestWeight, so the sum
                // is the same whichever of the two values is changed.
                if (value != _tareWeight)
                {
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, PRIRONOR.Calralio.Balance.Weighing.Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }
                    else if (value < Weight.Zero)
                    {
                        throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
                    }
                    else if (value + SettingsTestWeight > Specification.Capacity1)
                    {
                        // As in TestWeight, the DSM config hint is added only when no tare has
                        // been stored yet and Capacity2 exists.
                        if (TareWeight == null && Specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(Specification.Unit)) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }
                        else
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(Specification.Unit)));
                        }
                    }
                    else
                    {
                        _tareWeight = value;
                        RaisePropertyChanged("TareWeight");
                    }
                }
            }
        }

        /// <summary>
        /// Tolerance is stored in the base class's ToleranceWeight. It is compared with Capacity1
        /// on its own, without the tare, and zero is accepted.
        /// </summary>
        public override Weight Tolerance
        {
            get { return ToleranceWeight; }
            set
            {
                if (value != ToleranceWeight)
                {
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, PRIRONOR.Calralio.Balance.Weighing.Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }
                    else if (value < Weight.Zero)
                    {
                        throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
                    }
                    else if (value > Specification.Capacity1)
                    {
                        if (Tolerance == null && Specification.Capacity2 != null)
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(Specification.Unit)) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        }
                        else
                        {
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + PRIRONOR.Calralio.Balance.Weighing.UnitMethods.LocaleInvariantAbbreviation(Specification.Unit)));
                        }
                    }
                    else
                    {
                        ToleranceWeight = value;
                        RaisePropertyChanged("Tolerance");
                    }
                }
            }
        }

        public bool IsUsingZeroReading
        {
            get { return _isUsingZeroReading; }
            set
            {
                if (value != _isUsingZeroReading)
                {
                    _isUsingZeroReading = value;
                    RaisePropertyChanged("IsUsingZeroReading");
                }
            }
        }


        public bool IsTestAtLowLoad
        {
            get { return _isTestAtLowLoad; }
            set
            {
                if (value != _isTestAtLowLoad)
                {
                    _isTestAtLowLoad = value;
                    RaisePropertyChanged("IsTestAtLowLoad");
                    // Switching low load on or off replaces both test weight and tolerance;
                    // fine-range values are used when the specification gives them, otherwise the
                    // normal reference values.
                    if (_isTestAtLowLoad)
                    {
                        // These assignments go through the validating setters, so a fine-range
                        // weight plus the current tare above Capacity1 throws. By that point the
                        // flag has already changed and its notification has been raised.
                        TestWeight = Specification.RepRefWtValueFineRange != null ? new Weight(Specification.RepRefWtValueFineRange.Value, Specification.Unit) : Specification.ReferenceWeight;
                        Tolerance = Specification.RepTolWtValuePlusFineRange != null ? new Weight(Specification.RepTolWtValuePlusFineRange.Value, Specification.Unit) : Specification.ToleranceWeight;
                    }
                    else
                    {
                        TestWeight = Specification.ReferenceWeight;
                        Tolerance = Specification.ToleranceWeight;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first setting that differs from its default, and false when there is
        /// no Specification. Weights are compared in grams, so the same mass shown in another unit
        /// is not a modification. A null test weight or tolerance is not counted.
        /// </summary>
        public override bool HasModifications
        {
            get
            {
                if (Specification == null)
                {
                    return false;
                }
                else if (TestWeight != null && TestWeight.Gram != Specification.ReferenceWeight.Gram)
                {
                    return true;
                }
                else if (Tolerance != null && Tolerance.Gram != Specification.ToleranceWeight.Gram)
                {
                    return true;
                }
                else if (NumberOfTestsRequested != Specification.Points)
                {
                    return true;
                }
                else if (TareWeight.Gram != 0)
                {
                    return true;
                }
                else if (IsUsingZeroReading == false)
                {
                    return true;
                }
                else if (NumberOfPretestsRequested != CalculateDefaultNumberOfPretests())
                {
                    return true;
                }
                else if (WeightClass != WeightClass.WorkingStandard)
                {
                    return true;
                }

                else if (IsTestAtLowLoad != false)
                {
                    return true;
                }
                
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Test weights D value for repeatability tests
        /// </summary>
        public decimal TestWeightD
        {
            get
            {
                // Uses the second range's division when Capacity2 exists and the test weight is
                // within it; otherwise it uses D1. Example: with Capacity2 100 g, a 50 g test
                // weight takes D2 and a 150 g test weight takes D1. The result is that division's
                // Decimals value.
                var ugd = Specification.Capacity2 != null && TestWeight <= Specification.Capacity2 ? Specification.D2 : Specification.D1;
                return ugd.Decimals;
            }

        }

        #endregion

        #region Methods

        public override void ResetToDefaults()
        {
            // Low load is switched off first, because its setter may overwrite the test weight and
            // tolerance. The tare is cleared before base.ResetToDefaults, so any test weight the
            // base reset assigns is checked against a zero tare. The pretest count is computed
            // last, after the other settings are restored.
            IsTestAtLowLoad = false;
            TareWeight = Weight.Zero;
            base.ResetToDefaults();
            WeightClass = WeightClass.WorkingStandard;
            IsUsingZeroReading = true;
            NumberOfPretestsRequested = CalculateDefaultNumberOfPretests();
            RaisePropertyChanged(this.Remarks);

        }

        /// <summary>
        /// Divides capacity by division, in grams, for each range and keeps the larger ratio. At
        /// one million or more it returns 2 pretests, otherwise 0. Example: 200 g with d = 0.0001 g
        /// gives 2,000,000 and returns 2; 200 g with d = 0.001 g gives 200,000 and returns 0.
        /// </summary>
        protected int CalculateDefaultNumberOfPretests() ///Conservative default
        {
            decimal decimals = Specification.Capacity1.Gram / Specification.D1.Gram;
            if (Specification.Capacity2 != null)
            {
                decimal dec2 = Specification.Capacity2.Gram / Specification.D2.Gram;
                if (dec2 > decimals)
                {
                    decimals = dec2;
                }
            }
            if (decimals >= 1000000)
            {
                return 2;
            }
            
            return 0;
        }

        public bool IsLowLoadAvailable()
        {
            return false;
        }



        #endregion
    }
}
