using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <summary>
    /// Info for certificate dates.
    /// </summary>
    public class CertificateDatesInfo : ServiceDatesBaseInfo
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lastServiceDatePropertyName">Last service date property name. Normal value is CertificateIssueDate (Certifikaatin myöntöpäivä).</param>
        /// <param name="nextServiceDatePropertyName">Next service date property name. Normal value ExpirationDate (Voimassaolaika päättyy).</param>
        public CertificateDatesInfo(string lastServiceDatePropertyName, string nextServiceDatePropertyName)
            : base(lastServiceDatePropertyName, nextServiceDatePropertyName)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="certificateDatesInfo">Certificate date information.</param>
        public CertificateDatesInfo(CertificateDatesInfo certificateDatesInfo)
            : base(certificateDatesInfo)
        {
        }

        /// <summary>
        /// See base class <see cref="ServiceDatesBaseInfo"/> for more information.
        /// </summary>
        protected override void ValidateLastServiceDate(DateTime? value)
        {
            if (value == null)
            {
                throw new ArgumentException(Balance.Properties.Text.ArgumentExceptionNotEmptyOrSpace);
            }

            // Only calendar dates are compared, so any time later today is still accepted, while
            // tomorrow is rejected.
            if (value.Value.Date > DateTime.Now.Date)
            {
                throw new ArgumentException(Balance.Properties.Text.ArgumentExceptionDateCannotBeInFuture);
            }

            // The check is skipped while the expiry date is unset or MinValue. A same-day issue
            // date passes here, but the expiry check below rejects an expiry equal to the issue
            // date.
            if (value > NextServiceDate && NextServiceDate != null && NextServiceDate != DateTime.MinValue)
            {
                throw new ServiceDateException(CommonBaseClassesText.ArgumentExceptionCertificateExpiryDateNotBeforeCertificateIssueDate);
            }
        }

        /// <summary>
        /// See base class <see cref="ServiceDatesBaseInfo"/> for more information.
        /// </summary>
        protected override void ValidateNextServiceDate(DateTime? value)
        {
            // An expiry on or before the issue date is rejected; a null expiry passes, because
            // comparison with null is false.
            if (LastServiceDate != null && value <= LastServiceDate)
            {
                throw new ServiceDateException(CommonBaseClassesText.ArgumentExceptionCertificateExpiryDateNotBeforeCertificateIssueDate);
            }
        }

        /// <summary>
        /// Updates dates.
        /// </summary>
        /// <param name="certificateIssueDateDefaultValue">Certificate issue date default value.</param>
        /// <param name="certificateExpiryDateDefaultValue">Certificate expiration date default value.</param>
        public void UpdateValues(DateTime? certificateIssueDateDefaultValue, DateTime? certificateExpiryDateDefaultValue)
        {
            // Both dates go to the base together, so validation can see the pair rather than one
            // date against a stale other.
            SetDefaultValues(certificateIssueDateDefaultValue, certificateExpiryDateDefaultValue);
        }
    }
}
