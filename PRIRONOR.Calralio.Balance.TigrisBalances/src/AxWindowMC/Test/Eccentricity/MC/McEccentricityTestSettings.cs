/*
 * Validates the test weight and the tolerance before storing them in backing fields. It rejects
 * values with more than nine decimals, a test weight that is zero or negative, a negative
 * tolerance, and values above the capacity bound. Assigning an equal value returns early, with no
 * validation and no notification. An accepted test weight is also copied into the reference center
 * weight.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Eccentricity.MC
{
    /// <summary>
    /// Balance-specific eccentricity settings that bound the test weight and tolerance by the
    /// balance's Capacity2 (Capacity1 on a balance with one range).
    /// </summary>
    public class McEccentricityTestSettings : BaseClasses.Eccentricity.Test.MC.McEccentricityTestSettings
    {
        public override Weight TestWeight
        {
            get
            {
                return TestWeightBase;
            }

            set
            {
                
                if (value == TestWeightBase)
                {
                    return;
                }
                // The error message gives the nine-decimal limit converted by DecimalsInUnit into
                // the settings' measurement unit.
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals,Weight.DecimalsInUnit(9,MeasurementUnit)));
                }
                if (value <= Weight.Zero)
                {
                    throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                }
                // The comparison is strict, so a value exactly at the bound is accepted; the
                // message shows the bound in the specification's unit followed by its
                // abbreviation.
                if (value > (BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1))
                {
                    throw new BalanceCapacityException(String.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,(BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1).ToString(BaseSpecification.Unit, true)+Weighing.UnitMethods.LocaleInvariantAbbreviation(BaseSpecification.Unit)));
                }
                
                TestWeightBase = value;
                // Keeps the reference center weight equal to the test weight, set through base.
                base.ReferenceCenterWeight = value;
                RaisePropertyChanged(nameof(TestWeight));
            }
        }

        public override Weight Tolerance
        {
            get
            {
                return ToleranceBase;
            }
            set
            {
                if (value == ToleranceBase)
                {
                    return;
                }
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(String.Format(Text.ArgumentExceptionMaxDecimals,Weight.DecimalsInUnit(9,MeasurementUnit)));
                }

                // Unlike the test weight, a tolerance of exactly zero passes; only negative values
                // are rejected.
                if (value < Weight.Zero)
                {
                    throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
                }
                if (value > (BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1))
                {
                    throw new BalanceCapacityException(String.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity,(BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1).ToString(BaseSpecification.Unit, true)+Weighing.UnitMethods.LocaleInvariantAbbreviation(BaseSpecification.Unit)));
                }
                
                ToleranceBase = value;
                RaisePropertyChanged(nameof(Tolerance));
            }
        }
    }
}
