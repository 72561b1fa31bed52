/*
 * Checks a lamp-usage value kept as text. It must be non-empty, contain only the digits 0 to 9,
 * and parse to an Int32 of at most 100000. Each broken rule throws an ArgumentException with its
 * own message.
 */
using System;
using System.Text.RegularExpressions;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class LampUsageProperty : StringBaseProperty
    {
        public LampUsageProperty(string propertyName, string defaultValue, string currentValue) 
            : base(propertyName, defaultValue, currentValue)
        { }

        protected override void CheckValue(string value)
        {
            if (value.Length == 0)
            {
                throw new ArgumentException(string.Format(Text.ArgumentExceptionEmptyFieldNotAllowed));
            }

            // Leading zeros pass, so "000250" is accepted as 250.
            var regex = new Regex(@"^$|^[0-9]+$", RegexOptions.IgnoreCase);
            var onlyNumbers = regex.IsMatch(value);

            if(!onlyNumbers)
            {
                throw new ArgumentException(OsmanthusText.OnlyNumbersAllowed);
            }

            // Digits alone can't form a negative number, so only the top of the range is checked.
            // "100001" fails the comparison, "99999999999" fails TryParse, and both get the 0 to
            // 100000 message.
            if(!Int32.TryParse(value, out _) || Int32.Parse(value) > 100000)
            {
                throw new ArgumentException(string.Format(OsmanthusText.ValueMustBeBetween, 0, 100000));
            }

        }
    }
}
