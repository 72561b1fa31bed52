/*
 * Checks that an entered minimum weight is a number within the inclusive bounds MinValue and
 * MaxValue read from PropertyWrapper on every call. A null value passes unchecked. Text that no
 * culture can parse is rejected at once with "Not a number". A parsed value outside the bounds
 * fails with a message naming the bound it crossed.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.Validation
{
    public class MinweighValidatorRule : ValidationRule
    {
 
        private string ErrorMessage { get; set; }
        public ToleranceProfilePropertyWrapper PropertyWrapper { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {           
            // This is the default result. It stays valid unless a later check replaces it.
            ValidationResult validationResult = new ValidationResult(true, ErrorMessage);
           
            if (value != null)
            {
                string valueString = value.ToString();
                double digitOutput = 0.0;
                string copy = string.Copy(valueString);

                try
                {                   
                    // The current culture is tried first, then en-US, then the invariant culture.
                    // The first one that accepts the text decides the value, and later cultures
                    // are only tried when earlier ones reject it.
                    if (!double.TryParse(copy, NumberStyles.Any, CultureInfo.CurrentCulture, out digitOutput) &&
                        !double.TryParse(copy, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out digitOutput) &&
                        !double.TryParse(copy, NumberStyles.Any, CultureInfo.InvariantCulture, out digitOutput))
                    {                  
                        return new ValidationResult(false, "Not a number");
                    }
                }
                catch (Exception)
                {
                    // Even after this, the range checks still run on whatever digitOutput holds.
                    validationResult = new ValidationResult(false, ErrorMessage);
                }

                // The bounds are inclusive. With MinValue 0.5 and MaxValue 10, "12" fails with
                // "Value must be smaller or equal 10", while "10" passes.
                if (digitOutput < PropertyWrapper.MinValue)
                {
                    ErrorMessage = string.Format("Value must be greater or equal {0}", PropertyWrapper.MinValue);
                    validationResult = new ValidationResult(false, ErrorMessage);
                }

                // This check runs after the lower one, so its message replaces the lower-bound
                // message when both fail.
                if (digitOutput > PropertyWrapper.MaxValue)
                {
                    ErrorMessage = string.Format("Value must be smaller or equal {0}", PropertyWrapper.MaxValue);
                    validationResult = new ValidationResult(false, ErrorMessage);
                }
            }
            return validationResult;
        }
    }
}
