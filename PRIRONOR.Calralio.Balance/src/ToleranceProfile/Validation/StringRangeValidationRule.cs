/*
 * Checks only the length of the entered text, treating null as an empty string. At the default
 * MaximumLength of -1 every string fails, so the bounds must be set. When both bounds fail, the
 * upper-bound message is the one kept. The last message stays on the instance across calls.
 */
using System.Globalization;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.Validation
{
    public class StringRangeValidationRule : ValidationRule
    {
        public int MinimumLength { get; set; } = -1;
        public int MaximumLength { get; set; } = -1;
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string valueString = (value ?? string.Empty).ToString();

            bool check = true;

            if (valueString.Length < MinimumLength)
            {
                check = false;
                // The message shows MinimumLength minus one: with MinimumLength 2, "a" fails with
                // "greater 1".
                ErrorMessage = string.Format("Input length must be greater {0}", (MinimumLength - 1));
            }

            if (valueString.Length > MaximumLength)
            {
                check = false;
                ErrorMessage = string.Format("Input must be smaler {0}", MaximumLength);

            }

            return new ValidationResult(check, ErrorMessage);
        }
    }
}
