/*
 * Validates serial numbers with the same rule as optical unit IDs: ten characters of letters,
 * digits, underscores or hyphens. Null or empty input is rejected first, with its own message.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using System;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{

    public class SerialNumberProperty : StringBaseProperty
    {
        public SerialNumberProperty(string propertyName, string defaultValue, string currentValue) : base(propertyName, defaultValue, currentValue)
        {

        }


        protected override void CheckValue(string value)
        {
            // This check comes first so that null input gets the empty-field message instead of
            // failing when Length is read.
            if (String.IsNullOrEmpty(value))
                throw new ArgumentException(OsmanthusText.ArgumentExceptionEmptyFieldNotAllowed);

            if (value.Length > 10 || value.Length < 10)
                throw new ArgumentException(OsmanthusText.MustBeTenCharacters);

            var regex = new Regex("^$|^[A-Z0-9_-]+$", RegexOptions.IgnoreCase);
            // For example, "AB12-34_C9" passes, while "AB12 34.C9" has the right length but fails
            // here.
            if (!regex.IsMatch(value))
                throw new ArgumentException(OsmanthusText.OnlyLettersAndNumbersPlus);
        }
    }
}
