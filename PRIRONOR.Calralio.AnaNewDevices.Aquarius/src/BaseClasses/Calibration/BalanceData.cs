/*
 * Builds the editable fields of a balance calibration entry and turns them into a BalanceRecord.
 * InitializeData creates five underlying data properties and wraps each one in a validatable
 * property chosen by its runtime type. It then subscribes to each wrapper's changes. Properties,
 * HasError, HasUnsavedData and SerialNumber all read those wrappers. GetBalanceRecord copies each
 * wrapper's new value into the record by reflection, matching the property's XmlAttributeName to a
 * record property name. InitializeData must run before any other member is used, because until
 * then the wrapper list is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    public class BalanceData : ObservableObject
    {
        #region Fields

        /// <summary>
        /// Holds the unwrapped data properties in creation order; Properties holds their wrappers
        /// in the same order.
        /// </summary>
        private readonly List<IObservableDataProperty> _dataList = new List<IObservableDataProperty>();

        #endregion

        #region Properties

        private IReadOnlyList<IValidatableDataProperty> _properties;
        public IReadOnlyList<IValidatableDataProperty> Properties => _properties;
        /// <summary>
        /// True as soon as any one wrapper reports errors; an empty list gives false.
        /// </summary>
        public bool HasError => Properties.Any(x=>x.HasErrors);
        public string SerialNumber => GetSerialNumber();

        #endregion
        public bool HasUnsavedData => Properties.Any(x=>x.HasUnsavedData);
        #region Public methods

        public void InitializeData()
        {
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:SerialNumber", "SerialNumber",
                                                             false, "", 20));
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:BalanceModel", "BalanceModel",
                                                             false, "", 20));
            _dataList.Add(new CalibrationToolStringProperty("Aquarius:CertificateNumber", "CertificateNumber",
                                                             false, "", 20));
            // The certificate date starts at the local date and time of the InitializeData call.
            _dataList.Add(new CalibrationToolCertificateDateProperty("Aquarius:CertificateIssueDate", "LastCertificationDate",
                                                                      false, DateTime.Now));

            _dataList.Add(new BalanceConnectedProperty("Aquarius:BalanceConnected", "BalanceConnected",
                                                       BalanceConnected.Select));
            // Calling InitializeData again appends five more entries to _dataList, so the rebuilt
            // list would hold ten wrappers with each field twice.
            List<IValidatableDataProperty> properties = new List<IValidatableDataProperty>();
            foreach (var dataProperty in _dataList)
            {
                IValidatableDataProperty validatableProperty;
                // The wrapper type follows the data property's runtime type: dates and the
                // balance-connected enum get their own wrappers, and everything else is cast to
                // CalibrationToolBaseStringProperty, so a new kind of entry must match an earlier
                // check or derive from that type, or the cast throws.
                if (dataProperty is CalibrationToolCertificateDateProperty certificateDateProperty)
                {
                    validatableProperty = new SingleDateWithNameKeyProperty(certificateDateProperty);
                }
                else if (dataProperty is BalanceConnectedProperty balanceConnectedProperty)
                {
                    validatableProperty = new SingleEnumDeviceProperty(balanceConnectedProperty,"");
                }
                else
                {
                    validatableProperty = new CalibrationToolSingleStringProperty
                                          ((CalibrationToolBaseStringProperty) dataProperty);
                }

                // Subscribing here is what lets a change in any single field reach listeners of
                // this object.
                validatableProperty.PropertyChanged += Data_PropertyChanged;
                properties.Add(validatableProperty);
            }
            _properties = properties;
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name sent is the handler's own name, not the name of the field that changed.
            RaisePropertyChanged(nameof(Data_PropertyChanged));
        }

        public BalanceRecord GetBalanceRecord()
        {
            BalanceRecord record = new BalanceRecord();
            Type type = record.GetType();

            // Each wrapper's underlying property names the BalanceRecord property to fill; a name
            // with no matching public property is skipped by the null-conditional call, and a
            // value whose type doesn't fit the record property makes SetValue throw.
            foreach (var validatableDataProperty in _properties)
            {
                if (validatableDataProperty is CalibrationToolSingleStringProperty stringProperty)
                {
                    var property = (CalibrationToolBaseStringProperty) stringProperty.Property;
                    var recordProperty = type.GetProperty(property.XmlAttributeName);
                    recordProperty?.SetValue(record,property.NewValue);
                }
                else if (validatableDataProperty is SingleDateWithNameKeyProperty dateProperty)
                {
                    var property = (CalibrationToolCertificateDateProperty) dateProperty.Property;
                    var recordProperty = type.GetProperty(property.XmlAttributeName);
                    recordProperty?.SetValue(record,property.NewValue);
                }
                else if (validatableDataProperty is SingleEnumDeviceProperty enumProperty)
                {
                    var property = (BalanceConnectedProperty) enumProperty.Property;
                    var recordProperty = type.GetProperty(property.XmlAttributeName);
                    recordProperty?.SetValue(record, property.NewValue);
                }
            }
            return record;
        }

        private string GetSerialNumber()
        {
            string serialNumber = string.Empty;
            // The match is against AquariusText.SerialNumber, and a wrapper found this way is
            // assumed to be a string wrapper; with no match the result is an empty string.
            var serialNumberProperty = Properties.FirstOrDefault(
                x => x.PropertyName == AquariusText.SerialNumber);
            if (serialNumberProperty != null)
            {
                serialNumber = ((CalibrationToolSingleStringProperty) serialNumberProperty).NewValue;
            }
            return serialNumber;
        }
        #endregion
    }
}
