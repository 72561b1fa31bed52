/*
 * Holds the editable adjustment settings taken from an ISensitivitySpecification and validates
 * each weight assignment. It throws ArgumentException or BalanceCapacityException with localized
 * text when a weight has too many decimals, is not positive or exceeds the first capacity, or when
 * the conventional weight strays from the reference weight. Assigning Specification reloads all
 * values through ResetToDefaults, which writes some fields directly to get past the validating
 * setters. HasModifications compares the conventional weight with its default, and each change
 * raises PropertyChanged by name.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
{
  public class StandardAdjustmentSettings : ObservableObject, IStandardAdjustmentSettings, INotifyPropertyChanged
  {
    private string _weightClassString;

    private Weight _referenceWeight;

    private Weight _conventionalWeight;

    private string _remarks;

    /// <summary>
    /// Write-only through Specification. The weight setters and HasModifications dereference it, so
    /// it must be assigned before any weight is set.
    /// </summary>
    private ISensitivitySpecification _specification;

    /// <summary>
    /// Setting it discards all current values by calling ResetToDefaults.
    /// </summary>
    public ISensitivitySpecification Specification
    {
      set
      {
        _specification = value;
        ResetToDefaults();
      }
    }

    /// <summary>
    /// The number of internal weights possible for the balance.
    /// </summary>
    private int _numberOfInternalWeights;
    public int NumberOfInternalWeights
    {
      get { return _numberOfInternalWeights; }
      set
      {
        if (value == _numberOfInternalWeights) { return; }
        _numberOfInternalWeights = value;
        RaisePropertyChanged("NumberOfInternalWeights");
      }
    }

    /// <summary>
    /// The measurement unit to measure the sensitivity in.
    /// </summary>
    private Unit _measurementUnit = Unit.None;
    public Unit MeasurementUnit
    {
      get { return _measurementUnit; }
      // Private: the unit only comes from the specification in ResetToDefaults.
      private set
      {
        if (value == _measurementUnit) { return; }
        _measurementUnit = value;
        RaisePropertyChanged("MeasurementUnit");
      }
    }

    /// <summary>
    /// The weight class for the weight used.
    /// </summary>
    public string WeightClassString
    {
      get { return _weightClassString; }
      set
      {
        if (value == _weightClassString) { return; }
        _weightClassString = value;
        RaisePropertyChanged("WeightClassString");
      }
    }

    /// <summary>
    /// The reference weight to use for the adjustment.
    /// </summary>
    public Weight ReferenceWeight
    {
      get { return _referenceWeight; }
      set
      {
        // The checks run in order: at most 9 decimals, greater than zero, and not above Capacity1.
        if (value == _referenceWeight) { return; }
        if (value.Decimals > 9)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
            Weight.DecimalsInUnit(9, MeasurementUnit)));
        }
        if (value <= Weight.Zero)
        {
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        }
        if (value > _specification.Capacity1)
        {
          // The message adds the hint to check ranges in the device configuration only when no
          // reference weight is set yet and the balance has a second capacity.
          if (ReferenceWeight == null && _specification.Capacity2 != null)
          {
            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation())
              + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
          }
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
            _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
        }
        _referenceWeight = value;
        RaisePropertyChanged("ReferenceWeight");
      }
    }

    /// <summary>
    /// The conventional weight to use for the adjustment.
    /// </summary>
    public Weight ConventionalWeight
    {
      get { return _conventionalWeight; }
      set
      {
        // Null is rejected here; ResetToDefaults clears the value through the field instead.
        if (value == null)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionEmptyFieldNotAllowed));
        }
        if (value == _conventionalWeight) { return; }
        if (value.Decimals > 9)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
            Weight.DecimalsInUnit(9, MeasurementUnit)));
        }
        if (value <= Weight.Zero)
        {
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        }
        if (value > _specification.Capacity1)
        {
          if (ConventionalWeight == null && _specification.Capacity2 != null)
          {
            throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation())
              + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
          }
          throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
            _specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()));
        }
        // The value must pass IsInRange around the reference weight with a tolerance of a tenth of
        // its grams, e.g. a 200 g reference gives 20 g. This reads ReferenceWeight, so that must
        // be set first.
        if (!value.IsInRange(ReferenceWeight, new Weight(ReferenceWeight.Gram * (decimal)0.1)))
        {
          throw new BalanceCapacityException(string.Format(Text.ValueMustNotBeEmptyand,
            _specification.Capacity1 + _specification.Unit.LocaleInvariantAbbreviation()));
        }

        _conventionalWeight = value;
        RaisePropertyChanged("ConventionalWeight");
      }
    }

    public string Remarks
    {
      get { return _remarks; }
      set
      {
        // Null, empty or a single space is rejected, and length is capped at 300 characters.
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
    /// Resets the adjustment settings to the default values of the specification.
    /// </summary>
    public void ResetToDefaults()
    {
      // Order matters: the unit feeds the decimals message, and the reference weight must be set
      // before the conventional one, whose range check uses it.
      MeasurementUnit = _specification.Unit;
      ReferenceWeight = _specification.ReferenceWeight;
      WeightClassString = _specification.WeightClassString;
      // A weight class containing "*" leaves the conventional weight empty, bypassing the setter
      // that rejects null; otherwise it starts as a copy of the reference weight's grams and
      // decimals.
      if(_specification.WeightClassString.Contains("*"))
      {
        _conventionalWeight = null;
        RaisePropertyChanged("ConventionalWeight");
      }
      else
      {
        ConventionalWeight = new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals);
      }
      // Written to the field because the Remarks setter refuses an empty string.
      _remarks = "";
      RaisePropertyChanged("Remarks");
    }

    public bool HasModifications
    {
      get
      {
        // With "*" the default is the reference weight, otherwise the specification's conventional
        // weight; a null conventional weight never counts as modified.
        if (_specification.WeightClassString.Contains("*"))
        {
          if ((ConventionalWeight != null) && (ConventionalWeight.Gram != ReferenceWeight.Gram))
          {
            return (true);
          }
        }
        else
        {
          if ((ConventionalWeight != null && ConventionalWeight.Gram != _specification.ConventionalWeight.Gram))
          {
            return (true);
          }
        }
        return (false);
      }
    }

    private bool _displayReady;
    public bool DisplayReady
    {
      get { return _displayReady; }
      set
      {
        // Raises PropertyChanged on every assignment, even when the value is unchanged.
        _displayReady = value;
        RaisePropertyChanged("DisplayReady");
      }
    }


  }
}
