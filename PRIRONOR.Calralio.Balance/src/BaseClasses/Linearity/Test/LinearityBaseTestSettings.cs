/*
 * Holds editable linearity test settings that are seeded from an ILinearitySpecification, checks
 * edits against the specification's capacities, and raises change notifications. Setting
 * Specification copies the unit, reference weight (also used as the test weight), tolerance, max
 * capacity and absolute flag straight into fields, with no checks and no notifications.
 * ResetToDefaults restores those values, and HasModifications compares the current ones against
 * them. Specification must be set before any validating setter, TestWeightD or HasModifications is
 * used, because all of them read it.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
  public class LinearityBaseTestSettings : TestBaseSettings, ILinearityTestSettings
  {
    private Unit _measurementUnit = Unit.None;
    protected Weight _maxCapacity = null;
    protected Weight _referenceWeight = null;
    protected Weight _testWeight = null;
    protected Weight _tolerance = null;
    private bool _absolute;
    protected string _remarks = null;

    private ILinearitySpecification _specification;

    public ILinearitySpecification Specification
    {
      get { return _specification; }
      set
      {
        _specification = value;
        _measurementUnit = _specification.Unit;
        _referenceWeight = _specification.ReferenceWeight;
        // The test weight starts equal to the reference weight, and HasModifications compares
        // against this captured reference.
        _testWeight = _referenceWeight;
        _tolerance = _specification.Tolerance;
        _maxCapacity = _specification.MaxCapacity;
        _absolute = _specification.Absolute;
        // The field is set directly to an empty string, a value the Remarks setter itself would
        // reject.
        _remarks = "";
      }
    }

    public virtual Weight TestWeight
    {
      get { return _testWeight; }
      set
      {
        // The checks run in this order: more than 9 decimals, zero or negative, then outside 16.6%
        // to 50% of the specification's MaxCapacity (not the edited one). For a 1200 g MaxCapacity
        // the allowed range is 199.2 g to 600 g.
        if (value.Decimals > 9)
        {
          throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
            Weight.DecimalsInUnit(9, MeasurementUnit)));
        }
        if (value <= Weight.Zero)
        {
          throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
        }
        if (value.Gram < _specification.MaxCapacity.Gram * 0.166m ||
            value.Gram > _specification.MaxCapacity.Gram * 0.5m)
        {
          throw new BalanceCapacityException(Text.ValueMustBeBetween16And50Percent);
        }

        // Notification is raised only when the value actually changes.
        if (value != _testWeight)
        {
          _testWeight = value;
          RaisePropertyChanged("TestWeight");
        }
      }
    }

    public virtual Weight MaxCapacity
    {
      get { return _maxCapacity; }
      set
      {
        // Value changed?
        if (value != _maxCapacity)
        {
          if (value.Decimals > 9)
          {
            throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
              Weight.DecimalsInUnit(9, MeasurementUnit)));
          }
          if (value < Weight.Zero)
          {
            throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
          }
          if (value > _specification.Capacity1)
          {
            // The message gets an extra range-configuration hint only when no max capacity is set
            // yet and the specification has a second capacity.
            if (MaxCapacity == null && _specification.Capacity2 != null)
            {
              throw new BalanceCapacityException(
                string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                  (_specification.Capacity1.ToString(_specification.Unit, true) +
                   _specification.Unit.LocaleInvariantAbbreviation())) +
                Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
            }
            throw new BalanceCapacityException(
              string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity,
                (_specification.Capacity1.ToString(_specification.Unit, true) +
                 _specification.Unit.LocaleInvariantAbbreviation())));
          }

          _maxCapacity = value;
          RaisePropertyChanged("MaxCapacity");
        }
      }
    }

    public virtual Weight Tolerance
    {
      get { return _tolerance; }
      set
      {
        // Value changed?
        if (value != _tolerance)
        {
          if (value.Decimals > 9)
          {
            throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals,
              Weight.DecimalsInUnit(9, MeasurementUnit)));
          }
          if (value < Weight.Zero)
          {
            throw new ArgumentException(Text.ArgumentExceptionWeightCannotBeNegative);
          }
          // Same rule as MaxCapacity: the tolerance may not exceed Capacity1, with the extra hint
          // when no tolerance is set yet and a second capacity exists.
          if (value > _specification.Capacity1)
          {
            if (Tolerance == null && _specification.Capacity2 != null)
            {
              throw new BalanceCapacityException(
                string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity,
                  (_specification.Capacity1.ToString(_specification.Unit, true) +
                   _specification.Unit.LocaleInvariantAbbreviation())) +
                Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
            }
            throw new BalanceCapacityException(
              string.Format(Text.BalanceCapacityExceptionToleranceCannotExceedCapacity,
                (_specification.Capacity1.ToString(_specification.Unit, true) +
                 _specification.Unit.LocaleInvariantAbbreviation())));
          }

          _tolerance = value;
          RaisePropertyChanged("Tolerance");
        }
      }
    }

    public bool Absolute
    {
      get { return _absolute; }
      set
      {
        if (value != _absolute)
        {
          _absolute = value;
          RaisePropertyChanged("Absolute");
        }
      }
    }

    public Unit MeasurementUnit
    {
      get { return _measurementUnit; }
      set
      {
        if (value != _measurementUnit)
        {
          _measurementUnit = value;
          RaisePropertyChanged("MeasurementUnit");
        }
      }
    }

    public string Remarks
    {
      get { return _remarks; }
      set
      {
        // Null, empty and exactly one space are rejected; other whitespace such as two spaces
        // passes.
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

    public decimal TestWeightD
    {
      get
      {
        Weight d;
        // When a second capacity exists and the test weight is at or below it, D2 applies,
        // otherwise D1; for example, with Capacity2 200 g and a 150 g test weight, D2 is used. The
        // result is that value's decimal count.
        if (_specification.Capacity2 != null && TestWeight <= _specification.Capacity2)
        {
          d = _specification.D2;
        }
        else
        {
          d = _specification.D1;
        }

        return d.Decimals;
      }
    }

    public virtual void ResetToDefaults()
    {
      MeasurementUnit = _specification.Unit;
      // The test weight is written to the field, bypassing the setter's range check, and the
      // notification is raised by hand.
      _testWeight = _specification.ReferenceWeight;
      RaisePropertyChanged("TestWeight");
      Tolerance = _specification.Tolerance;
      MaxCapacity = _specification.MaxCapacity;
      Absolute = _specification.Absolute;
      // Remarks are cleared without a notification.
      _remarks = "";
    }

    public virtual bool HasModifications
    {
      get
      {
        // Values are compared in grams, so the same mass expressed in a different unit does not
        // count as a modification.
        if (TestWeight.Gram != _referenceWeight.Gram)
        {
          return true;
        }
        if (Tolerance.Gram != Specification.Tolerance.Gram)
        {
          return true;
        }
        if (MaxCapacity.Gram != Specification.MaxCapacity.Gram)
        {
          return true;
        }
        if (Absolute != Specification.Absolute)
        {
          return true;
        }
        if (MeasurementUnit != Specification.Unit)
        {
          return true;
        }

        return false;
      }
    }
  }
}
