/*
 * A view model for a minimum and maximum scan wavelength entered as text. InitializeDefaultValues
 * must run first: it creates both range-checked values, wraps copies of them, and registers their
 * text properties and the dependency between the two. Each value gets a delegate pointing at the
 * other field, so min and max cross-check each other whenever one of them is validated.
 * InitializeWithNewValues loads a stored record afterwards, and the Show… methods switch both
 * fields visible or hidden.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public class ScanWavelengthValues : ValidatableObservableObject, IViewModel
    {
        #region IViewModel Members

        public string Name => "ScanWavelengthValues";

        #endregion

        /// <summary>
        /// Errors count only while at least one field is visible. In fixed-wavelength mode both
        /// fields are hidden, so leftover validation errors are ignored.
        /// </summary>
        public bool valuesHaveErrors => (MinWavelength.IsVisible || MaxWavelength.IsVisible) && HasErrors;

        /// <summary>
        /// Tells if unsaved data are modified
        /// </summary>
        public bool HasUnsavedData => MinWavelengthValue != _minWavelength.DefaultValue ||
            MaxWavelengthValue != _maxWavelength.DefaultValue;

        public SingleReferenceMaterialValueBaseProperty MinWavelength { get; private set; }

        public SingleReferenceMaterialValueBaseProperty MaxWavelength { get; private set; }

        /// <summary>
        /// Returns the internal MinWavelength mapped to its default implementation.
        /// </summary>
        private DiagnosisMinWavelength _minWavelength => (DiagnosisMinWavelength)MinWavelength.Property;

        /// <summary>
        /// Returns the internal MaxWavelength mapped to its default implementation.
        /// </summary>
        private DiagnosisMaxWavelength _maxWavelength => (DiagnosisMaxWavelength)MaxWavelength.Property;


        /// <summary>
        /// The name string must match the one given to RegisterProperty in InitializeDefaultValues.
        /// The setter raises a change for this property by its caller member name.
        /// </summary>
        public string MinWavelengthValue
        {
            get { return GetProperty<string>("MinWavelengthValue"); }
            set
            {
                SetProperty("MinWavelengthValue", value);
                RaisePropertyChanged();
            }
        }
        public string MaxWavelengthValue
        {
            get { return GetProperty<string>("MaxWavelengthValue"); }
            set
            {
                SetProperty("MaxWavelengthValue", value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Both values get the same range, [minWavelengthValue, maxWavelengthValue], an empty
        /// default, no alternate value and zero decimals. For example, arguments 200 and 800 accept
        /// whole numbers from 200 to 800 in either field.
        /// </summary>
        public void InitializeDefaultValues(string minWavelengthXmlAttributeName, string maxWavelengthXmlAttributeName,
            decimal minWavelengthValue, decimal maxWavelengthValue)
        {
            var minWavelength = new DiagnosisMinWavelength(OsmanthusText.MinWavelength, minWavelengthXmlAttributeName, 
                "", minWavelengthValue, maxWavelengthValue, null, 0, CompareWithMaxWavelength, true) { IsVisible = false };
            minWavelength.PropertyChanged += OnWavelength_PropertyChanged;
            // The wrapper holds a copy, and the copy constructor passes on the compare delegate,
            // so the copy still cross-checks against the max field.
            MinWavelength = new SingleReferenceMaterialValueProperty(new DiagnosisMinWavelength(minWavelength));

            var maxWavelength = new DiagnosisMaxWavelength(OsmanthusText.MaxWavelength, maxWavelengthXmlAttributeName,
                "", minWavelengthValue, maxWavelengthValue, null, 0, CompareWithMinWavelength, true) { IsVisible = false };
            maxWavelength.PropertyChanged += OnWavelength_PropertyChanged;
            MaxWavelength = new SingleReferenceMaterialValueProperty(new DiagnosisMaxWavelength(maxWavelength));

            // Must come after MinWavelength and MaxWavelength are assigned, because _minWavelength
            // and _maxWavelength cast through those wrappers.
            RegisterProperty<string>(_minWavelength, "MinWavelengthValue");
            RegisterProperty<string>(_maxWavelength, "MaxWavelengthValue");
            // The exception type given here is the one that CompareWithMinWavelength and
            // CompareWithMaxWavelength throw.
            RegisterPropertyDependency("MinWavelengthValue", "MaxWavelengthValue", typeof(DiagnosisWavelengthException));
        }

        /// <summary>
        /// Each field takes the record's decimal while keeping its current visibility. Its wrapper
        /// is then reset, and only after both fields are done does ResetToModelValues run.
        /// </summary>
        public void InitializeWithNewValues(ReferenceDiagnosisRecord diagnosisRecord)
        {
            var minWavelength = (DiagnosisMinWavelength)MinWavelength.Property;
            minWavelength.UpdateValues(diagnosisRecord.diagScanMinWavelength.DecimalValue, minWavelength.IsVisible);
            MinWavelength.Reset();

            var maxWavelength = (DiagnosisMaxWavelength)MaxWavelength.Property;
            maxWavelength.UpdateValues(diagnosisRecord.diagScanMaxWavelength.DecimalValue, maxWavelength.IsVisible);
            MaxWavelength.Reset();

            ResetToModelValues();
        }

        /// <summary>
        /// Resets only the two wrappers. Unlike InitializeWithNewValues, it does not call
        /// ResetToModelValues.
        /// </summary>
        public void ResetValues()
        {
            MinWavelength.Reset();
            MaxWavelength.Reset();
        }

        public void ShowItemsForFixWavelength()
        {
            MinWavelength.IsVisible = false;
            MaxWavelength.IsVisible = false;
        }

        public void ShowItemsForScanDiagnosis()
        {
            MinWavelength.IsVisible = true;
            MaxWavelength.IsVisible = true;
        }

        /// <summary>
        /// A change in either wavelength value is reported to observers under the single name
        /// "Info_PropertyChanged".
        /// </summary>
        private void OnWavelength_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Info_PropertyChanged");
        }

        /// <summary>
        /// Passed to the max field and called with its parsed value. Min text that does not parse
        /// raises nothing here and is left to the min field's own check. Equal values pass. For
        /// example, min "500" with max 400 throws.
        /// </summary>
        private void CompareWithMinWavelength(decimal maxWavelength)
        {
            decimal minWavelength;
            // Parses with the current culture, so the decimal separator follows the user's locale.
            if (decimal.TryParse(MinWavelength.NewValue, NumberStyles.Number, CultureInfo.CurrentCulture,
                out minWavelength) && minWavelength > maxWavelength)
                throw new DiagnosisWavelengthException(OsmanthusText.MinCannotBeGreaterThanMaxWavelength);
        }

        /// <summary>
        /// The mirror of CompareWithMinWavelength, passed to the min field. For example, min 600
        /// with max text "550" throws the same message.
        /// </summary>
        private void CompareWithMaxWavelength(decimal minWavelength)
        {
            decimal maxWavelength;
            if (decimal.TryParse(MaxWavelength.NewValue, NumberStyles.Number, CultureInfo.CurrentCulture,
                out maxWavelength) && maxWavelength < minWavelength)
                throw new DiagnosisWavelengthException(OsmanthusText.MinCannotBeGreaterThanMaxWavelength);
        }
    }
}
