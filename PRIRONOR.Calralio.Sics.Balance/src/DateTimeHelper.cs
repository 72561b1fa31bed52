using System;
using System.Globalization;

namespace PRIRONOR.Calralio.Sics.Balance
{
    /// <summary>
    /// The form of a date in one field of a SICS line, e.g. "31.03.2024".
    /// </summary>
    public static class DateTimeHelper
    {
        private const string DateFormat = "dd.MM.yyyy";

        public static string FormatDate(DateTime date)
        {
            return date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <exception cref="ResponseParsingException">The field is no date of that form.</exception>
        public static DateTime ParseDate(string text)
        {
            DateTime date;
            if (!DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                throw new ResponseParsingException("Not a date: " + text);
            }

            return date;
        }
    }
}
