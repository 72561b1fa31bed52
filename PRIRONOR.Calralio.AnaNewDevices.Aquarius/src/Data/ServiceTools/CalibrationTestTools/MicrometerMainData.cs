/*
 * Holds the five editable fields of one micrometer record as data properties, each wrapped in a
 * validatable single-value property that is exposed through Properties. The five fields are serial
 * number, model, supplier, certificate number and last certification date. InitializeData builds
 * the data properties and the wrappers once. The UpdateData overloads then overwrite their values
 * in place, either from a blank record or from another instance, and GetMicrometerRecord turns the
 * current values back into a MicrometerRecord. Values move between the record and the properties
 * by reflection on each property's XmlAttributeName. Change events from every wrapper are
 * re-raised as a single notification.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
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
    public class MicrometerMainData : ObservableObject
    {
        #region [ Private Members ]
        /// <summary>
        /// Each InitializeData call appends five entries to this list. _properties is rebuilt from
        /// everything in it.
        /// </summary>
        List<IObservableDataProperty> _dataList = new List<IObservableDataProperty>();
        #endregion

        #region [ Public Properties ]
        /// <summary>
        /// Null until InitializeData runs, and HasError, SerialNumber and both UpdateData overloads
        /// read it.
        /// </summary>
        IReadOnlyList<IValidatableDataProperty> _properties;
        public IReadOnlyList<IValidatableDataProperty> Properties
        {
            get { return _properties; }
        }

        public bool HasError
        {
            // True as soon as any single wrapper reports errors.
            get { return this.Properties.Any(x => x.HasErrors); }
        }

        /// <summary>
        /// Computed from the current NewValue each time it is read, so it follows unsaved edits.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return GetSerialNumber();
            }
        }

        #endregion

        #region [ Constructor ]
        public void InitializeData(MicrometerRecord micrometerRecord)
        {
            // Record values are passed in directly here. Later reads and writes go through
            // XmlAttributeName by reflection, so each name must match a MicrometerRecord property
            // or that field is silently skipped.
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:SerialNumber", "SerialNumber", false, micrometerRecord.SerialNumber, 20));
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:Model", "Model", false, micrometerRecord.Model, 20));
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:Manufacturer", "Supplier", false, micrometerRecord.Supplier, 20));
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:CertificateNumber", "CertificateNumber", false, micrometerRecord.CertificateNumber, 20));
            _dataList.Add(new CalibrationToolCertificateDateProperty("Aquarius:LastCertificationDate", "LastCertificationDate", false, micrometerRecord.LastCertificationDate));


            List<IValidatableDataProperty> list = new List<IValidatableDataProperty>();

            foreach (var item in _dataList)
            {
                IValidatableDataProperty property = null;
                // Only the certificate date becomes a date wrapper. Every other entry is cast to
                // CalibrationToolBaseStringProperty, so any new non-date field must derive from
                // it.
                if (item is CalibrationToolCertificateDateProperty)
                {
                    property = new SingleDateWithNameKeyProperty((CalibrationToolCertificateDateProperty)item);
                }
                else
                {
                    property = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)item);
                }
                property.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);

                list.Add(property);
            }
            _properties = list;
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged("Data_PropertyChanged");
        }

        /// <summary>
        /// Used for a fresh scratch entry: blank strings, and the current time as the certification
        /// date.
        /// </summary>
        public void InitializeData()
        {
            MicrometerRecord micrometerRecord = new MicrometerRecord()
            {
                SerialNumber = string.Empty,
                Model = string.Empty,
                Supplier = string.Empty,
                CertificateNumber = string.Empty,
                LastCertificationDate = DateTime.Now,
            };

            InitializeData(micrometerRecord);
        } 
        #endregion

        #region [ Methods ]
        /// <summary>
        /// Resets the values to blanks inside the existing objects, so event subscriptions made in
        /// InitializeData stay attached.
        /// </summary>
        public void UpdateData()
        {
            MicrometerRecord micrometerRecord = new MicrometerRecord()
            {
                SerialNumber = string.Empty,
                Model = string.Empty,
                Supplier = string.Empty,
                CertificateNumber = string.Empty,
                LastCertificationDate = DateTime.Now,
            };

            UpdateData(micrometerRecord);
        }

        /// <summary>
        /// Uses reflection by XmlAttributeName. If the record has no property with that name, ?.
        /// yields null, so the field is updated with null.
        /// </summary>
        private void UpdateData(MicrometerRecord micrometerRecord)
        {
            foreach (var item in _properties)
            {
                if (item is CalibrationToolSingleStringProperty)
                {
                    var singleData = item as CalibrationToolSingleStringProperty;
                    var correspondingProperty = (CalibrationToolBaseStringProperty)singleData.Property;
                    // The cast with "as string" also gives null if the record property exists but
                    // is not a string.
                    var correspondingValue = micrometerRecord.GetType().GetProperty(correspondingProperty.XmlAttributeName)?.GetValue(micrometerRecord) as string;
                    correspondingProperty.UpdateValues(correspondingValue);
                    singleData.Reset();
                }
                else if(item is SingleDateWithNameKeyProperty)
                {
                    var singleData = item as SingleDateWithNameKeyProperty;
                    var correspondingProperty = (CalibrationToolCertificateDateProperty)singleData.Property;
                    var correspondingValue = micrometerRecord.GetType().GetProperty(correspondingProperty.XmlAttributeName)?.GetValue(micrometerRecord) as DateTime?;
                    correspondingProperty.UpdateValues(correspondingValue);
                    singleData.Reset();
                }
            }
        }

        /// <summary>
        /// Matches fields by PropertyName and copies the source's NewValue. First throws if the
        /// source has no field with that name, so the source must have been initialized the same
        /// way.
        /// </summary>
        public void UpdateData(MicrometerMainData micrometerMainData)
        {
            foreach (var item in _properties)
            {
                if (item is CalibrationToolSingleStringProperty)
                {
                    var singleData = item as CalibrationToolSingleStringProperty;
                    var property = (CalibrationToolBaseStringProperty)singleData.Property;
                    string correspondingValue = ((SingleStringBaseProperty)micrometerMainData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;
                    property.UpdateValues(correspondingValue);
                    singleData.Reset();
                }
                else if (item is SingleDateWithNameKeyProperty)
                {
                    var singleData = item as SingleDateWithNameKeyProperty;
                    var property = (CalibrationToolCertificateDateProperty)singleData.Property;
                    DateTime? correspondingValue = ((SingleDateWithNameKeyProperty)micrometerMainData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;
                    property.UpdateValues(correspondingValue);
                    singleData.Reset();
                }
            }
        }

        /// <summary>
        /// The reverse of UpdateData(MicrometerRecord). A field whose XmlAttributeName has no
        /// matching record property is skipped, and that record member keeps its default.
        /// </summary>
        public MicrometerRecord GetMicrometerRecord()
        {
            MicrometerRecord micrometerRecord = new MicrometerRecord();
            var type = micrometerRecord.GetType();

            foreach (var item in _properties)
            {
                if (item is CalibrationToolSingleStringProperty)
                {
                    var singleData = item as CalibrationToolSingleStringProperty;
                    var correspondingProperty = (CalibrationToolBaseStringProperty)singleData.Property;
                    type.GetProperty(correspondingProperty.XmlAttributeName)?.SetValue(micrometerRecord, correspondingProperty.NewValue);
                }
                else if (item is SingleDateWithNameKeyProperty)
                {
                    var singleData = item as SingleDateWithNameKeyProperty;
                    var correspondingProperty = (CalibrationToolCertificateDateProperty)singleData.Property;
                    type.GetProperty(correspondingProperty.XmlAttributeName)?.SetValue(micrometerRecord, correspondingProperty.NewValue);
                }
            }

            return micrometerRecord;
        }

        private string GetSerialNumber()
        {
            string result = String.Empty;
            // If no wrapper carries this name the result stays String.Empty. The cast assumes the
            // matching wrapper is a string wrapper.
            var property = Properties.FirstOrDefault(x => x.PropertyName == AquariusText.SerialNumber);
            if(property!=null)
                result = ((CalibrationToolSingleStringProperty)property).NewValue;
            return result;
        } 
        #endregion
    }
}
