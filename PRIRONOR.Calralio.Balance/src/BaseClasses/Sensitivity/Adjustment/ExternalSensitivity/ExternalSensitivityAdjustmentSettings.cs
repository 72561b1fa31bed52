/*
 * Holds the user-editable settings of an external sensitivity adjustment and validates them
 * against an ISensitivitySpecification. ResetToDefaults derives the measurement unit, reference
 * weight, a conventional weight copied from it, the tolerance and the weight class from the
 * specification, and assigning Specification or DefinitionUnit runs it. The weight setters reject
 * out-of-range values, and raise PropertyChanged only when they store a new value.
 * HasModifications compares the current values against those same defaults. A specification has to
 * be assigned before weights are set or defaults applied, because the setters and ResetToDefaults
 * read it directly.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity
{
  public class ExternalSensitivityAdjustmentSettings : ObservableObject, IExternalSensitivityAdjustmentSettings
  {
    /// <summary>
    /// Lists every WeightClass enum value. The array is built once per settings instance.
    /// </summary>
    public IEnumerable<WeightClass> WeightClasses { get; } = (WeightClass[])Enum.GetValues(typeof(WeightClass));

    private Unit _measurementUnit = Unit.None;

    /// <summary>
    /// Unit.None means there is no definition unit, and ResetToDefaults then falls back to the
    /// specification unit.
    /// </summary>
    protected Unit _definitionUnit = Unit.None;

    private WeightClass _weightClass;

    protected Weight _referenceWeight;

    protected Weight _conventionalWeight;

    protected Weight _tolerance;

    protected string _remarks;

    /// <summary>
    /// Once SetNewReferenceWeight has been called, this value replaces the specification's
    /// reference weight as the default. Nothing in this class clears it.
    /// </summary>
    protected Weight _newReferenceWeight;

    protected ISensitivitySpecification _specification;

    /// <summary>
    /// Each assignment reapplies all defaults, which overwrites any values the user has edited.
    /// </summary>
    public virtual ISensitivitySpecification Specification
    {
      get
      {
        return _specification;
      }
      set
      {
        _specification = value;
        ResetToDefaults();
      }
    }

    /// <summary>
    /// Changing the definition unit reapplies all defaults, because the default measurement unit
    /// depends on it.
    /// </summary>
    public Unit DefinitionUnit
    {
      get
      {
        return _definitionUnit;
      }
      set
      {
        _definitionUnit = value;
        ResetToDefaults();
      }
    }

    public Unit MeasurementUnit
    {
      get
      {
        return _measurementUnit;
      }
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

    public WeightClass WeightClass
    {
      get
      {
        return _weightClass;
      }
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
    /// Assigning the current value returns early with no validation and no event. Otherwise the
    /// checks run in order: at most 9 decimals, greater than zero, not above Capacity1, and at
    /// least 30% of Capacity1 in grams. For example, with Capacity1 at 200 g, values from 60 g to
    /// 200 g pass and 59.99 g is rejected. The configuration hint is appended only while no
    /// reference weight is stored yet (as on the first ResetToDefaults) and a Capacity2 is defined.
    /// </summary>
    public virtual Weight ReferenceWeight
    {
      get
      {
        return _referenceWeight;
      }
      set
      {
        if (value == _referenceWeight)
        {
          return;
        }
        if (value.Decimals > 9)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Balance.Weighing.Weight.DecimalsInUnit(9, MeasurementUnit)));
        }
        if (value <= PRIRONOR.Calralio.Balance.Weighing.Weight.Zero)
        {
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        }
        if (value > _specification.Capacity1)
        {
          if (ReferenceWeight == null && _specification.Capacity2 != null)
          {
            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
          }
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
        }
        if (value.Gram < _specification.Capacity1.Gram * 0.3m)
        {
          if (ReferenceWeight == null && _specification.Capacity2 != null)
          {
            throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
          }
          throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
        }
        _referenceWeight = value;
        RaisePropertyChanged("ReferenceWeight");
      }
    }

    /// <summary>
    /// Uses the same rules and the same Capacity1 range as ReferenceWeight. Here the configuration
    /// hint depends on whether a conventional weight is already stored.
    /// </summary>
    public virtual Weight ConventionalWeight
    {
      get
      {
        return _conventionalWeight;
      }
      set
      {
        if (value == _conventionalWeight)
        {
          return;
        }
        if (value.Decimals > 9)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Balance.Weighing.Weight.DecimalsInUnit(9, MeasurementUnit)));
        }
        if (value <= PRIRONOR.Calralio.Balance.Weighing.Weight.Zero)
        {
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        }
        if (value > _specification.Capacity1)
        {
          if (ConventionalWeight == null && _specification.Capacity2 != null)
          {
            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
          }
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
        }
        if (value.Gram < _specification.Capacity1.Gram * 0.3m)
        {
          if (ConventionalWeight == null && _specification.Capacity2 != null)
          {
            throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
          }
          throw new BalanceCapacityException(Text.ValueMustBeBetween30And100Percent);
        }
        _conventionalWeight = value;
        RaisePropertyChanged("ConventionalWeight");
      }
    }

    /// <summary>
    /// Unlike the weights, zero is accepted here, because only negative values are rejected. There
    /// is no 30% lower bound, only the Capacity1 upper bound.
    /// </summary>
    public virtual Weight Tolerance
    {
      get
      {
        return _tolerance;
      }
      set
      {
        if (value == _tolerance)
        {
          return;
        }
        if (value.Decimals > 9)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Balance.Weighing.Weight.DecimalsInUnit(9, MeasurementUnit)));
        }
        if (value < PRIRONOR.Calralio.Balance.Weighing.Weight.Zero)
        {
          throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
        }
        if (value > _specification.Capacity1)
        {
          if (Tolerance == null && _specification.Capacity2 != null)
          {
            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()) + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
          }
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity, _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
        }
        _tolerance = value;
        RaisePropertyChanged("Tolerance");
      }
    }

    public string Remarks
    {
      get
      {
        return _remarks;
      }
      set
      {
        // This rejects null, empty and a single space, but not other whitespace such as two
        // spaces. ResetToDefaults bypasses the check by writing the empty string straight to the
        // field.
        if (string.IsNullOrEmpty(value) || value == " ")
        {
          throw new ArgumentException(Text.ArgumentExceptionNotEmptyOrSpace);
        }
        if (value.Length > 300)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 300));
        }
        if (value != _remarks)
        {
          _remarks = value;
          RaisePropertyChanged("Remarks");
        }
      }
    }

    /// <summary>
    /// The order matters: the measurement unit comes first, and the reference weight must be set
    /// before the conventional weight, which copies its grams and decimals. The weight class is
    /// parsed from the specification string with all trailing '*' characters trimmed. If parsing
    /// fails, it falls back to WorkingStandard.
    /// </summary>
    public virtual void ResetToDefaults()
    {
      MeasurementUnit = (_definitionUnit == Unit.None) ? _specification.Unit : _definitionUnit;
      ReferenceWeight = _newReferenceWeight ?? _specification.ReferenceWeight;
      ConventionalWeight = new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals);
      Tolerance = _specification.Tolerance;
      if (Enum.TryParse<WeightClass>(_specification.WeightClassString.TrimEnd('*'), out WeightClass value))
      {
        if (WeightClass != value)
        {
          WeightClass = value;
        }
      }
      else
      {
        WeightClass = WeightClass.WorkingStandard;
      }
      _remarks = "";
      RaisePropertyChanged("Remarks");
    }

    /// <summary>
    /// Returns false while there is no specification. Reference and conventional weights are
    /// compared in grams against the default reference weight, and the tolerance uses Weight
    /// inequality. The weight class counts only when the specification string parses, and the units
    /// and remarks are never compared.
    /// </summary>
    public virtual bool HasModifications
    {
      get
      {
        if (_specification == null)
        {
          return false;
        }
        Weight weight = _newReferenceWeight ?? _specification.ReferenceWeight;
        if (ReferenceWeight != null && ReferenceWeight.Gram != weight.Gram)
        {
          return true;
        }
        if (ConventionalWeight != null && ConventionalWeight.Gram != weight.Gram)
        {
          return true;
        }
        if (Tolerance != null && Tolerance != _specification.Tolerance)
        {
          return true;
        }
        if (Enum.TryParse<WeightClass>(_specification.WeightClassString.TrimEnd('*'), out WeightClass value) && WeightClass != value)
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// A null argument is ignored. Otherwise the gram value is reduced to two decimal places and
    /// validated through the ReferenceWeight setter before it is stored as the new default. An
    /// out-of-range value therefore throws and leaves the previous default in place.
    /// ResetToDefaults then rebuilds the other settings from it.
    /// </summary>
    public virtual void SetNewReferenceWeight(Weight newReferenceWeight)
    {
      if (newReferenceWeight != null)
      {
        decimal value = new Weight(newReferenceWeight.Gram, 2).RoundedValue;
        Weight weight = new Weight(value);
        ReferenceWeight = weight;
        _newReferenceWeight = weight;
        ResetToDefaults();
      }
    }

    public void SetDefinitionUnit(Unit unit)
    {
      DefinitionUnit = unit;
    }
  }
}
