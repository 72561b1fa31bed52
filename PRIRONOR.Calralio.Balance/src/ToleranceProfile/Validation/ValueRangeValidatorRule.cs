/*
 * Checks that entered text lies within MinValue and MaxValue, which are set on the rule itself.
 * Text that no culture parses is not rejected; it becomes 0 and is then range-checked like a
 * number. A null value passes. At the default bounds of -1 and -1, only values equal to -1 pass.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.Validation
{
    public class ValueRangeValidatorRule : ValidationRule
    {
        public ToleranceProfilePropertyWrapper PropertyWrapper { get; set; }
        public double MinValue { get; set; } = -1.0;
        public double MaxValue { get; set; } = -1.0;
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {

            ValidationResult validationResult = new ValidationResult(true, ErrorMessage);

            if (value != null)
            {
               
                string valueString = value.ToString();
                double digitOutput = 0.0;
                string copy = string.Copy(valueString);

                try
                {
                    
                    // The current culture is tried first, then en-US, then the invariant culture.
                    // The first one that accepts the text decides the value.
                    if (!double.TryParse(copy, NumberStyles.Any, CultureInfo.CurrentCulture, out digitOutput) &&
                       !double.TryParse(copy, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out digitOutput) &&
                       !double.TryParse(copy, NumberStyles.Any, CultureInfo.InvariantCulture, out digitOutput))
                        {                      
                        // Unparseable text is checked as 0: with MinValue 1 and MaxValue 5, "abc"
                        // fails with "Value must be greater 1".
                        digitOutput = 0;
                    }
                }
                catch (Exception)
                {
                    validationResult = new ValidationResult(false, ErrorMessage);
                }

                // The upper check runs first, so when both bounds fail, the lower-bound message is
                // the one kept.
                if (digitOutput > MaxValue)
                {
                    ErrorMessage = string.Format("Value must be smaller or equal {0}", MaxValue);
                    validationResult = new ValidationResult(false, ErrorMessage);
                }

                // The comparison is strict, so a value equal to MinValue passes even though the
                // message says "greater".
                if (digitOutput < MinValue)
                {
                    ErrorMessage = string.Format("Value must be greater {0}", MinValue);
                    validationResult = new ValidationResult(false, ErrorMessage);
                }
            }
            return validationResult;
        }
    }
}
