/*
 * Validates optical unit IDs. The value must be exactly ten characters and may contain only
 * letters, digits, underscores and hyphens, in either case. Each failed check throws
 * ArgumentException with a localized message.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using System;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{

    public class OpticalUnitIdProperty : StringBaseProperty
    {
        public OpticalUnitIdProperty(string propertyName, string defaultValue, string currentValue) : base(propertyName, defaultValue, currentValue)
        {

        }

        protected override void CheckValue(string value)
        {
            // Length is checked first, so "AB12" fails on length before the pattern is tested.
            if (value.Length > 10 || value.Length < 10)
                throw new ArgumentException(OsmanthusText.MustBeTenCharacters);

            var regex = new Regex("^$|^[A-Z0-9_-]+$", RegexOptions.IgnoreCase);
            if (!regex.IsMatch(value))
                throw new ArgumentException(OsmanthusText.OnlyLettersAndNumbersPlus);
        }
    }
}
