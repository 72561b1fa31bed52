/*
 * A free-text device property for service provider lines, with an empty unit and a string type,
 * that rejects values longer than 40 characters.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceProvider
{
    public class ServiceProviderProperty : DeviceBaseProperty
    {
        public ServiceProviderProperty(string propertyNameKey, string defaultValue) : base(propertyNameKey, defaultValue, "", typeof(string), false)
        {
        }

        protected override void CheckValue(string value)
        {
            // Exactly 40 characters passes; 41 throws, with the limit inserted into the message.
            if (value.Length > 40)
                throw new ArgumentException(string.Format(AquariusText.ArgumentExceptionMaxCharacters,
                    40));
        }
    }
}
