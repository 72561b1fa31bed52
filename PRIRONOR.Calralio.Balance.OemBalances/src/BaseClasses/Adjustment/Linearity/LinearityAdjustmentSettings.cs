/*
 * Holds the editable settings of a linearity adjustment, a measurement unit and a reference
 * weight, both seeded from a linearity specification. Assigning Specification resets both values
 * from it, so it must be set before ReferenceWeight, whose checks use its capacity. Accepted
 * changes raise property-changed notifications.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity
{
    using System;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Balance.Specification;
    using PRIRONOR.Calralio.Balance.Weighing;

    /// <summary>
    /// The linearity adjustment settings.
    /// </summary>
    internal class LinearityAdjustmentSettings : ObservableObject, ILinearityAdjustmentSettings
    {
        /// <summary>
        /// Kg applies only until a specification is assigned; ResetToDefaults then replaces it with
        /// the specification's unit.
        /// </summary>
        private Unit _measurementUnit = Unit.Kg;

        private Weight _referenceWeight;

        private ILinearitySpecification _specification;

        /// <summary>
        /// Gets or sets the specification.
        /// </summary>
        public ILinearitySpecification Specification
        {
            get
            {
                return this._specification;
            }

            set
            {
                this._specification = value;
                // Every assignment, even of the same specification, replaces the current values
                // with the specification's defaults and runs the reference weight through the
                // setter's checks.
                this.ResetToDefaults();
            }
        }

        /// <summary>
        /// Gets the unit of the measurements.
        /// </summary>
        public Unit MeasurementUnit
        {
            get
            {
                return this._measurementUnit;
            }

            private set
            {
                if (value == this._measurementUnit)
                {
                    return;
                }

                this._measurementUnit = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the reference (setting) weight
        /// </summary>
        public Weight ReferenceWeight
        {
            get
            {
                return this._referenceWeight;
            }

            set
            {
                // An equal value returns before any check, so reassigning the stored weight never
                // throws and raises no notification.
                if (value == this._referenceWeight)
                {
                    return;
                }
                
                if (value.Decimals > 9)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxDecimals, Weight.DecimalsInUnit(9, this.MeasurementUnit)));
                }

                if (value <= Weight.Zero)
                {
                    throw new ArgumentException(Text.ValueCannotBeZeroOrNegative);
                }

                // Weights above Capacity1 throw and the stored value stays unchanged; with
                // Capacity1 of 200 g, 220 g throws while 200 g is accepted.
                if (value > this._specification.Capacity1)
                {
                    // Before any reference weight has been stored, so when the specification's own
                    // default fails, and with a second capacity present, the message adds a hint
                    // about the device configuration ranges.
                    if (this.ReferenceWeight == null && this._specification.Capacity2 != null)
                    {
                        throw new BalanceCapacityException(
                            string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, this._specification.Capacity1.ToString(this._specification.Unit, true) + this._specification.Unit.LocaleInvariantAbbreviation())
                            + Text.MakeSureRangesAreCorrectInDsmDeviceConfig);
                    }

                    throw new BalanceCapacityException(string.Format(Text.BalanceCapacityExceptionWeightCannotExceedCapacity, this._specification.Capacity1.ToString(this._specification.Unit, true) + this._specification.Unit.LocaleInvariantAbbreviation()));
                }

                this._referenceWeight = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The reset to defaults.
        /// </summary>
        public void ResetToDefaults()
        {
            // The unit is set first so a decimals error from the next line is formatted in the
            // specification's unit.
            this.MeasurementUnit = this._specification.Unit;
            this.ReferenceWeight = this._specification.ReferenceWeight;
        }

        /// <summary>
        /// A value indicating whether the settings has been modified or not (comparedt to the reset values).
        /// </summary>
        public bool HasModifications
        {
            get
            {
                // Specification isn't yet loaded
                if (this._specification == null)
                {
                    return false;
                }

                // Only the reference weight counts, compared in grams, so 1 kg against a 1000 g
                // default gives false; a null ReferenceWeight counts as unmodified.
                if (this.ReferenceWeight != null && this.ReferenceWeight.Gram != this._specification.ReferenceWeight.Gram)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
