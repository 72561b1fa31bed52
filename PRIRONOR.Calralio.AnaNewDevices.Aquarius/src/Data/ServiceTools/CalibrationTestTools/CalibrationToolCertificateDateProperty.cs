/*
 * Nullable date property for calibration certificates that rejects a future date and, unless it is
 * built to allow empty values, also rejects an empty value. The copy constructor builds a new
 * instance from the same key, attribute name and empty flag, using the source's DefaultValue as
 * its starting value.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class CalibrationToolCertificateDateProperty : DateBaseProprerty
    {
        private readonly bool _allowEmptyValue;
        public string XmlAttributeName { get; }

        public CalibrationToolCertificateDateProperty(string propertyNameKey, string xmlAttributeName, bool allowEmptyValue, DateTime? propertyValue = null)
            : base(propertyNameKey, propertyValue)
        {
            _allowEmptyValue = allowEmptyValue;
            XmlAttributeName = xmlAttributeName;
        }

        public CalibrationToolCertificateDateProperty(CalibrationToolCertificateDateProperty dateProperty)
            : this(dateProperty.PropertyNameKey, dateProperty.XmlAttributeName, dateProperty._allowEmptyValue, dateProperty.DefaultValue)
        {

        }

        /// <summary>
        /// A null value passes when empty values are allowed, because the lifted comparison null
        /// &gt; today is false. Only the date parts are compared, so a time later today is still
        /// accepted, while any date from tomorrow on is rejected.
        /// </summary>
        protected override void CheckValue(DateTime? value)
        {
            if (!_allowEmptyValue && !value.HasValue)
            {
                throw new ArgumentException(Text.ArgumentExceptionNotEmptyOrSpace);
            }

            var date = value?.Date;
            var today = DateTime.Now.Date;

            if (date > today)
            {
                throw new ArgumentException(Text.ArgumentExceptionDateCannotBeInFuture);
            }
        }

        public void UpdateValues(DateTime? defaultValue)
        {
            SetDefaultValue(defaultValue);
        }
    }
}
