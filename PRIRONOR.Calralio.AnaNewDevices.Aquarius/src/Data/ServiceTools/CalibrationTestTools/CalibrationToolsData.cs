/*
 * Editable field sets for calibration tools. Each data class builds typed text, number-range or
 * certificate-date properties from a database record and wraps each one in a single-value property
 * that raises change events. The edited values are written back into a new record by reflection.
 * The XmlAttributeName of each property must equal a property name on the record type, because
 * UpdateData and the Get...Record methods look record properties up by that string. InitializeData
 * has to run first, since Properties stays null until it does, and any field change is re-raised
 * by the owning class under one fixed name.
 */
using System;
using System.Globalization;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PdkDb = PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    /// <summary>
    /// Wraps a certificate date property for single-value editing; it adds nothing to
    /// SingleDateBaseProperty beyond accepting only CalibrationToolCertificateDateProperty.
    /// </summary>
    public class CalibrationToolSingleDateProperty : SingleDateBaseProperty
    {
        public CalibrationToolSingleDateProperty(CalibrationToolCertificateDateProperty dateInfo)
            : base (dateInfo)
        {
        }
    }

    public class CalibrationToolSingleStringProperty : SingleStringBaseProperty
    {
        /// <summary>
        /// Typed reference to the wrapped property, kept next to the base's copy so IsReadOnly and
        /// PropertyNameKey can be read without casting.
        /// </summary>
        private readonly CalibrationToolBaseStringProperty _property;

        public bool IsReadOnly
        {
            get { return _property.IsReadOnly; }
        }

        public string PropertyNameKey
        {
            get { return _property.PropertyNameKey; }
        }

        public CalibrationToolSingleStringProperty(CalibrationToolBaseStringProperty property) : base(property)
        {
            _property = property;
        }
    }

    /// <summary>
    /// Text field with a length limit, which is 20 characters unless the caller passes another
    /// value. The label field of DCVoltageAccuracyData, for example, passes 25.
    /// </summary>
    public class CalibrationToolStringProperty : CalibrationToolBaseStringProperty
    {
        private readonly int _maxLength;

        public CalibrationToolStringProperty(
            string propertyNameKey,
            string xmlAttributeName,
            bool isReadOnly,
            string propertyValue = "",
            int maxLength = 20
            ) : base(
                propertyNameKey,
                xmlAttributeName,
                isReadOnly,
                propertyValue
            )
        {
            _maxLength = maxLength;
        }

        /// <summary>
        /// Copy constructor: takes the name key, attribute name and read-only flag from the source,
        /// uses its DefaultValue as the starting value and passes 20 as the length limit.
        /// </summary>
        public CalibrationToolStringProperty(CalibrationToolStringProperty calibrationToolStringProperty)
            : this(
                calibrationToolStringProperty.PropertyNameKey,
                calibrationToolStringProperty.XmlAttributeName,
                calibrationToolStringProperty.IsReadOnly,
                calibrationToolStringProperty.DefaultValue,
                20
            )
        {
        }

        /// <summary>
        /// Rejects a value by throwing ArgumentException with a localized message, and the checks
        /// run in order. An empty string reports the empty-field message before length or
        /// characters are looked at. With the default limit of 20, a 21-character value fails the
        /// length check even if it also holds an invalid character.
        /// </summary>
        protected override void CheckValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(Properties.AquariusText.ArgumentExceptionEmptyFieldNotAllowed);
            }
            if (value.Length > _maxLength)
            {
                throw new ArgumentException(string.Format(Properties.AquariusText.ArgumentExceptionMaxCharacters, _maxLength));
            }
            if (value.IndexOfAny(AquariusConstants.InvalidCharacters) != -1)
            {
                throw new ArgumentException(Properties.AquariusText.NotAllowedCharacters);
            }
        }
    }

    /// <summary>
    /// Editor for one DC voltage accuracy row with four fields: a read-only label, a read-only
    /// range, and two editable percentages bounded by 0 and 100.
    /// </summary>
    public class DCVoltageAccuracyData : ObservableObject
    {
        #region Variables
        /// <summary>
        /// Raw properties in creation order; InitializeData appends to this list and then wraps
        /// each entry to form Properties.
        /// </summary>
        private readonly System.Collections.Generic.List<IObservableDataProperty> _dataList =
                           new System.Collections.Generic.List<IObservableDataProperty>();

        private System.Collections.Generic.IReadOnlyList<IValidatableDataProperty> _properties;
        #endregion

        public System.Collections.Generic.IReadOnlyList<IValidatableDataProperty> Properties
        {
            get { return _properties; }
        }

        public bool HasError
        {
            // Needs InitializeData to have run, since Properties is null before that.
            get { return Properties.Any(x => x.HasErrors); }
        }

        /// <summary>
        /// Builds the fields from the record and subscribes to each wrapper's change event, so this
        /// object notifies whenever any field changes.
        /// </summary>
        public void InitializeData(PdkDb.Data.Aquarius.DcVoltageAccuracyRecord dcVoltageAccuracyRecord)
        {
            // The label uses an empty name key and allows up to 25 characters instead of the
            // default 20.
            _dataList.Add(
                new CalibrationToolStringProperty(
                    string.Empty,
                    "NoLabel",
                    true,
                    dcVoltageAccuracyRecord.NoLabel,
                    maxLength: 25
                )
            );
            _dataList.Add(
                new CalibrationToolStringProperty(
                    "Aquarius:RangeV",
                    "Range",
                    true,
                    dcVoltageAccuracyRecord.Range,
                    maxLength: 20
                )
            );
            // Falls back to PercentReading1 when PercentReading is null, and to an empty string
            // when both are null. The range percentage below follows the same pattern with
            // PercentReading2.
            _dataList.Add(
                new CalibrationToolNumberWithRangeProperty(
                    "Aquarius:PercentReading",
                    "PercentReading",
                    false,
                    dcVoltageAccuracyRecord.PercentReading ?? dcVoltageAccuracyRecord.PercentReading1 ?? string.Empty,
                    0,
                    100,
                    4,
                    isExcludingMaxValue: true
                )
            );
            _dataList.Add(
                new CalibrationToolNumberWithRangeProperty(
                    "Aquarius:PercentRange",
                    "PercentRange",
                    false,
                    dcVoltageAccuracyRecord.PercentRange ?? dcVoltageAccuracyRecord.PercentReading2 ?? string.Empty,
                    0,
                    100,
                    4,
                    isExcludingMaxValue: true
                )
            );

            // Every entry, the number-range properties included, is cast to
            // CalibrationToolBaseStringProperty, so any field added to _dataList must derive from
            // that type.
            var singleStringProperty = new System.Collections.Generic.List<CalibrationToolSingleStringProperty>();
            foreach (var p in _dataList)
            {
                var sP = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)p);
                sP.PropertyChanged += Data_PropertyChanged;
                singleStringProperty.Add(sP);
            }

            _properties = singleStringProperty;
        }

        /// <summary>
        /// Forwards every field change under the fixed name "Data_PropertyChanged"; the original
        /// sender and property name are not passed on.
        /// </summary>
        protected virtual void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Data_PropertyChanged");
        }

        /// <summary>
        /// Starts an empty editor in which all four record fields are empty strings.
        /// </summary>
        public void InitializeData()
        {
            var dcVoltageAccuracyRecord = new PdkDb.Data.Aquarius.DcVoltageAccuracyRecord()
            {
                NoLabel = string.Empty,
                Range = string.Empty,
                PercentReading = string.Empty,
                PercentRange = string.Empty
            };

            InitializeData(dcVoltageAccuracyRecord);
        }

        /// <summary>
        /// Loads preset values into the existing fields. The dot in the preset numbers is replaced
        /// by the current culture's decimal separator, so under a culture that uses a comma
        /// "0.0030" becomes "0,0030". GetDcVoltageAccuracyRecord reverses this.
        /// </summary>
        public void UpdateData()
        {
            var dcVoltageAccuracyRecord = new PdkDb.Data.Aquarius.DcVoltageAccuracyRecord()
            {
                NoLabel = Aquarius.Properties.AquariusText.TwoYearsTCal,
                Range = "10",
                PercentReading = "0.0030".Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator),
                PercentRange = "0.0005".Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator),
            };

            UpdateData(dcVoltageAccuracyRecord);
        }

        /// <summary>
        /// For each field, reads the record property named by its XmlAttributeName via reflection.
        /// A name the record type lacks yields null, which is passed on as a null string.
        /// UpdateValues runs before Reset on each wrapper.
        /// </summary>
        private void UpdateData(PdkDb.Data.Aquarius.DcVoltageAccuracyRecord dcVoltageAccuracyRecord)
        {
            foreach (var p in _properties)
            {
                if (p is CalibrationToolSingleStringProperty)
                {
                    var property = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)p).Property;
                    var dcVoltageAccuracyRecordValue =
                            dcVoltageAccuracyRecord.GetType()
                                    .GetProperty(property.XmlAttributeName)?.GetValue(dcVoltageAccuracyRecord);

                    property.UpdateValues((string)dcVoltageAccuracyRecordValue);
                    ((CalibrationToolSingleStringProperty)p).Reset();
                }
            }
        }

        /// <summary>
        /// Copies the current NewValue of each field from another instance, matched by
        /// PropertyName. First throws InvalidOperationException when the other instance has no
        /// field with that name, so both instances must have been initialized with the same field
        /// set.
        /// </summary>
        public void UpdateData(DCVoltageAccuracyData dcVoltageAccuracyData)
        {
            foreach (var p in _properties)
            {
                if (p is CalibrationToolSingleStringProperty)
                {
                    var property = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)p).Property;
                    var propertyValueStart = ((SingleStringBaseProperty)dcVoltageAccuracyData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;

                    property.UpdateValues(propertyValueStart);
                    ((CalibrationToolSingleStringProperty)p).Reset();
                }
            }
        }

        /// <summary>
        /// Builds a new record from the edited values. Each field's NewValue is written to the
        /// record property named by its XmlAttributeName, and names the record type lacks are
        /// skipped.
        /// </summary>
        public PdkDb.Data.Aquarius.DcVoltageAccuracyRecord GetDcVoltageAccuracyRecord()
        {
            var dcVoltageAccuracyRecord = new PdkDb.Data.Aquarius.DcVoltageAccuracyRecord();
            var dcVoltageAccuracyRecordType = dcVoltageAccuracyRecord.GetType();

            foreach (var p in _properties)
            {
                if (p is CalibrationToolSingleStringProperty)
                {
                    var property = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)p).Property;

                    dcVoltageAccuracyRecordType.GetProperty(property.XmlAttributeName)?
                            .SetValue(dcVoltageAccuracyRecord, property.NewValue);
                }
            }

            // Turns the culture's decimal separator back into a dot so stored percentages do not
            // depend on culture; for example "0,0005" becomes "0.0005".
            dcVoltageAccuracyRecord.PercentReading =
                dcVoltageAccuracyRecord.PercentReading
                        .Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            dcVoltageAccuracyRecord.PercentRange =
                dcVoltageAccuracyRecord.PercentRange
                        .Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");

            return dcVoltageAccuracyRecord;
        }
    }

    /// <summary>
    /// Editor for a multimeter with five fields: serial number, model, supplier and certificate
    /// number as text of up to 20 characters, and the last certification date.
    /// </summary>
    public class DigitalMultiMeterData : ObservableObject
    {
        #region Variables
        private readonly System.Collections.Generic.List<IObservableDataProperty> _dataList =
                           new System.Collections.Generic.List<IObservableDataProperty>();

        private System.Collections.Generic.IReadOnlyList<IValidatableDataProperty> _properties;
        #endregion

        public System.Collections.Generic.IReadOnlyList<IValidatableDataProperty> Properties
        {
            get { return _properties; }
        }

        public bool HasError
        {
            get { return Properties.Any(x => x.HasErrors); }
        }

        /// <summary>
        /// Current edited serial number, or an empty string when no field matches; computed on each
        /// read by GetSerialNumber.
        /// </summary>
        public string SerialNumber
        {
            get { return GetSerialNumber(); }
        }

        public void InitializeData(PdkDb.Data.MultiMeterRecord multiMeterRecord)
        {
            _dataList.Add(
                new CalibrationToolStringProperty(
                    "Aquarius:SerialNumber",
                    "SerialNumber",
                    false,
                    multiMeterRecord.SerialNumber
                )
            );
            _dataList.Add(
                new CalibrationToolStringProperty(
                    "Aquarius:Model",
                    "Model",
                    false,
                    multiMeterRecord.Model
                )
            );
            // Shown under the Manufacturer name key but read from and written to the record's
            // Supplier property.
            _dataList.Add(
                new CalibrationToolStringProperty(
                    "Aquarius:Manufacturer",
                    "Supplier",
                    false,
                    multiMeterRecord.Supplier
                )
            );
            _dataList.Add(
                new CalibrationToolStringProperty(
                    "Aquarius:CertificateNumber",
                    "CertificateNumber",
                    false,
                    multiMeterRecord.CertificateNumber
                )
            );
            _dataList.Add(
                new CalibrationToolCertificateDateProperty(
                    "Aquarius:LastCertificationDate",
                    "LastCertificationDate",
                    false,
                    multiMeterRecord.LastCertificationDate
                )
            );

            // The date field gets a SingleDateWithNameKeyProperty wrapper and every other field a
            // CalibrationToolSingleStringProperty. UpdateData and GetMultiMeterRecord branch on
            // exactly these two wrapper types, so a field wrapped any other way would be skipped
            // there.
            var singleStringProperty = new System.Collections.Generic.List<IValidatableDataProperty>();
            foreach (var p in _dataList)
            {
                IValidatableDataProperty sP;
                if (p is CalibrationToolCertificateDateProperty)
                {
                    sP = new SingleDateWithNameKeyProperty((CalibrationToolCertificateDateProperty)p);
                }
                else
                {
                    sP = new CalibrationToolSingleStringProperty((CalibrationToolBaseStringProperty)p);
                }

                sP.PropertyChanged += Data_PropertyChanged;
                singleStringProperty.Add(sP);
            }

            _properties = singleStringProperty;
        }

        /// <summary>
        /// Same forwarding as in DCVoltageAccuracyData, but private and not overridable.
        /// </summary>
        private void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Data_PropertyChanged");
        }

        /// <summary>
        /// Starts with empty text fields and the current date and time as the certification date.
        /// </summary>
        public void InitializeData()
        {
            var multiMeterRecord = new PdkDb.Data.MultiMeterRecord()
            {
                SerialNumber = string.Empty,
                Model = string.Empty,
                Supplier = string.Empty,
                CertificateNumber = string.Empty,
                LastCertificationDate = DateTime.Now
            };

            InitializeData(multiMeterRecord);
        }

        /// <summary>
        /// Clears the existing fields back to empty text and the current date and time, without
        /// creating new field objects.
        /// </summary>
        public void UpdateData()
        {
            var multiMeterRecord = new PdkDb.Data.MultiMeterRecord()
            {
                SerialNumber = string.Empty,
                Model = string.Empty,
                Supplier = string.Empty,
                CertificateNumber = string.Empty,
                LastCertificationDate = DateTime.Now
            };

            UpdateData(multiMeterRecord);
        }

        /// <summary>
        /// Same reflection lookup as the DC voltage class. A second branch casts the record value
        /// to a nullable DateTime for the date field.
        /// </summary>
        private void UpdateData(PdkDb.Data.MultiMeterRecord multiMeterRecord)
        {
            foreach (var p in _properties)
            {
                if (p is CalibrationToolSingleStringProperty)
                {
                    var property = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)p).Property;
                    var multiMeterRecordValue =
                        multiMeterRecord.GetType().GetProperty(property.XmlAttributeName)?.GetValue(multiMeterRecord);

                    property.UpdateValues((string)multiMeterRecordValue);
                    ((CalibrationToolSingleStringProperty)p).Reset();
                }
                else if (p is SingleDateWithNameKeyProperty)
                {
                    var property = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)p).Property;
                    var multiMeterRecordValue =
                        multiMeterRecord.GetType().GetProperty(property.XmlAttributeName)?.GetValue(multiMeterRecord);

                    property.UpdateValues((DateTime?)multiMeterRecordValue);
                    ((SingleDateWithNameKeyProperty)p).Reset();
                }
            }
        }

        /// <summary>
        /// Copies NewValue field by field from another instance matched on PropertyName. First
        /// throws when a name is missing, and the matched entry is cast to the same wrapper type
        /// found here, so both instances need the same field layout.
        /// </summary>
        public void UpdateData(DigitalMultiMeterData digitalMultiMeterData)
        {
            foreach (var p in _properties)
            {
                if (p is CalibrationToolSingleStringProperty)
                {
                    var property = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)p).Property;
                    var propertyValueStart = ((SingleStringBaseProperty)digitalMultiMeterData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;

                    property.UpdateValues(propertyValueStart);
                    ((CalibrationToolSingleStringProperty)p).Reset();
                }
                else if (p is SingleDateWithNameKeyProperty)
                {
                    var property = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)p).Property;
                    var propertyValueStart = ((SingleDateWithNameKeyProperty)digitalMultiMeterData.Properties.First(x => x.PropertyName == property.PropertyName)).NewValue;

                    property.UpdateValues(propertyValueStart);
                    ((SingleDateWithNameKeyProperty)p).Reset();
                }
            }
        }

        /// <summary>
        /// Writes each field's NewValue onto a new record by XmlAttributeName. Unlike the DC
        /// voltage record, no decimal-separator conversion is done.
        /// </summary>
        public PdkDb.Data.MultiMeterRecord GetMultiMeterRecord()
        {
            var multiMeterRecord = new PdkDb.Data.MultiMeterRecord();
            var multiMeterRecordType = multiMeterRecord.GetType();

            foreach (var p in _properties)
            {
                if (p is CalibrationToolSingleStringProperty)
                {
                    var property = (CalibrationToolBaseStringProperty)((CalibrationToolSingleStringProperty)p).Property;

                    multiMeterRecordType.GetProperty(property.XmlAttributeName)?
                            .SetValue(multiMeterRecord, property.NewValue);
                }
                else if (p is SingleDateWithNameKeyProperty)
                {
                    var property = (CalibrationToolCertificateDateProperty)((SingleDateWithNameKeyProperty)p).Property;

                    multiMeterRecordType.GetProperty(property.XmlAttributeName)?
                            .SetValue(multiMeterRecord, property.NewValue);
                }
            }

            return multiMeterRecord;
        }

        /// <summary>
        /// Finds the field whose PropertyName equals the localized SerialNumber text and returns
        /// its NewValue. The match depends on PropertyName yielding that same text; when nothing
        /// matches, the empty string set here is returned.
        /// </summary>
        private string GetSerialNumber()
        {
            var serialNumber = string.Empty;
            var serialNumberProperty =
                Properties.FirstOrDefault(x => x.PropertyName == Aquarius.Properties.AquariusText.SerialNumber);
            if (serialNumberProperty != null)
            {
                serialNumber = ((CalibrationToolSingleStringProperty)serialNumberProperty).NewValue;
            }

            return serialNumber;
        }
    }
}
