/*
 * Holds one burette certificate row as four editable string properties (partial volume, nominal
 * value, measured value and uncertainty) and converts between them and BuretteCertificateRecord.
 * InitializeData must run first, because it builds the properties that HasError, every UpdateData
 * overload and GetBuretteCertificateRecord walk. Values reach the properties from a record, read
 * by reflection through each property's XmlAttributeName; from defaults computed for a tool type
 * and partial volume; or from another instance, matched by PropertyName. A change in any wrapped
 * property is raised again as this object's PropertyChanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    /// <summary>
    /// Represents a burette certificate data
    /// </summary>
    public class BuretteCertificateData : ObservableObject
    {
        /// <summary>
        /// Base properties built by InitializeData in the order partial volume, nominal, measured,
        /// uncertainty; each is wrapped into _properties, and the update and export methods reach
        /// them again through the wrapper's Property.
        /// </summary>
        private readonly List<IObservableDataProperty> _dataList = new List<IObservableDataProperty>();

        #region Properties

        /// <summary>
        /// Null until InitializeData assigns it, so HasError and the update and export methods
        /// depend on InitializeData having run.
        /// </summary>
        private IReadOnlyList<IValidatableDataProperty> _properties;

        /// <summary>
        /// Gets properties list
        /// </summary>
        public IReadOnlyList<IValidatableDataProperty> Properties
        {
            get => _properties;
        }

        /// <summary>
        /// Gets a value indicating whether data has error
        /// </summary>
        public bool HasError
        {
            get => this.Properties.Any(x => x.HasErrors);
        }
        #endregion

        #region Operations

        /// <summary>
        /// Initializes data for <see cref="BuretteCertificateData"/>
        /// </summary>
        /// <param name="buretteCertificateRecord"></param>
        public void InitializeData(BuretteCertificateRecord buretteCertificateRecord)
        {
            // The second argument matches a BuretteCertificateRecord property name; the reflection
            // lookups in UpdateData and GetBuretteCertificateRecord go through XmlAttributeName,
            // so these strings must stay equal to the record's property names or the lookup finds
            // nothing.
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:PartialVolumePercent", "PartialVolume", true,
                buretteCertificateRecord.PartialVolume, 20));
            _dataList.Add(new CalibrationToolNumberWithRangeProperty("Aquarius:NominalValueML", "NominalValue", true,
                buretteCertificateRecord.NominalValue, 0m, 20, 4, false));
            _dataList.Add(new CalibrationToolNumberWithRangeProperty("Aquarius:CalibratedVolumeML", "MeasuredValue", false,
                buretteCertificateRecord.MeasuredValue, 0m, 100, 4, false));
            _dataList.Add(new CalibrationToolNumberWithRangeProperty("Aquarius:UncertaintyUL", "Uncertainty", false,
                buretteCertificateRecord.Uncertainty, 0m, 50, 1, false));
            var singleProperties = new List<CalibrationToolSingleStringProperty>();
            foreach (var property in _dataList)
            {
                // The cast requires every entry in _dataList to derive from
                // CalibrationToolBaseStringProperty; the update and export methods rely on the
                // same cast to reach XmlAttributeName, UpdateValues and NewValue.
                var item = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)property);
                item.PropertyChanged += Data_PropertyChanged;
                singleProperties.Add(item);
            }
            _properties = singleProperties;
        }

        protected virtual void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any inner change is passed on under the handler's own name rather than the changed
            // property's, so listeners only learn that something in this row changed.
            RaisePropertyChanged(nameof(Data_PropertyChanged));
        }

        /// <summary>
        /// Updates data of <see cref="BuretteCertificateData"/> to std values
        /// </summary>
        /// <param name="toolType"></param>
        /// <param name="partialVolume"></param>
        public void UpdateData(CalibrationToolType toolType, PartialVolume partialVolume)
        {
            var partialVolumeString = string.Empty;
            var buretteVolume = 0m;
            var partialVolumeValueInPercent = 0m;
            // A tool type other than the three reference burettes leaves buretteVolume at 0, so
            // the nominal value becomes 0.
            switch (toolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    buretteVolume = 10;
                    break;
                case CalibrationToolType.ReferenceBurette5ML:
                    buretteVolume = 5;
                    break;
                case CalibrationToolType.ReferenceBurette2ML:
                    buretteVolume = 2;
                    break;
            }

            // An unlisted partial volume leaves the factor at 0 and the partial volume text empty.
            switch (partialVolume)
            {
                case Data.ServiceTools.CalibrationTestTools.PartialVolume.TenPercent:
                    partialVolumeValueInPercent = 0.1m;
                    partialVolumeString = "10";
                    break;
                case Data.ServiceTools.CalibrationTestTools.PartialVolume.FiftyPercent:
                    partialVolumeValueInPercent = 0.5m;
                    partialVolumeString = "50";
                    break;
                case Data.ServiceTools.CalibrationTestTools.PartialVolume.OneHundredPrecent:
                    partialVolumeValueInPercent = 1m;
                    partialVolumeString = "100";
                    break;
            }

            // Example: ReferenceBurette5ML with FiftyPercent gives 5 * 0.5 = 2.5; 10 mL with
            // TenPercent gives 1.0, because the decimal keeps the one fractional digit of 0.1.
            var nominalValue = buretteVolume * partialVolumeValueInPercent;

            // Formatted with the current culture, e.g. "2,5" under a culture that uses a comma;
            // GetBuretteCertificateRecord turns the separator back into '.' on export.
            var nominalValueAsString = nominalValue.ToString(CultureInfo.CurrentCulture);

            // Measured value and uncertainty are blanked, so applying a tool type discards
            // whatever was entered there.
            var newBuretteCertificateRecord = new BuretteCertificateRecord()
            {
                PartialVolume = partialVolumeString,
                NominalValue = nominalValueAsString,
                MeasuredValue = string.Empty,
                Uncertainty = string.Empty
            };

            UpdateData(newBuretteCertificateRecord);
        }

        /// <summary>
        /// Updates data in <see cref="BuretteCertificateData"/>
        /// </summary>
        /// <param name="buretteCertificateRecord"></param>
        private void UpdateData(BuretteCertificateRecord buretteCertificateRecord)
        {

            // Each base property takes the record property named by its XmlAttributeName; if the
            // record has no such property, null is passed to UpdateValues. Reset is called on the
            // wrapper after each value update.
            foreach (var property in _properties)
            {
                if (property is CalibrationToolSingleStringProperty calibrationToolSingleStringProperty)
                {
                    var baseStringProperty = (CalibrationToolBaseStringProperty)calibrationToolSingleStringProperty.Property;
                    var paramValue = buretteCertificateRecord.GetType().GetProperty(baseStringProperty.XmlAttributeName)?.GetValue(buretteCertificateRecord);
                    baseStringProperty.UpdateValues((string)paramValue);
                    calibrationToolSingleStringProperty.Reset();
                }
            }
        }

        /// <summary>
        /// Updates data in <see cref="BuretteCertificateData"/> with another burette certificate object
        /// </summary>
        /// <param name="buretteCertificateData"></param>
        public void UpdateData(BuretteCertificateData buretteCertificateData)
        {
            foreach (var property in _properties)
            {
                if (property is CalibrationToolSingleStringProperty calibrationToolSingleStringProperty)
                {
                    var baseStringProperty = (CalibrationToolBaseStringProperty)calibrationToolSingleStringProperty.Property;
                    // Matched by PropertyName, not by position; the other row's NewValue is
                    // copied, and First throws InvalidOperationException if no property with that
                    // name exists there.
                    var paramValue = ((SingleStringBaseProperty)buretteCertificateData.Properties.First(x => x.PropertyName == baseStringProperty.PropertyName)).NewValue;
                    baseStringProperty.UpdateValues(paramValue);
                    calibrationToolSingleStringProperty.Reset();
                }
            }
        }

        /// <summary>
        /// Gets burette certificate record created of <see cref="BuretteCertificateRecord"/>
        /// </summary>
        /// <returns></returns>
        public BuretteCertificateRecord GetBuretteCertificateRecord()
        {
            var record = new BuretteCertificateRecord();
            var recordType = record.GetType();
            foreach (var property in _properties)
            {
                if (property is CalibrationToolSingleStringProperty calibrationToolSingleStringProperty)
                {
                    var baseStringProperty = (CalibrationToolBaseStringProperty)calibrationToolSingleStringProperty.Property;
                    // An attribute name with no matching record property is skipped by the
                    // null-conditional call, leaving that record field unset.
                    recordType.GetProperty(baseStringProperty.XmlAttributeName)?.SetValue(record, baseStringProperty.NewValue);
                }
            }
            // Convert the decimal separator to '.' for the stored record
            record.NominalValue = record.NominalValue.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            record.MeasuredValue = record.MeasuredValue.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            record.Uncertainty = record.Uncertainty.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            // Example: under a culture with ',' as separator, a nominal value "2,5" is stored as
            // "2.5"; PartialVolume is not converted.
            return record;
        }

        #endregion
    }
}
