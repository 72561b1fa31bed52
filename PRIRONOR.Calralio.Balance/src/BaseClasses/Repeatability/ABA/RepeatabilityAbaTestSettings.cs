using System;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using System.Runtime.Serialization;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA
{
    [DataContract(IsReference = true)]
    public class RepeatabilityAbaTestSettings : RepeatabilityBaseSettings, IRepeatabilityAbaTestSettings
    {
        /// <summary>
        /// Overridable so device variants can choose another auto start default; ResetToDefaults
        /// and HasModifications both use it.
        /// </summary>
        protected virtual EAutoStart AutoStartSelectionDefaultValue { get { return EAutoStart.Active; } }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>The 'method' to use for the test.</value>
        public EMethod MethodSelection
        {
            get { return _method; }
            set { if (value != _method) { _method = value; RaisePropertyChanged(nameof(MethodSelection)); } }
        }

        /// <summary>
        /// Gets or sets the auto start selection. This value only controls the behaviour of the 'repeatability' on the Orma device.
        /// </summary>
        /// <value>The 'auto start' selection.</value>
        public EAutoStart AutoStartSelection
        {
            get { return _autoStart; }
            set { if (value != _autoStart) { _autoStart = value; RaisePropertyChanged(nameof(AutoStartSelection)); } }
        }

        /// <summary>
        /// Gets or sets the stabilization time. This value only controls the behaviour of the 'repeatability' on the Orma device.
        /// </summary>
        /// <value>The 'stabilization time'.</value>
        /// <exception cref="System.ArgumentException">Thrown when <c>value</c> is not within the range of 1s to 60s.</exception>
        public Int32 StabilizationTime
        {
            get
            {
                return _stabilizationTime;
            }
            set
            {
                // The range is inclusive, 1 to 60; rejected values leave the stored time
                // unchanged.
                if (value < 1 || value > 60)
                    throw new ArgumentException(Text.ValueMusBeWithin1to60sec);
                if (value != _stabilizationTime)
                {
                    _stabilizationTime = value;
                    RaisePropertyChanged(nameof(StabilizationTime));
                }
            }
        }

        /// <summary>
        /// Gets or sets the test weight selection.
        /// </summary>
        /// <value>The 'weight'.</value>
        /// <exception cref="BalanceCapacityException">Thrown when the weight exceeds the balance's capacity. Make sure to use the 'balance configuration'.</exception>
        /// <exception cref="T:System.ArgumentException">Thrown when <c>value</c> is less than or equal zero or exceeds 9 decimals.</exception>
        public override Weight TestWeight
        {
            get
            {
                return SettingsTestWeight;
            }
            set
            {
                // An equal value is ignored without validation, and assigning null throws on the
                // Decimals check below.
                if (value != SettingsTestWeight)
                {
                    // More than nine decimals is rejected; the message gives that limit in the
                    // current measurement unit.
                    if (value.Decimals > 9)
                        throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    if (value <= Weight.Zero)
                        throw new ArgumentException(Text.ArgumentExceptionValueMustBeGreaterThanZero);
                    // Only the first capacity bounds the weight, even on a balance with a second
                    // range.
                    if (value > Specification.Capacity1)
                    {
                        // The hint about checking device ranges is added only on a first
                        // assignment of a balance with two ranges.
                        if (TestWeight == null && Specification.Capacity2 != null)
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                    SettingsTestWeight = value;
                    RaisePropertyChanged(nameof(TestWeight));
                }
            }
        }

        /// <summary>
        /// Gets or sets the tolerance weight selection.
        /// </summary>
        /// <value>The 'weight'.</value>
        /// <exception cref="BalanceCapacityException">Thrown when the weight exceeds the balance's capacity. Make sure to use the 'balance configuration'.</exception>
        /// <exception cref="T:System.ArgumentException">Thrown when <c>value</c> is less than or equal zero or exceeds 9 decimals.</exception>
        public override Weight Tolerance
        {
            get
            {
                return ToleranceWeight;
            }
            set
            {
                if (value != ToleranceWeight)
                {
                    if (value.Decimals > 9)
                        throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    if (value <= Weight.Zero)
                        throw new ArgumentException(Text.ArgumentExceptionValueMustBeGreaterThanZero);
                    // Tolerance uses the same rules as the test weight: positive, at most nine
                    // decimals, within the first capacity.
                    if (value > Specification.Capacity1)
                    {
                        if (Tolerance == null && Specification.Capacity2 != null)
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                    ToleranceWeight = value;
                    RaisePropertyChanged(nameof(Tolerance));
                }
            }
        }
        /// <summary>
        /// Gets or sets the tolerance(ABA) weight selection.
        /// </summary>
        /// <value>The 'weight'.</value>
        /// <exception cref="BalanceCapacityException">Thrown when the weight exceeds the balance's capacity. Make sure to use the 'balance configuration'.</exception>
        /// <exception cref="T:System.ArgumentException">Thrown when <c>value</c> is less than or equal zero or exceeds 9 decimals.</exception>
        public Weight ToleranceAba
        {
            get
            {
                return _toleranceAba;
            }
            set
            {
                // The ABA tolerance is validated the same way but stored in its own serialized
                // field.
                if (value != _toleranceAba)
                {
                    if (value.Decimals > 9)
                        throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    if (value <= Weight.Zero)
                        throw new ArgumentException(Text.ArgumentExceptionValueMustBeGreaterThanZero);
                    if (value > Specification.Capacity1)
                    {
                        if (ToleranceAba == null && Specification.Capacity2 != null)
                            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                        throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                    _toleranceAba = value;
                    RaisePropertyChanged(nameof(ToleranceAba));
                }
            }
        }

        /// <summary>
        /// Gets the depending -D Value
        /// </summary>
        public Decimal TestWeightD
        {
            get
            {
                Weight updatedD;
                // Up to the second capacity the D2 resolution applies, above it D1; with no second
                // range D1 is always used.
                if (Specification.Capacity2 != null && TestWeight <= Specification.Capacity2)
                    updatedD = Specification.D2;
                else
                    updatedD = Specification.D1;

                return updatedD.Decimals;
            }
        }

        private EMethod _method;
        private EAutoStart _autoStart;
        private Int32 _stabilizationTime;
        [DataMember]
        private Weight _toleranceAba;

        /// <summary>
        /// Will reset any deviations to the <see cref="T:IDevice.Specification" />'s values.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This operation is especially useful when the <see cref="T:IDevice" />'s <see cref="T:IDevice.Specification" /> did get a <see cref="T:IMeasurementUnitSpecification.SetDefault">SetDefault</see> call.
        /// </para>
        /// </remarks>
        public override void ResetToDefaults()
        {
            base.ResetToDefaults();
            // These defaults of 0 pretests and 5 tests must match the constants compared in
            // HasModifications.
            NumberOfPretestsRequested = 0;
            NumberOfTestsRequested = 5;
            // Specification must be an ABA specification here, otherwise the cast throws
            // InvalidCastException.
            ToleranceAba = ((IRepeatabilityAbaSpecification)Specification).ToleranceWeightAba;
            StabilizationTime = ((IRepeatabilityAbaSpecification)Specification).StabilizationTime;
            MethodSelection = EMethod.Aba;
            AutoStartSelection = AutoStartSelectionDefaultValue;
        }

        /// <summary>
        /// Returns a value indicating whether any values deviate from the <see cref="T:PRIRONOR.Calralio.Balance.Device.IDevice.Specification" />'s default values.
        /// </summary>
        /// <value>
        /// <c>true</c> if any values have been modified from the <see cref="T:PRIRONOR.Calralio.Balance.Device.IDevice.Specification" />'s values otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// <para>
        /// This operation is especially useful for a call to the <see cref="T:PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.BaseTestSettings.ResetToDefaults" /> method.
        /// </para>
        /// </remarks>
        public override bool HasModifications
        {
            get
            {
                // Test weights are compared in grams, so the same mass held in another unit does
                // not count as a change.
                if (this.TestWeight?.Gram != this.Specification?.ReferenceWeight.Gram)
                    return true;
                if (this.Tolerance != this.Specification?.ToleranceWeight)
                    return true;
                if (this.ToleranceAba != ((IRepeatabilityAbaSpecification)this.Specification)?.ToleranceWeightAba)
                    return true;
                if (this.StabilizationTime != ((IRepeatabilityAbaSpecification)this.Specification)?.StabilizationTime)
                    return true;
                if (this.NumberOfPretestsRequested != 0)
                    return true;
                if (this.NumberOfTestsRequested != 5)
                    return true;
                if (this.MethodSelection != EMethod.Aba)
                    return true;
                if (this.AutoStartSelection !=AutoStartSelectionDefaultValue)
                    return true;
                // A changed display unit alone also counts as a modification.
                if (this.MeasurementUnit != this.Specification?.Unit)
                    return true;
                return false;
            }
        }
    }
}
