/*
 * A string property for a service tool serial number that carries the name of the record property
 * it maps to and a length limit, and validates input in CheckValue. The copy constructor rebuilds
 * an instance from another's property name, attribute name, limit and default value.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools
{
    /// <summary>
    /// Represents a service tool number 
    /// </summary>
    public class ServiceToolSerialNumber : StringBaseProperty
    {
        /// <summary>
        /// Gets XmlAttributeName
        /// </summary>
        public string XmlAttributeName { get; }

        /// <summary>
        /// Gets the maximum count of characters
        /// </summary>
        public int MaxCharacters { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceToolSerialNumber"/>
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="xmlAttributeName"></param>
        /// <param name="maxCharacters"></param>
        /// <param name="propertyValue"></param>
        public ServiceToolSerialNumber(string propertyName, string xmlAttributeName, int maxCharacters, string propertyValue = "")
            : base(propertyName, propertyValue, "")
        {
            XmlAttributeName = xmlAttributeName;
            MaxCharacters = maxCharacters;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceToolSerialNumber"/>
        /// </summary>
        /// <param name="serviceToolSerialNumber"></param>
        public ServiceToolSerialNumber(ServiceToolSerialNumber serviceToolSerialNumber) : this(serviceToolSerialNumber.PropertyName, serviceToolSerialNumber.XmlAttributeName, serviceToolSerialNumber.MaxCharacters, serviceToolSerialNumber.DefaultValue)
        {
        }

        /// <summary>
        /// A limit of exactly 10 switches to a fixed-length rule: empty or exactly 10 characters
        /// pass, so "ABC" fails and "" passes. Any other limit requires a non-empty value no longer
        /// than the limit; with 12, "" fails and "ABC" passes. Characters listed in
        /// AquariusConstants.InvalidCharacters are rejected in both cases.
        /// </summary>
        protected override void CheckValue(string value)
        {
            if (MaxCharacters == 10)
            {
                if (value.Length != 0 && value.Length != 10)
                {
                    throw new ArgumentException(AquariusText.MustBeTenCharacters);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
                }
                if (value.Length > MaxCharacters)
                {
                    throw new ArgumentException(string.Format(AquariusText.MaxLengthIsXCharacters, MaxCharacters));

                }
            }
            if (value.IndexOfAny(AquariusConstants.InvalidCharacters) != -1)
            {
                throw new ArgumentException(AquariusText.NotAllowedCharacters);
            }

        }
    }
}
