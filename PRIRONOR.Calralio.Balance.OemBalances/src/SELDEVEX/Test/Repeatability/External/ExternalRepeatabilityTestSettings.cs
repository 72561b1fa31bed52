/*
 * Holds the external repeatability test settings. The test weight and tolerance setters validate
 * against the SELDEVEX specification, HasModifications reports any difference from the defaults,
 * and ResetToDefaults restores them. The specification must be set before a non-null weight is
 * assigned. The test weight check also reads the current tare weight, so tare and test weight
 * depend on each other.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.External
{
    public class ExternalRepeatabilityTestSettings : ExternalRepeatabilityBaseSettings
    {
        /// <summary>
        /// <see cref="BaseClasses.Repeatability.RepeatabilityBaseSettings.TestWeight"/>
        /// </summary>
        public override Weighing.Weight TestWeight
        {
            get => SettingsTestWeight;
            set
            {
                // An unchanged value returns early without checks or notification, and null below
                // is stored unchecked.
                if (value == SettingsTestWeight)
                    return;

                if (value != null)
                {
                    if (value.Decimals > (int)Weighing.Weight.Resolution.HighResolution)
                    {

                        throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxDecimals, Weighing.Weight.DecimalsInUnit((int)Weighing.Weight.Resolution.HighResolution, MeasurementUnit)));

                    }

                    // Zero is rejected for the test weight, while the tolerance setter accepts
                    // zero.
                    if (value <= Weighing.Weight.Zero)
                        throw new ArgumentException(Properties.Text.ValueCannotBeZeroOrNegative);

                    // The test weight plus the tare must fit within Capacity1. For example, a 50 g
                    // tare and a 180 g test weight give 230 g, which a 220 g Capacity1 rejects.
                    if (value + _tareWeight > Specification.Capacity1)
                    {
                        // The configuration hint is added only when no test weight is stored yet
                        // and the specification has a second capacity.
                        if (TestWeight == null && Specification.Capacity2 != null)
                            throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Properties.Text.MakeSureRangesAreCorrectInDsmDeviceConfig);

                        throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionTareWeightPlusTestWeightCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }

                SettingsTestWeight = value;
                RaisePropertyChanged(nameof(TestWeight));
            }
        }
        /// <summary>
        /// <see cref="BaseClasses.Repeatability.RepeatabilityBaseSettings.Tolerance"/>
        /// </summary>
        public override Weighing.Weight Tolerance
        {
            get => ToleranceWeight;
            set
            {
                if (value == ToleranceWeight)
                    return;

                if (value != null)
                {
                    if (value.Decimals > (int)Weighing.Weight.Resolution.HighResolution)
                    {

                        throw new ArgumentException(string.Format(Properties.Text.ArgumentExceptionMaxDecimals, Weighing.Weight.DecimalsInUnit((int)Weighing.Weight.Resolution.HighResolution, MeasurementUnit)));

                    }

                    if (value < Weighing.Weight.Zero)
                        throw new ArgumentException(Properties.Text.ArgumentExceptionWeightCannotBeNegative);

                    // The tolerance alone is limited by Capacity1, without adding the tare.
                    if (value > Specification.Capacity1)
                    {
                        if (Tolerance == null && Specification.Capacity2 != null)
                            throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()) + Properties.Text.MakeSureRangesAreCorrectInDsmDeviceConfig);

                        throw new BalanceCapacityException(string.Format(Properties.Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, Specification.Capacity1.ToString(Specification.Unit, true) + Specification.Unit.LocaleInvariantAbbreviation()));
                    }
                }

                ToleranceWeight = value;
                RaisePropertyChanged(nameof(Tolerance));
            }
        }

        /// <summary>
        /// <see cref="BaseClasses.Repeatability.RepeatabilityBaseSettings.HasModifications"/>
        /// </summary>
        public override bool HasModifications
        {
            get
            {
                // Without a specification there is nothing to compare against, so no modification
                // is reported.
                if (Specification == null)
                    return false;

                // Weights are compared by Gram amount and only when both sides are non-null, so a
                // missing value never counts as a change.
                if (TestWeight != null && Specification.ReferenceWeight != null && TestWeight.Gram != Specification.ReferenceWeight.Gram)
                    return true;

                // The reference weight must also exist for a tolerance difference to count.
                if (Tolerance != null && Specification.ReferenceWeight != null && Specification.ToleranceWeight != null && Tolerance.Gram != Specification.ToleranceWeight.Gram)
                    return true;

                // The remaining checks mirror the values ResetToDefaults sets: specification
                // points, zero tare, zero reading on, default pretests, class E2 and no low-load
                // test.
                if (NumberOfTestsRequested != Specification.Points)
                    return true;

                if (TareWeight.Gram != 0)
                    return true;

                if (!IsUsingZeroReading)
                    return true;

                if (NumberOfPretestsRequested != CalculateDefaultNumberOfPretests())
                    return true;

                if (WeightClass != Weighing.WeightClass.E2)
                    return true;

                if(IsTestAtLowLoad)
                    return true;

                return false;
            }

        }

        /// <summary>
        /// <see cref="BaseClasses.ITestSettings.ResetToDefaults"/>
        /// </summary>
        public override void ResetToDefaults()
        {
            IsTestAtLowLoad = false;
            TareWeight = Weighing.Weight.Zero;
            _measurementUnit = Specification.Unit;

            // The reference weight is written past the setter, so it is restored even if it would
            // fail the decimal, zero or capacity checks; the notification is raised by hand.
            SettingsTestWeight = Specification.ReferenceWeight;
            RaisePropertyChanged(nameof(TestWeight));

            // The tolerance goes through its validating setter and can throw, leaving the later
            // settings unchanged.
            Tolerance = Specification.ToleranceWeight;
            NumberOfPretestsRequested = 0;
            NumberOfTestsRequested = Specification.Points;
            WeightClass = Weighing.WeightClass.E2;
            IsUsingZeroReading = true;
            // The default pretest count is computed last, after every other setting has been
            // restored.
            NumberOfPretestsRequested = CalculateDefaultNumberOfPretests();
        }
    }
}
