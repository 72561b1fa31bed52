/*
 * Validates a serial number held as a string setting: CheckValue runs three checks in turn, so the
 * first rule broken decides the exception message.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.SetSerialNumber
{
    /// <summary>
    /// String property holding the serial number, with the same 10-character rules as
    /// SerialNumberActivity.
    /// </summary>
    public class SerialNumberProperty : StringBaseProperty
    {
        public SerialNumberProperty(string propertyName, string defaultValue, string currentValue)
            : base(propertyName, defaultValue, currentValue)
        {
        }

        /// <summary>
        /// Throws ArgumentException for empty, wrong-length or disallowed input; "AB-123_x9Z"
        /// passes.
        /// </summary>
        protected override void CheckValue(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentException(DrabeBexText.FieldCannotBeEmpty);
            }

            // Rejects any length other than exactly 10, so both 9 and 11 characters fail here.
            if ((value.Length > 10) || (value.Length < 10))
            {
                throw new ArgumentException(DrabeBexText.MustBe10Characters);
            }
            // The "^$" branch can never apply at this point because empty input already threw
            // above; IgnoreCase is what lets lowercase letters through.
            var regex = new System.Text.RegularExpressions.Regex("^$|^[A-Z0-9_-]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!regex.IsMatch(value))
            {
                // Reached for 10-character input with a space or symbol, such as "AB 123.x9Z".
                throw new ArgumentException(DrabeBexText.OnlyLettersAndNumbersPlus);
            }
        }
    }
}
