using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    /// <summary>
    /// Serves as the connector between TestEquipmentDialog and the actual business logic of the 7dp2 tool.
    /// </summary>
    public class CertificateData : CertificateBaseData
    {
        /// <summary>
        /// Instances made from these default entries are copied into _stringInfo, so editing a
        /// value never changes the defaults.
        /// </summary>
        private IReadOnlyList<StringBaseProperty> _stringInfoDefaultValues;

        private IReadOnlyList<SingleStringProperty> _stringInfo;

        private CertificateDatesProperty _dateInfo;

        private CertificateDatesInfo _dateInfoDefaultValues;

        #region Properties

        /// <summary>
        /// String with the default values of the certificate info data.
        /// </summary>
        protected override IReadOnlyList<StringBaseProperty> StringInfoDefaultValues
        {
            get { return _stringInfoDefaultValues; }
        }

        /// <summary>
        /// List with the default values of the date data.
        /// </summary>
        protected override IReadOnlyList<CertificateDateInfo> DateInfoDefaultValues {
            // A new list is built on every read from the current dates. The expiry date entry
            // passes true where the certification date entry passes false.
            get {
                return
                    new List<CertificateDateInfo>
                        {
                            new CertificateDateInfo(
                                AnaSevenText.CertificationDate,
                                "certificate_date",
                                false,
                                null,
                                _dateInfo.LastServiceDate),
                            new CertificateDateInfo(
                                AnaSevenText.CertificationExpiryDate,
                                "expired_date",
                                true,
                                null,
                                _dateInfo.NextServiceDate)
                        };
            }
        }

        /// <summary>
        /// Gets the certificate info.
        /// </summary>
        public override IReadOnlyList<SingleStringProperty> StringInfo {
            get { return _stringInfo; }
        }

        /// <summary>
        /// Gets the certificate dates info.
        /// </summary>
        public override IReadOnlyList<SingleDateProperty> DateInfo {
            // The indexes 0 and 1 rely on the order in DateInfoDefaultValues, certification date
            // first and expiry date second.
            get {
                return
                    new List<SingleDateProperty>
                        {
                            new SingleDateProperty(DateInfoDefaultValues[0]),
                            new SingleDateProperty(DateInfoDefaultValues[1])
                        };
            }
        }

        /// <summary>
        /// Gets the create date information.
        /// </summary>
        /// <value>
        /// The create date information.
        /// </value>
        public CertificateDatesProperty CertificateDates
        {
            get { return _dateInfo; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public override bool HasErrors
        {
            // The dates are held outside the base string lists, so their errors and unsaved state
            // have to be added here.
            get { return base.HasErrors || _dateInfo.HasErrors; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changes.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has changes; otherwise, <c>false</c>.
        /// </value>
        public override bool HasUnsavedData
        {
            get { return base.HasUnsavedData || _dateInfo.HasUnsavedData; }
        }

        #endregion

        #region Members

        /// <summary>
        /// Initializes the data.
        /// </summary>
        protected override void InitializeData() {
            // The XML attribute names must match ServiceToolRecord property names, because both
            // the XML generator and InitializeWithNewValues look properties up by these names.
            _stringInfoDefaultValues = new StringBaseProperty[] { 
                new CertificateStringInfo(AnaSevenText.Manufacturer, "manufacturer", String.Empty),
                new CertificateStringInfo(AnaSevenText.Type, "article_id", String.Empty), 
                new CertificateStringInfoForFilename(AnaSevenText.SerialNumber, "serial_id", String.Empty), 
                new CertificateIDStringInfoForFilename(AnaSevenText.CertificateNumber, "certificate_id", String.Empty)
            };

            // Each entry is rebuilt through the copy constructor of its own type, so the file name
            // checks carry over. The casts depend on the type order used just above.
            _stringInfo = new SingleStringProperty[] {
                new SingleStringProperty(
                    new CertificateStringInfo((CertificateStringInfo)StringInfoDefaultValues[0])),
                new SingleStringProperty(
                    new CertificateStringInfo((CertificateStringInfo)StringInfoDefaultValues[1])),
                new SingleStringProperty(
                    new CertificateStringInfoForFilename((CertificateStringInfoForFilename)StringInfoDefaultValues[2])),
                new SingleStringProperty(
                    new CertificateIDStringInfoForFilename((CertificateIDStringInfoForFilename)StringInfoDefaultValues[3]))
            };

            _dateInfoDefaultValues = new CertificateDatesInfo(
                                        AnaSevenText.CertificationDate,
                                        AnaSevenText.CertificationExpiryDate);
            _dateInfo = new CertificateDatesProperty(new CertificateDatesInfo(_dateInfoDefaultValues));
            // Date changes are passed on to the listeners of this object.
            _dateInfo.PropertyChanged += Info_PropertyChanged;
        }

        /// <summary>
        /// Initializes to the provided new values of an serviceToolRecord from Xml.
        /// </summary>
        public void InitializeWithNewValues(ServiceToolRecord serviceToolRecord)
        {
            // A null record leaves all current values as they are.
            if (serviceToolRecord != null)
            {
                foreach (var serialString in StringInfo) {
                    try {
                        var stringInfo = (CertificateBaseStringInfo)serialString.Property;
                        string xmlAttributeName = stringInfo.XmlAttributeName;
                        var newValue = serviceToolRecord.GetType().GetProperty(xmlAttributeName)?.GetValue(serviceToolRecord);
                        // A value that cannot be read or is rejected, such as a certificate number
                        // with a slash, throws here. That field is then skipped and keeps its old
                        // value.
                        stringInfo.UpdateValue((string)newValue);
                        // Reset after the update so the loaded value counts as saved and not as a
                        // change.
                        serialString.Reset();
                    }
                    catch 
                    {
                        continue;
                    }
                }
              
                var createdDateTmp = (DateTime?)serviceToolRecord.GetType().GetProperty("certificate_date")?.GetValue(serviceToolRecord);
                // DateTime.MinValue stands for a date never set in the record and is shown as
                // empty.
                if (createdDateTmp == DateTime.MinValue) createdDateTmp = null;

                var expiredDateTmp = (DateTime?)serviceToolRecord.GetType().GetProperty("expired_date")?.GetValue(serviceToolRecord);
                if (expiredDateTmp == DateTime.MinValue) expiredDateTmp = null;

                _dateInfo.UpdateValues(createdDateTmp, expiredDateTmp);
                _dateInfo.Reset();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Info control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void Info_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Info_PropertyChanged");
        }

        /// <summary>
        /// Initializes the data with default values
        /// </summary>
        public override void InitializeWithDefaultValues(bool resetValues = false)
        {
            // The base class handles the strings; the dates are held only in this class and have
            // to be set here too.
            base.InitializeWithDefaultValues(resetValues);
            _dateInfo.UpdateValues(_dateInfoDefaultValues, resetValues);
            if (resetValues)
            {
                _dateInfo.Reset();
            }
        }

        /// <summary>
        /// Reset all values to the default
        /// </summary>
        public override void ResetValues()
        {
            base.ResetValues();
            _dateInfo.Reset();
        }

        #endregion
    }
}
