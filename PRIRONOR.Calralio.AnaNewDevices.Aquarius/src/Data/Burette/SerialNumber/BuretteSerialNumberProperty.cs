using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SerialNumber
{
    /// <summary>
    /// Class representing the Aquarius burette serial number property
    /// </summary>
    public class BuretteSerialNumberProperty : SerialNumberBaseProperty
    {
        /// <summary>
        /// Creates a new instance of the BuretteSerialNumberProperty class
        /// </summary>
        /// <param name="propertyName">Unique name of the property</param>
        /// <param name="defaultValue">Value of the property before any algorithm has been run</param>
        /// <param name="currentValue">Value of the property when created in code</param>
        public BuretteSerialNumberProperty(string propertyName, string defaultValue, string currentValue) : 
            base(propertyName, defaultValue, currentValue)
        {
        }

        /// <summary>
        /// Creates a new instance of the BuretteSerialNumberProperty class
        /// </summary>
        /// <param name="propertyName">Unique name of the property</param>
        public BuretteSerialNumberProperty(String propertyName) : base(propertyName, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Checks the length of the property and throws exception if too long or too short
        /// </summary>
        /// <param name="value">New value of the property</param>
        protected override void CheckCharacterLength(string value)
        {
            // The accepted range is 1 to 10 characters inclusive, so an empty string is rejected;
            // for example "1234567890" passes and "12345678901" throws. A null value would throw
            // NullReferenceException here rather than ArgumentException.
            if (value.Length > 10 || value.Length < 1)
            {
                // The limits 1 and 10 are passed into the message format, so they must be kept in
                // step with the check above.
                throw new ArgumentException(string.Format(AquariusText.MustBeXCharacters, 1, 10));
            }
        }
    }
}
