/*
 * Checks eccentricity adjustment inputs before they are stored in the base settings. Each setter
 * tests, in order, the decimal count, the sign and the upper capacity bound. It throws before any
 * state changes, then writes the backing value and raises a change notification. Getters return
 * the base values unchanged.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using System;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Eccentricity
{
  /// <summary>
  /// Eccentricity settings limited to a maximum of Capacity2 (Capacity1 on a balance with one range), with no 30 % lower limit.
  /// </summary>
  internal class EccentricityAdjustmentSettings : EccentricityAdjustmentBaseSettings
  {
    public override Weight TestWeight
    {
      get { return base.TestWeight; }
      set
      {
        // More than nine decimals is rejected, and the message states that limit converted into
        // the current MeasurementUnit through DecimalsInUnit.
        if (value.Decimals > 9)
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
                                                    Weight.DecimalsInUnit(9, MeasurementUnit)));
        // Both zero and negative weights are rejected here.
        if (value <= Weight.Zero)
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        // A test weight equal to Capacity2 is still accepted.
        if (value > (BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1))
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                                                           (BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1)
                                                                            .ToString(BaseSpecification.Unit, true)
                                                         + BaseSpecification.Unit.LocaleInvariantAbbreviation()));

        // This runs only after every check passes, so a rejected value leaves the previous test
        // weight and center reference weight in place.
        this.TestWeightBase = value;
        // The center reference weight always follows the test weight.
        this.ReferenceCenterWeight = value;
        // Raised after both assignments, so listeners already see the updated
        // ReferenceCenterWeight.
        this.RaisePropertyChanged(nameof(TestWeight));
      }
    }
    public override Weight Tolerance
    {
      get { return base.Tolerance; }
      set
      {
        if (value.Decimals > 9)
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
                                                    Weight.DecimalsInUnit(9, MeasurementUnit)));
        // Unlike TestWeight, a tolerance of zero is accepted.
        if (value < Weight.Zero)
          throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
        // For example, with Capacity2 null and Capacity1 at 200 g, a 200 g tolerance passes, while
        // 200.1 g throws with the capacity and its unit abbreviation in the message.
        if (value > (BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1))
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity,
                                                           (BaseSpecification.Capacity2 ?? BaseSpecification.Capacity1)
                                                                            .ToString(BaseSpecification.Unit, true)
                                                         + BaseSpecification.Unit.LocaleInvariantAbbreviation()));

        // Only the tolerance is stored here; unlike TestWeight, no other setting changes.
        this.ToleranceBase = value;
        this.RaisePropertyChanged(nameof(Tolerance));
      }
    }
  }
}
