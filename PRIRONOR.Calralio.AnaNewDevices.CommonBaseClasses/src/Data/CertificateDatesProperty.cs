using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.Balance.Inspection;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    /// <summary>
    /// To be compatible with the MVVM coding structure implemented in RavenX5 (we expose "PropertyName" and have a reset function).
    /// </summary>
    public class CertificateDatesProperty : ValidatableObservableObject
    {
        #region Variables
        private readonly CertificateDatesInfo _property;

        #endregion

        #region Properties
        public string LastServiceDatePropertyName
        {
            get
            {
                return _property.LastServiceDatePropertyName;
            }
        }

        public string NextServiceDatePropertyName
        {
            get
            {
                return _property.NextServiceDatePropertyName;
            }
        }

        public bool HasUnsavedData
        {
            get
            {
                return _property.HasUnsavedData;
            }
        }

        public DateTime? LastServiceDate
        {
            get
            {
                return GetProperty<DateTime?>(nameof(LastServiceDate));
            }
            set
            {
                SetProperty(nameof(LastServiceDate), value);
                //We need to raise the property changed event to be able to update the UI
                RaisePropertyChanged("LastServiceDate");
            }
        }

        public DateTime? NextServiceDate
        {
            get
            {
                return GetProperty<DateTime?>(nameof(NextServiceDate));
            }
            set
            {
                SetProperty(nameof(NextServiceDate), value);
                //We need to raise the property changed event to be able to update the UI
                RaisePropertyChanged("NextServiceDate");
            }
        }

        #endregion

        #region Constructor
        public CertificateDatesProperty(CertificateDatesInfo certifcateDates)
        {
            if (certifcateDates == null)
            {
                throw new ArgumentNullException(nameof(certifcateDates));
            }

            _property = certifcateDates;
            
            RegisterProperty<DateTime?>(_property, nameof(LastServiceDate));
            RegisterProperty<DateTime?>(_property, nameof(NextServiceDate));
            // Makes LastServiceDate and NextServiceDate validate together, so changing one
            // rechecks the other.
            RegisterPropertyDependency(nameof(LastServiceDate), nameof(NextServiceDate), typeof(ServiceDateException));
        }
        #endregion

        #region Functions (Public)

        public void Reset()
        {
            _property.Reset();
            ResetToModelValues();
        }

        /// <summary>
        /// Steps the model through now/null, null/now and null/null, resetting the view each time,
        /// so both dates pass through set and null states before the new defaults apply. Only
        /// non-null arguments are also written as the view values.
        /// </summary>
        public void UpdateValues(DateTime? certificateIssueDateDefaultValue, DateTime? certificateExpiryDateDefaultValue)
        {
            _property.UpdateValues(DateTime.Now, default(DateTime?));
            ResetToModelValues();
            _property.UpdateValues(default(DateTime?), DateTime.Now);
            ResetToModelValues();
            _property.UpdateValues(default(DateTime?), default(DateTime?));
            ResetToModelValues();

            //Propogate the certificate issue date and expiry date as the new values for last service date and next service date respectively.
            _property.UpdateValues(certificateIssueDateDefaultValue, certificateExpiryDateDefaultValue);
            if (certificateIssueDateDefaultValue.HasValue)
            {
                LastServiceDate = certificateIssueDateDefaultValue;
            }
            if (certificateExpiryDateDefaultValue.HasValue)
            {
                NextServiceDate = certificateExpiryDateDefaultValue;
            }
        }

        public void UpdateValues(CertificateDatesInfo certificateDatesInfo, bool resetValues = false)
        {
            //bool resetValues - so that we perform differently (not 'updating' but rather 'resetting' the values)
            //if a balance is already in a loaded 'repair plan'.
            if (resetValues)
            {
                // Resetting goes through the full update that also writes the view values.
                UpdateValues(certificateDatesInfo.LastServiceDateDefaultValue, certificateDatesInfo.NextServiceDateDefaultValue);
            }
            else
            {
                _property.UpdateValues(certificateDatesInfo.LastServiceDateDefaultValue, certificateDatesInfo.NextServiceDateDefaultValue);
                ResetToModelValues();
            }
        }

        #endregion
    }
}
