/*
 * A serial-number property for the terminal that rejects any value whose length is not exactly ten
 * characters. All of its other checks come from SerialNumberBaseProperty.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Terminal.SerialNumber
{
    public class TerminalSerialNumberProperty : SerialNumberBaseProperty
    {
        public TerminalSerialNumberProperty(string propertyName, string defaultValue, string currentValue)
            : base(propertyName, defaultValue, currentValue)
        {
        }

        protected override void CheckCharacterLength(string value)
        {
            // For example, "AB12" (length 4) throws, and "AB12345678" (length 10) passes. A null
            // value would throw NullReferenceException here.
            if (value.Length != 10)
            {
                throw new ArgumentException(AquariusText.MustBeTenCharacters);
            }
        }
    }
}
