/*
 * Validates a flash count kept as text by the same steps as the lamp-usage check, but with an
 * upper limit of int.MaxValue - 1 instead of 100000. Any broken rule throws an ArgumentException.
 */
using System;
using System.Text.RegularExpressions;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class LampUsagePropertyFlashes : StringBaseProperty
    {
        public LampUsagePropertyFlashes(string propertyName, string defaultValue, string currentValue)
            : base(propertyName, defaultValue, currentValue)
        { }

        protected override void CheckValue(string value)
        {
            if (value.Length == 0)
            {
                throw new ArgumentException(string.Format(Text.ArgumentExceptionEmptyFieldNotAllowed));
            }

            var regex = new Regex(@"^$|^[0-9]+$", RegexOptions.IgnoreCase);
            var onlyNumbers = regex.IsMatch(value);

            if (!onlyNumbers)
            {
                throw new ArgumentException(OsmanthusText.OnlyNumbersAllowed);
            }

            // Equals 2147483646, one below the largest Int32.
            const int maxFlashes = int.MaxValue - 1;

            // "2147483647" parses but exceeds the limit, and "2147483648" overflows so TryParse
            // fails; both report the 0 to 2147483646 range.
            if(!Int32.TryParse(value, out _) || Int32.Parse(value) > maxFlashes)
            {
                throw new ArgumentException(string.Format(OsmanthusText.ValueMustBeBetween, 0, maxFlashes));
            }
        }
    }
}
