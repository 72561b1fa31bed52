/*
 * Holds the editable settings of a sensitivity test (unit, weight class, reference and
 * conventional weights, tolerance and remarks) and fills them from an ISensitivitySpecification.
 * Assigning Specification runs ResetToDefaults, which copies the specification's values through
 * the validating setters. The specification must therefore be set before any weight setter is
 * used, because those setters read its Capacity1. HasModifications then compares the current
 * values against that same specification.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.BaseClasses.Test;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    public class SensitivityTestBaseSettings: TestBaseSettings, ISensitivityTestBaseSettings, INotifyPropertyChanged
    {
	    private WeightClass _weightClass;
	    protected Weight _referenceWeight;
	    protected Weight _conventionalWeight;
	    protected Weight _tolerance;
	    private string _remarks;
		private ISensitivitySpecification _specification;


	    public ISensitivitySpecification Specification
	    {
		    get { return _specification; }
		    set
		    {
			    _specification = value;
				// Every assignment, even of the same specification, overwrites all settings with
				// the specification's defaults and discards earlier edits.
				ResetToDefaults();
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
				    RaisePropertyChanged(nameof(MeasurementUnit));
			    }
		    }
	    }

	    protected Unit _measurementUnit = Unit.None;

	    public WeightClass WeightClass
	    {
		    get { return _weightClass; }
		    set
		    {
			    if (value != _weightClass)
			    {
				    _weightClass = value;
				    RaisePropertyChanged(nameof(WeightClass));
			    }
		    }
	    }

	    public virtual Weight ReferenceWeight
		{

			get { return _referenceWeight; }
			set
			{
			    // Equality is checked before validation, so assigning the current value again
			    // skips all checks and raises no event.
			    if (value != _referenceWeight)
			    {
                    // The limit applies to the Weight's own decimals; the message shows that limit
                    // converted by DecimalsInUnit into the current MeasurementUnit.
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }

                    if (value <= Weight.Zero)
					{
						throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
					}

					// Only Capacity1 bounds the value. While no reference weight is stored yet and
					// the balance has a Capacity2, the message adds a hint about the configured
					// ranges. This is the path taken when the first ResetToDefaults meets a
					// specification default above Capacity1.
					if (value > _specification.Capacity1) //The reference weigth cannot exceed the balance capacity
					{
						if (ReferenceWeight == null && _specification.Capacity2 != null)
						{
							throw new BalanceCapacityException(
								string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, (_specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation())) +
								Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
						}
						else
						{
							throw new BalanceCapacityException(
								string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, (_specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()))
								);
						}
					}
					_referenceWeight = value;
					RaisePropertyChanged(nameof(ReferenceWeight));
			    }
			}
		}

		public IEnumerable<WeightClass> WeightClasses { get; } = (WeightClass[])Enum.GetValues(typeof(WeightClass));


	    public virtual Weight ConventionalWeight
		{
			get { return _conventionalWeight; }
			set
			{
			    if (value != _conventionalWeight)
			    {

                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }

                    if (value <= Weight.Zero)
					{
						throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
					}
					// Same checks as ReferenceWeight, but with its own message, and the range hint
					// depends on whether ConventionalWeight itself is still unset.
					if (value > _specification.Capacity1) //test weigth cannot exceed balance capacity
					{
						if (ConventionalWeight == null && _specification.Capacity2 != null)
						{
							throw new BalanceCapacityException(
								string.Format(Text.WeightCannotExceedBalanceCapacityOf, (_specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation())) +
								Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
						}
						else
						{
							throw new BalanceCapacityException(
								string.Format(Text.WeightCannotExceedBalanceCapacityOf, (_specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()))
								);
						}
					}
					_conventionalWeight = value;
					RaisePropertyChanged(nameof(ConventionalWeight));
				}
			}
		}

		public virtual Weight Tolerance
		{
			get { return _tolerance; }
			set
			{
			    if (value != _tolerance)
			    {
                    if (value.Decimals > 9)
                    {
                        throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, MeasurementUnit)));
                    }

                    if (value <= Weight.Zero)
					{
						throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
					}

					// The tolerance is bounded by Capacity1 just like the weights, with the same
					// first-assignment hint.
					if (value > _specification.Capacity1) // tolerance cannot exceed balance capacity
					{
						if (Tolerance == null && _specification.Capacity2 != null)
						{
							throw new BalanceCapacityException(
								string.Format(Text.ToleranceExceedBalanceCapacity, (_specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation())) +
								Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
						}
						else
						{
							throw new BalanceCapacityException(
								string.Format(Text.ToleranceExceedBalanceCapacity, (_specification.Capacity1.ToString(_specification.Unit, true) + _specification.Unit.LocaleInvariantAbbreviation()))
								);
						}
					}
					_tolerance = value;
					RaisePropertyChanged(nameof(Tolerance));
				}
			}
		}

	    public string Remarks
	    {
		    get { return _remarks; }
		    set
		    {
			    // Null, empty and a single space are rejected, but two spaces pass. Validation
			    // runs before the equality check, so even reassigning the stored value is
			    // validated.
			    if (string.IsNullOrEmpty(value) || value == " ")
			    {
					throw new ArgumentException(Text.ArgumentExceptionNotEmptyOrSpace);
				}

				// Up to 300 characters are accepted; 301 throws.
				if (value.Length > 300)
				{
					throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters,300));
				}

			    if (value != _remarks)
			    {
				    _remarks = value;
				    RaisePropertyChanged(nameof(Remarks));
			    }
			}
	    }
		public decimal TestWeightD
	    {
		    get
		    {
			    // The comparison is inclusive: with a second range present, a ReferenceWeight
			    // equal to Capacity2 uses D2's decimals, and anything above it uses D1's.
			    if (_specification.Capacity2 !=null && (ReferenceWeight <= _specification.Capacity2))
			    {
				    return (decimal)_specification.D2.Decimals;
			    }
			    return (decimal)_specification.D1.Decimals;
		    }
	    }
		public virtual void ResetToDefaults()
	    {
		    // The unit is set first so that any exception message raised by the following setters
		    // uses the specification's unit.
		    MeasurementUnit = _specification.Unit;
			ReferenceWeight = _specification.ReferenceWeight;
		    // Built from ReferenceWeight after it has been validated, copying its Gram and
		    // Decimals so both start equal.
		    ConventionalWeight = new Weight(ReferenceWeight.Gram, ReferenceWeight.Decimals);
		    Tolerance = _specification.Tolerance;
		    // Trailing asterisks are stripped before parsing. A string that still does not parse
		    // falls back to WorkingStandard.
		    if (Enum.TryParse(Specification.WeightClassString.TrimEnd('*'), out WeightClass weightClass))
		    {
			    if (WeightClass != weightClass)
			    {
				    WeightClass = weightClass;
			    }
		    }
		    else
		    {
			    WeightClass = WeightClass.WorkingStandard;
		    }
		    // Cleared through the field because the Remarks setter rejects empty strings, so the
		    // change event is raised by hand.
		    _remarks = "";
			RaisePropertyChanged(nameof(Remarks));
		}
	    public virtual bool HasModifications
	    {
		    get
		    {
			    if (_specification == null) return false; // without a specification 
			    // Reference and conventional weights are compared by Gram only, so a change in
			    // Decimals alone does not count as a modification.
			    if (ReferenceWeight != null && ReferenceWeight.Gram != _specification.ReferenceWeight.Gram) return true;
			    // Compared against the specification's ReferenceWeight, because ResetToDefaults
			    // derives the conventional weight from it.
			    if (ConventionalWeight != null && ConventionalWeight.Gram != _specification.ReferenceWeight.Gram) return true;
			    // The tolerance uses Weight's inequality operator rather than a Gram comparison.
			    if (Tolerance != null && Tolerance != _specification.Tolerance) return true;
			    // When the class string does not parse, the weight class never counts as modified,
			    // even though ResetToDefaults set WorkingStandard in that case.
			    if (Enum.TryParse(Specification.WeightClassString.TrimEnd('*'),out WeightClass weightClass) && WeightClass!= weightClass) return true;
			    return false;
		    }
	    }
    }
}
