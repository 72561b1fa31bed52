/*
 * Holds the diagnosis settings of one model compatibility entry as a reference material table. It
 * combines a diagnosis type selection, a filter position, a gain detect setting, a fixed
 * wavelength row and a pair of scan min/max wavelengths. The constructor builds the three enum
 * properties, and InitializeDefaultValues builds the fixed wavelength default and the scan
 * wavelength values. InitializeWithNewValues copies a ReferenceDiagnosisRecord into every part's
 * defaults and resets each part to them. Choosing Fix or Scan as the diagnosis type switches which
 * wavelength items are visible, and changes in the sub-properties are forwarded as one
 * PropertyChanged notification. XmlValues, HasErrors and HasUnsavedData each combine the enum,
 * table and scan parts.
 */
using System.Collections.Generic;
using System.Linq;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    /// <summary>
    /// This class provides diagnosis values of a system.
    /// </summary>
    public abstract class DiagnosisBaseValues : ReferenceMaterialTable
    {
        /// <summary>
        /// Attribute names serve as the keys of XmlValues. The wavelength, min and max names are
        /// also matched against each row's XmlAttributeName when visibility is switched.
        /// </summary>
        private const string _modelCompatibilityAttributeName = "model_compatibility";
        private const string _diagnosisTypeXmlAttributeName = "diagType";
        private const string _wavelengthXmlAttributeName = "diagWavelength";
        private const string _filterPositionXmlAttributeName = "diagFilterPos";
        private const string _gainDetectXmlAttributeName = "diagGainDetect";

        //scan measurement
        private const string _minWavelengthXmlAttributeName = "diagScanMinWavelength";
        /// <summary>
        /// The scan names are passed to ScanWavelengthValues as its attribute names and reused as
        /// keys in XmlValues.
        /// </summary>
        private const string _maxWavelengthXmlAttributeName = "diagScanMaxWavelength";

        /// <summary>
        /// Default table entries. InitializeDefaultValues fills this with a single hidden
        /// fixed-wavelength entry, and TableValuesDefaultValues hands it to the base table.
        /// </summary>
        private IReadOnlyList<ReferenceMaterialBaseValue> _diagnosisValuesDefaultValues;

        #region Public properties

        /// <summary>
        /// The three enum properties are created once in the constructor. A NewValue that differs
        /// from DefaultValue on any of them makes HasUnsavedData true.
        /// </summary>
        public SingleDiagnosisTypeEnumProperty DiagnosisTypeEnum { get; private set; }
        public SingleFilterPositionEnumProperty FilterPositionEnum { get; private set; }
        public SingleGainDetectEnumProperty GainDetectEnum { get; private set; }

        //scan measurement - wavelength
        public ScanWavelengthValues ScanWavelengthValues { get; private set; }

        //fixWavelength
        public SingleReferenceMaterialValueBaseProperty FixedWavelengthProperty
        {
            get
            {
                // Returns the first table row, which is the fixed wavelength when the table is
                // built from the single default entry. It returns null instead of throwing when
                // the table has no rows.
                if (TableValues.Count > 0)
                {
                    return TableValues[0];
                }
                return null;
            }
        }

        //scan measurement - wavelength
        public SingleReferenceMaterialValueBaseProperty MinWavelengthProperty
        {
            // ScanWavelengthValues is only created in InitializeDefaultValues, so these getters
            // throw a NullReferenceException if read before that has run.
            get { return ScanWavelengthValues.MinWavelength; }
        }

        public SingleReferenceMaterialValueBaseProperty MaxWavelengthProperty
        {
            get { return ScanWavelengthValues.MaxWavelength; }
        }

        /// <summary>
        /// Overrides the property HasErrors to tell whether any visible diagnosis value or scan wavelength has errors.
        /// </summary>
        public override bool HasErrors
        {
            // Table rows with errors count only while they are visible, so an invalid fixed
            // wavelength hidden during a scan diagnosis does not block. Scan wavelength errors
            // come from ScanWavelengthValues itself.
            get { return TableValues.Any(x => x.IsVisible && x.HasErrors) || ScanWavelengthValues.valuesHaveErrors; }
        }

        /// <summary>
        /// Overrides the property HasUnsavedData to tell that some manipulations happened related to the diagnosis values.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                // A changed enum makes the result true at once, before the table rows and scan
                // values are checked.
                if (DiagnosisTypeEnum.NewValue != DiagnosisTypeEnum.DefaultValue ||
                    FilterPositionEnum.NewValue != FilterPositionEnum.DefaultValue ||
                    GainDetectEnum.NewValue != GainDetectEnum.DefaultValue)
                {
                    return true;
                }

                return TableValues.Any(x => x.HasUnsavedData) || ScanWavelengthValues.HasUnsavedData;
            }
        }

        /// <summary>
        /// Diagnosis values
        /// </summary>
        public override IReadOnlyDictionary<string, object> XmlValues
        {
            get
            {
                // A new dictionary is built on each read from the current selections. The
                // wavelength entry reads TableValues[0] directly, so this needs at least one table
                // row.
                return new Dictionary<string, object>
                {
                    { _modelCompatibilityAttributeName, ModelCompatibility },
                    { _diagnosisTypeXmlAttributeName, DiagnosisTypeEnum.NewSelectedValue },
                    { _wavelengthXmlAttributeName, TableValues[0].Property.NewValue },
                    { _filterPositionXmlAttributeName, FilterPositionEnum.NewSelectedValue },
                    { _gainDetectXmlAttributeName, GainDetectEnum.NewSelectedValue },
                    { _minWavelengthXmlAttributeName, ScanWavelengthValues.MinWavelengthValue },
                    { _maxWavelengthXmlAttributeName, ScanWavelengthValues.MaxWavelengthValue }
                };
            }
        }

        /// <summary>
        /// This table has no title, because the row with combo box serves as a title
        /// </summary>
        public override string TableTitle
        {
            get { return ""; }
        }

        #endregion Public properties

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public DiagnosisBaseValues()
        {
            // The enum properties and their handlers must exist before HasUnsavedData, XmlValues
            // or InitializeWithNewValues use them.
            Initialize();
        }

        #endregion Public Methods

        #region Private Methods

        private void Initialize()
        {
            //diagnosis type
            DiagnosisTypeEnum = new SingleDiagnosisTypeEnumProperty(
                new DiagnosisTypeEnumProperty(OsmanthusText.SelectDiagnoseType, _diagnosisTypeXmlAttributeName, true));
            // The type property gets two handlers: one that recomputes visibility and the general
            // forwarder. Filter position and gain detect only get the forwarder.
            DiagnosisTypeEnum.PropertyChanged += DiagnosisTypeEnum_PropertyChanged;
            DiagnosisTypeEnum.PropertyChanged += DiagnosisValues_PropertyChanged;

            //filter position
            FilterPositionEnum = new SingleFilterPositionEnumProperty(
                new FilterPositionEnumProperty(OsmanthusText.FilterPosition, OsmanthusText.DefineFilterPosition,
                    _filterPositionXmlAttributeName, false));
            FilterPositionEnum.PropertyChanged += DiagnosisValues_PropertyChanged;

            //gain detect
            GainDetectEnum = new SingleGainDetectEnumProperty(
                new GainDetectEnumProperty(OsmanthusText.DefineGainDetect, OsmanthusText.DefineGainDetect,
                    _gainDetectXmlAttributeName, false));
            GainDetectEnum.PropertyChanged += DiagnosisValues_PropertyChanged;
        }

        /// <summary>
        /// Picks the wrapper by the runtime type of the default and gives each known wavelength
        /// kind a new instance built from the default. The cast on the next line throws for
        /// anything that is not a DiagnosisWavelengthBaseValue, so the base fallback is reached
        /// only by other subtypes of it.
        /// </summary>
        protected override SingleReferenceMaterialValueBaseProperty GetSingleReferenceMaterialValueProperty(ReferenceMaterialBaseValue defaultValue)
        {
            var diagnosisWavelengthDefaultValue = (DiagnosisWavelengthBaseValue)defaultValue;

            //create the right property type for the property (fixWavelength is default case)
            if (diagnosisWavelengthDefaultValue is DiagnosisWavelength)
            {
                return new SingleReferenceMaterialValueProperty(new DiagnosisWavelength((DiagnosisWavelength)diagnosisWavelengthDefaultValue));
            }

            if (diagnosisWavelengthDefaultValue is DiagnosisMinWavelength)
            {
                return new SingleReferenceMaterialValueProperty(new DiagnosisMinWavelength((DiagnosisMinWavelength)diagnosisWavelengthDefaultValue));
            }

            if (diagnosisWavelengthDefaultValue is DiagnosisMaxWavelength)
            {
                return new SingleReferenceMaterialValueProperty(new DiagnosisMaxWavelength((DiagnosisMaxWavelength)diagnosisWavelengthDefaultValue));
            }

            return base.GetSingleReferenceMaterialValueProperty(defaultValue);
        }

        protected override void InitializeDefaultValues()
        {
            // The fixed wavelength is limited to MinWavelength through MaxWavelength, from the
            // device minimum up to 1000. It starts hidden and is shown when the Fix type is
            // selected.
            var fixWavelengthDiagnosisValues = new DiagnosisWavelength(CommonBaseClassesText.FixWavelength,
                _wavelengthXmlAttributeName, "", MinWavelength, MaxWavelength,
                0, 0, null, true) { IsVisible = false };

            _diagnosisValuesDefaultValues = new[]
            {
                fixWavelengthDiagnosisValues
            };

            // ScanWavelengthValues is created here rather than in the constructor, and its changes
            // are forwarded like those of the enums.
            ScanWavelengthValues = new ScanWavelengthValues();
            ScanWavelengthValues.InitializeDefaultValues(_minWavelengthXmlAttributeName, _maxWavelengthXmlAttributeName, MinWavelength, MaxWavelength);
            ScanWavelengthValues.PropertyChanged += DiagnosisValues_PropertyChanged;
        }

        //devices can change the min wavelength
        protected abstract decimal MinWavelength { get; }
        /// <summary>
        /// The upper bound is always 1000, while the lower bound is left to each device through the
        /// abstract MinWavelength.
        /// </summary>
        protected decimal MaxWavelength => 1000;

        /// <summary>
        /// The base table reads its default rows through this property, so the list must be filled
        /// by InitializeDefaultValues first.
        /// </summary>
        protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues => _diagnosisValuesDefaultValues;

        public override void InitializeWithNewValues(IReferenceBaseRecord referenceBaseRecord)
        {
            // Throws an InvalidCastException unless the record is a ReferenceDiagnosisRecord. For
            // each part the default is updated first and Reset follows, so the current value
            // returns to the record's value.
            var referenceDiagnosisRecord = (ReferenceDiagnosisRecord)referenceBaseRecord;
            ((EnumBaseProperty)DiagnosisTypeEnum.Property).UpdateDefaultValue(referenceDiagnosisRecord.diagType);
            DiagnosisTypeEnum.Reset();

            //filter position
            ((EnumBaseProperty)FilterPositionEnum.Property).UpdateDefaultValue(referenceDiagnosisRecord.diagFilterPos);
            ((EnumBaseProperty)FilterPositionEnum.Property).UpdateDefaultVisibility(referenceDiagnosisRecord.diagType != EDiagType.eDiagType_None);
            // Filter position and gain detect are visible by default only when the record's
            // diagnosis type is not None. For example, a None record leaves both hidden after
            // reset.
            FilterPositionEnum.Reset();

            //Gain detect
            ((EnumBaseProperty)GainDetectEnum.Property).UpdateDefaultValue(referenceDiagnosisRecord.diagGainDetect);
            ((EnumBaseProperty)GainDetectEnum.Property).UpdateDefaultVisibility(referenceDiagnosisRecord.diagType != EDiagType.eDiagType_None);
            GainDetectEnum.Reset();

            //fixWavelength
            var wavelengthProperty = TableValues[0];
            ((DiagnosisWavelength)wavelengthProperty.Property).UpdateValues(referenceDiagnosisRecord.diagWavelength.DecimalValue, wavelengthProperty.IsVisible);
            // UpdateValues has just given the row the record's wavelength as a decimal and kept
            // its current visibility. Reset then brings the shown value back to that new default.
            wavelengthProperty.Reset();

            //scan diagnosis
            ScanWavelengthValues.InitializeWithNewValues(referenceDiagnosisRecord);
        }

        /// <summary>
        /// Resets every part that HasUnsavedData checks: the three enums, the table rows through
        /// the base class, and the scan wavelengths.
        /// </summary>
        public override void ResetValues()
        {
            DiagnosisTypeEnum.Reset();
            FilterPositionEnum.Reset();
            GainDetectEnum.Reset();
            base.ResetValues();
            ScanWavelengthValues.ResetValues();
        }

        /// <summary>
        /// Updates the texts of the filter position enum.
        /// </summary>
        /// <param name="filterPositionEnumTexts">Key values for all filter position enums.</param>
        public void UpdateFilterPositionEnumTexts(IFilterPositionEnumTexts filterPositionEnumTexts)
        {
            ((FilterPositionEnumProperty)FilterPositionEnum.Property).UpdateFilterPositionEnumTexts(filterPositionEnumTexts);
        }

        #endregion Private Methods

        #region Event Handling

        private void DiagnosisTypeEnum_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only a change of the selected type recomputes visibility. Other property names
                // raised by the same property are ignored.
                case nameof(DiagnosisTypeEnum.NewSelectedValue):
                    UpdateItemVisibility();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Executes all tasks that are necessary when any of the values possibly had been changed.
        /// </summary>
        private void DiagnosisValues_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any sub-property change is raised under this handler's own name, so listeners get
            // the same property name whichever value changed.
            RaisePropertyChanged(nameof(DiagnosisValues_PropertyChanged));
        }

        #endregion Event Handling

        #region Helper Methods

        /// <summary>
        /// Updates visibility for diagnosis items
        /// </summary>
        private void UpdateItemVisibility()
        {
            // Only Fix and Scan change visibility. Any other type, such as None, leaves every item
            // as it was.
            switch ((EDiagType)DiagnosisTypeEnum.NewSelectedValue)
            {
                //fixWavelength
                case EDiagType.eDiagType_Fix:

                    ShowItemsForFixWavelength();
                    break;

                //scan diagnosis
                case EDiagType.eDiagType_Scan:

                    ShowItemsForScanDiagnosis();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// For Fix, filter position and gain detect are shown, the fixed wavelength row is shown,
        /// and any min/max rows are hidden. The scan values then apply their own fixed-wavelength
        /// layout.
        /// </summary>
        private void ShowItemsForFixWavelength()
        {
            //parent properties
            FilterPositionEnum.IsVisible = true;
            GainDetectEnum.IsVisible = true;

            //different wavelengths
            foreach (var referenceMaterialValueBaseProperty in TableValues)
            {
                // Rows whose attribute name matches none of the three cases keep their visibility.
                switch (referenceMaterialValueBaseProperty.XmlAttributeName)
                {
                    case _wavelengthXmlAttributeName:
                        referenceMaterialValueBaseProperty.IsVisible = true;
                        break;

                    case _minWavelengthXmlAttributeName:
                    case _maxWavelengthXmlAttributeName:
                        referenceMaterialValueBaseProperty.IsVisible = false;
                        break;
                }
            }

            //scan wavelengths
            ScanWavelengthValues.ShowItemsForFixWavelength();
        }

        /// <summary>
        /// This mirrors the fixed layout: filter and gain stay shown, the fixed wavelength row is
        /// hidden, and any min/max rows are shown before the scan values switch to their scan
        /// layout.
        /// </summary>
        private void ShowItemsForScanDiagnosis()
        {
            //parent properties
            FilterPositionEnum.IsVisible = true;
            GainDetectEnum.IsVisible = true;

            //different wavelengths
            foreach (var referenceMaterialValueBaseProperty in TableValues)
            {
                switch (referenceMaterialValueBaseProperty.XmlAttributeName)
                {
                    case _wavelengthXmlAttributeName:
                        referenceMaterialValueBaseProperty.IsVisible = false;
                        break;

                    case _minWavelengthXmlAttributeName:
                    case _maxWavelengthXmlAttributeName:
                        referenceMaterialValueBaseProperty.IsVisible = true;
                        break;
                }
            }

            //scan wavelengths
            ScanWavelengthValues.ShowItemsForScanDiagnosis();
        }

        #endregion Helper Methods
    }
}
