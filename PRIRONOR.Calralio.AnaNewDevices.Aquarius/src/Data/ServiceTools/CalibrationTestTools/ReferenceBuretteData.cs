/*
 * Represents one reference burette as a set of editable, validatable properties. `InitializeData`
 * builds four inner data properties (serial number, certificate number, volume and last
 * certification date) and wraps each one in a validatable property whose changes are re-raised
 * from this object. Values come in from a `ReferenceBuretteRecord` by reflection on each
 * property's `XmlAttributeName`, or from another instance by matching `PropertyName`.
 * `GetReferenceBuretteRecord` writes the current values back by reflection. The record's
 * glass-cylinder serial and burette type have no property here, so they are not carried through.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class ReferenceBuretteData : ObservableObject
    {
        /// <summary>
        /// Inner data objects, filled by `CreateDataList` in a fixed order; each entry gets one
        /// wrapper in `_properties`.
        /// </summary>
        private List<IObservableDataProperty> _dataList = new List<IObservableDataProperty>();
        /// <summary>
        /// Null until `InitializeData` runs, so `HasError`, `SerialNumber`, the `UpdateData`
        /// overloads and `GetReferenceBuretteRecord` all need that call first.
        /// </summary>
        private IReadOnlyList<IValidatableDataProperty> _properties;

        public IReadOnlyList<IValidatableDataProperty> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// True as soon as any single wrapper reports errors.
        /// </summary>
        public bool HasError
        {
            get { return Properties.Any(x => x.HasErrors); }
        }

        public string SerialNumber
        {
            get { return GetSerialNumber(); }
        }

        public void InitializeData(ReferenceBuretteRecord referenceBuretteRecord)
        {
            // `_dataList` must be filled before the wrappers are built from it, so these two calls
            // cannot be swapped.
            CreateDataList(referenceBuretteRecord);
            _properties = InitializeCalibrationToolProperties();
        }

        private void CreateDataList(ReferenceBuretteRecord referenceBuretteRecord)
        {
            // Each second argument is the same name as the `ReferenceBuretteRecord` property whose
            // value is passed in that call.
            _dataList.Add(new CalibrationToolStringProperty(
                "Aquarius:SerialNumber"
                , "SerialNumber"
                , false
                , referenceBuretteRecord.SerialNumber
                , 20));

            _dataList.Add(new CalibrationToolStringProperty(
                "Aquarius:CertificateNumber"
                , "CertificateNumber"
                , false
                , referenceBuretteRecord.CertificateNumber
                , 20));

            _dataList.Add(new CalibrationToolStringProperty(
                "Aquarius:VolumeMl"
                , "Volume"
                , true
                , referenceBuretteRecord.Volume
                , 20));

            // The only date entry; `GetDataProperty` gives it the date wrapper instead of a string
            // wrapper.
            _dataList.Add(new CalibrationToolCertificateDateProperty(
                "Aquarius:LastCertificationDate"
                , "LastCertificationDate"
                , false
                , referenceBuretteRecord.LastCertificationDate));
        }

        private IReadOnlyList<IValidatableDataProperty> InitializeCalibrationToolProperties()
        {
            List<IValidatableDataProperty> properties = new List<IValidatableDataProperty>();

            foreach (var data in _dataList)
            {
                var property = GetDataProperty(data);
                property.PropertyChanged += Data_PropertyChanged;
                properties.Add(property);
            }

            return properties;
        }

        /// <summary>
        /// Date properties get a `SingleDateWithNameKeyProperty`. Every other entry is cast to
        /// `CalibrationToolBaseStringProperty`, so any new data type must derive from it or the
        /// cast throws.
        /// </summary>
        private static IValidatableDataProperty GetDataProperty(IObservableDataProperty data)
        {
            IValidatableDataProperty property;

            if (data is CalibrationToolCertificateDateProperty)
            {
                property = new SingleDateWithNameKeyProperty((CalibrationToolCertificateDateProperty)data);
            }
            else
            {
                property = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)data);
            }

            return property;
        }

        /// <summary>
        /// Re-raises under a fixed name, as the other data classes here do.
        /// </summary>
        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Data_PropertyChanged");
        }

        /// <summary>
        /// Builds an empty record with today's date, so a new burette starts with blank text
        /// fields.
        /// </summary>
        public void InitializeData()
        {
            ReferenceBuretteRecord referenceBuretteRecord = new ReferenceBuretteRecord()
            {
                SerialNumber = string.Empty,
                SerialNumberOfGlassCylinder = string.Empty,
                CertificateNumber = string.Empty,
                BuretteType = string.Empty,
                Volume = string.Empty,
                LastCertificationDate = DateTime.Now
            };

            InitializeData(referenceBuretteRecord);
        }

        /// <summary>
        /// Maps the 10, 5 and 2 ml tool types to volume text; any other type leaves Volume empty.
        /// Every other field is reset to empty, and the date is reset to now.
        /// </summary>
        public void UpdateData(CalibrationToolType toolType)
        {
            string volumeInMl = string.Empty;

            switch (toolType)
            {
                case CalibrationToolType.ReferenceBurette10ML:
                    volumeInMl = "10";
                    break;
                case CalibrationToolType.ReferenceBurette5ML:
                    volumeInMl = "5";
                    break;
                case CalibrationToolType.ReferenceBurette2ML:
                    volumeInMl = "2";
                    break;
            }

            ReferenceBuretteRecord referenceBuretteRecord = new ReferenceBuretteRecord()
            {
                SerialNumber = string.Empty,
                SerialNumberOfGlassCylinder = string.Empty,
                CertificateNumber = string.Empty,
                BuretteType = string.Empty,
                Volume = volumeInMl,
                LastCertificationDate = DateTime.Now
            };

            UpdateData(referenceBuretteRecord);
        }

        /// <summary>
        /// For each wrapper, reads the record property named by `XmlAttributeName`. If the record
        /// has no such property, `?.` yields null, so the value becomes null.
        /// </summary>
        private void UpdateData(ReferenceBuretteRecord referenceBuretteRecord)
        {
            foreach (var property in _properties)
            {
                if (property is CalibrationToolSingleStringProperty singleStringProperty)
                {
                    CalibrationToolBaseStringProperty toolingProperty = (CalibrationToolBaseStringProperty)(singleStringProperty).Property;
                    var rawValue = referenceBuretteRecord.GetType().GetProperty(toolingProperty.XmlAttributeName)?.GetValue(referenceBuretteRecord, null);
                    toolingProperty.UpdateValues((string)rawValue);
                    singleStringProperty.Reset();
                }
                else if(property is SingleDateWithNameKeyProperty singlePropertyDate)                    
                {
                    CalibrationToolCertificateDateProperty toolingProperty = (CalibrationToolCertificateDateProperty)(singlePropertyDate).Property;
                    var rawValue = referenceBuretteRecord.GetType().GetProperty(toolingProperty.XmlAttributeName)?.GetValue(referenceBuretteRecord, null);
                    toolingProperty.UpdateValues((DateTime?)rawValue);
                    singlePropertyDate.Reset();
                }
            }
        }

        /// <summary>
        /// Matches wrappers by `PropertyName` and copies the other instance's `NewValue`, which
        /// holds its edited values. `First` throws if the other instance lacks a name, so both
        /// instances must be built by the same `CreateDataList`.
        /// </summary>
        public void UpdateData(ReferenceBuretteData referenceBuretteData)
        {
            foreach (var property in _properties)
            {
                if (property is CalibrationToolSingleStringProperty singleStringProperty)
                {
                    CalibrationToolBaseStringProperty toolingProperty = (CalibrationToolBaseStringProperty)(singleStringProperty).Property;
                    string rawValue = (referenceBuretteData.Properties.First(x => x.PropertyName == toolingProperty.PropertyName) as SingleStringBaseProperty).NewValue;
                    toolingProperty.UpdateValues(rawValue);
                    singleStringProperty.Reset();
                }
                else if (property is SingleDateWithNameKeyProperty singlePropertyDate)
                {
                    CalibrationToolCertificateDateProperty toolingProperty = (CalibrationToolCertificateDateProperty)(singlePropertyDate).Property;
                    DateTime? rawValue = (referenceBuretteData.Properties.First(x => x.PropertyName == toolingProperty.PropertyName) as SingleDateWithNameKeyProperty).NewValue;
                    toolingProperty.UpdateValues(rawValue);
                    singlePropertyDate.Reset();
                }
            }
        }

        /// <summary>
        /// Starts from a new record and sets only the properties that have a wrapper; the others
        /// keep whatever the new record holds.
        /// </summary>
        public ReferenceBuretteRecord GetReferenceBuretteRecord()
        {
            ReferenceBuretteRecord referenceBuretteRecord = new ReferenceBuretteRecord();
            var type = referenceBuretteRecord.GetType();

            foreach (var property in _properties)
            {
                if (property is CalibrationToolSingleStringProperty singleStringProperty)
                {
                    CalibrationToolBaseStringProperty data = (CalibrationToolBaseStringProperty)(singleStringProperty).Property;
                    type.GetProperty(data.XmlAttributeName)?.SetValue(referenceBuretteRecord, data.NewValue);
                }
                else if (property is SingleDateWithNameKeyProperty singlePropertyDate)
                {
                    CalibrationToolCertificateDateProperty data = (CalibrationToolCertificateDateProperty)(singlePropertyDate).Property;
                    type.GetProperty(data.XmlAttributeName)?.SetValue(referenceBuretteRecord, data.NewValue);
                }
            }

            return referenceBuretteRecord;
        }

        /// <summary>
        /// Returns an empty string when no property name equals the localized
        /// `AquariusText.SerialNumber`.
        /// </summary>
        private string GetSerialNumber()
        {
            string serialNumber = string.Empty;

            var serialNumberProperty = Properties.FirstOrDefault(x => x.PropertyName == AquariusText.SerialNumber);

            if (serialNumberProperty != null)
            {
                serialNumber = ((CalibrationToolSingleStringProperty)serialNumberProperty).NewValue;
            }

            return serialNumber;
        }
    }
}
