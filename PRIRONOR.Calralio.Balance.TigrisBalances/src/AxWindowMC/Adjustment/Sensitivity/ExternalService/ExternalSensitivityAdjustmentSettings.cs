/*
 * Validates the two adjustment weights a user enters for AxWindowMC external sensitivity
 * adjustment. Both setters run the same checks in the same order: they ignore an unchanged value,
 * then reject more than nine decimals, zero or negative values, values above the upper capacity
 * and values below 30 % of it. Only a value that passes every check is stored and announced
 * through a property-changed notification. Failures surface as exceptions, so callers binding
 * these properties must expect them.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalService
{
  /// <summary>
  /// Settings that accept only weights between 30 % and 100 % of Capacity2 (Capacity1 on a balance
  /// with one range) as adjustment weights.
  /// </summary>
  public class ExternalSensitivityAdjustmentSettings : PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity.ExternalSensitivityAdjustmentSettings
  {
    public override Weight ReferenceWeight
    {
      get => this._referenceWeight;
      set
      {
        // Returning early on an equal value skips both validation and the change notification.
        if (value == this._referenceWeight)
          return;
        // The message shows the nine-decimal limit converted into the settings' measurement unit.
        if (value.Decimals > 9)
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
                                                    Weight.DecimalsInUnit(9, this.MeasurementUnit)));
        if (value <= Weight.Zero)
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        // With a limit of 220 g, 220 g passes this check and 220.1 g fails; the message shows the
        // limit in the specification unit followed by its abbreviation.
        if (value > (this._specification.Capacity2 ?? this._specification.Capacity1))
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                                                           ((this._specification.Capacity2 ?? this._specification.Capacity1).ToString(this._specification.Unit,
                                                                                                            true)
                                                                     + this._specification.Unit
                                                                          .LocaleInvariantAbbreviation())));
        // The comparison is made in grams so the units match. For a 220 g limit, exactly 66 g is
        // kept and 65.9 g throws.
        if (value.Gram < (this._specification.Capacity2 ?? this._specification.Capacity1).Gram * 0.3m)
          throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
        this._referenceWeight = value;
        this.RaisePropertyChanged(nameof (ReferenceWeight));
      }
    }

    public override Weight ConventionalWeight
    {
      get => this._conventionalWeight;
      set
      {
        // ConventionalWeight mirrors ReferenceWeight check for check, so any change to one range
        // rule needs the same change here.
        if (value == this._conventionalWeight)
          return;
        if (value.Decimals > 9)
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
                                                    Weight.DecimalsInUnit(9, this.MeasurementUnit)));
        if (value <= Weight.Zero)
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        if (value > (this._specification.Capacity2 ?? this._specification.Capacity1))
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                                                           ((this._specification.Capacity2 ?? this._specification.Capacity1).ToString(this._specification.Unit,
                                                                                                            true)
                                                                     + this._specification.Unit
                                                                          .LocaleInvariantAbbreviation())));
        if (value.Gram < (this._specification.Capacity2 ?? this._specification.Capacity1).Gram * 0.3m)
          throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
        this._conventionalWeight = value;
        this.RaisePropertyChanged(nameof (ConventionalWeight));
      }
    }
    
    public ExternalSensitivityAdjustmentSettings()
    {
    }
  }
}
