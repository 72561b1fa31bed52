/*
 * Models one wavelength row as three editable details (wavelength, absorbance and uncertainty),
 * each wrapped as a SingleReferenceMaterialValueProperty. The row's NewValue reads and writes the
 * wavelength detail, so the row displays its wavelength. Errors and unsaved data count if any of
 * the three details has them. A change in any detail is raised again as a change of
 * WavelengthDetails. Values come in from another row, from a database record, or as a plain
 * wavelength through UpdateValues.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    /// <summary>
    /// One certified wavelength of a photometric accuracy filter: the wavelength (its own value,
    /// kept in the first of the WavelengthDetails), the certified absorbance and its uncertainty,
    /// each written to the file under its own name.
    /// </summary>
    public class PhotometricWavelengthValue : ReferenceMaterialBaseValueWithRange
    {
        /// <summary>
        /// Kept so that the copy constructor can pass the same precision on.
        /// </summary>
        private readonly int _absorbanceMaxDecimals;
        private readonly ReferenceMaterialValueWithRange _wavelength;
        private readonly ReferenceMaterialValue _absorbance;
        private readonly ReferenceMaterialValue _uncertainty;

        public IReadOnlyList<SingleReferenceMaterialValueProperty> WavelengthDetails { get; }

        public bool HasErrors => WavelengthDetails.Any(x => x.HasErrors);

        public bool HasUnsavedData => WavelengthDetails.Any(x => x.HasUnsavedData);

        public override string NewValue
        {
            get => _wavelength.NewValue;
            set => _wavelength.NewValue = value;
        }

        public PhotometricWavelengthValue(string propertyName, string xmlAttributeName, string defaultValue, decimal minValue, decimal maxValue,
            int maxDecimals, int absorbanceMaxDecimals, bool isVisible = true)
            : base(propertyName, xmlAttributeName, defaultValue, minValue, maxValue, maxDecimals, isVisible)
        {
            _absorbanceMaxDecimals = absorbanceMaxDecimals;
            // Uses the row's own default, range and decimals, so the wavelength is checked the
            // same way as the row itself.
            _wavelength = new ReferenceMaterialValueWithRange(OsmanthusText.WavelengthWithUnit, "wavelength", defaultValue, minValue, maxValue, maxDecimals, isVisible);
            // Absorbance and uncertainty start empty, have no range and share one precision.
            _absorbance = new ReferenceMaterialValue(OsmanthusText.RefAbsorbance, "absorbance", "", absorbanceMaxDecimals);
            _uncertainty = new ReferenceMaterialValue(OsmanthusText.CalUncertainty, "uncertainty", "", absorbanceMaxDecimals);
            // The copy from another row pairs details by index, so it relies on this order:
            // wavelength, absorbance, uncertainty.
            WavelengthDetails = new[]
            {
                new SingleReferenceMaterialValueProperty(_wavelength),
                new SingleReferenceMaterialValueProperty(_absorbance),
                new SingleReferenceMaterialValueProperty(_uncertainty)
            };
            foreach (var detail in WavelengthDetails)
            {
                // Lets a listener on the row see an edit to any of the three details.
                detail.PropertyChanged += (sender, e) => RaisePropertyChanged(nameof(WavelengthDetails));
            }
        }

        /// <summary>
        /// Copies only the setup, not the current values: the new row starts with the default
        /// wavelength and with empty absorbance and uncertainty.
        /// </summary>
        public PhotometricWavelengthValue(PhotometricWavelengthValue value)
            : this(value.PropertyName, value.XmlAttributeName, value.DefaultValue, value.MinValue, value.MaxValue, value.MaxDecimals,
                value._absorbanceMaxDecimals, value.IsVisible)
        {
        }

        public override void UpdateValues(decimal? value, bool isVisible)
        {
            // Both the row's own value and the wavelength detail take the value, which keeps the
            // two in step.
            base.UpdateValues(value, isVisible);
            _wavelength.UpdateValues(value, isVisible);
        }

        /// <summary>
        /// Takes over the values the other row holds now (e.g. to copy the EUV values to EVIS).
        /// </summary>
        public void InitializeWithNewValues(PhotometricWavelengthValue value, bool isVisible)
        {
            // Both rows always hold three details, so index i always pairs matching details.
            for (var i = 0; i < WavelengthDetails.Count; i++)
            {
                WavelengthDetails[i].Property.UpdateValues(value.WavelengthDetails[i].NewValue, isVisible);
            }
        }

        public void InitializeWithNewValues(ReferencePhotometricAccuracyValuesRecord record)
        {
            // A missing number leaves that detail empty rather than 0.
            _wavelength.UpdateValues(record.wavelength.DecimalValue, true);
            _absorbance.UpdateValues(record.absorbance.DecimalValue, true);
            _uncertainty.UpdateValues(record.uncertainty.DecimalValue, true);
        }

        public void ResetValues()
        {
            foreach (var detail in WavelengthDetails)
            {
                detail.Reset();
            }
        }
    }
}
