/*
 * Validates a tolerance profile name for length and, while a profile is being created or edited,
 * against the names of existing profiles. PropertyWrapper must be set before Validate runs. Each
 * failure overwrites ErrorMessage, so a duplicate-name message replaces a length message.
 */
using System.Globalization;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.Validation
{
    public class ToleranceProfilesAndStringRule : ValidationRule
    {
        public ToleranceProfilePropertyWrapper PropertyWrapper { get; set; }
        public int MinimumLength { get; set; } = -1;
        public int MaximumLength { get; set; } = -1;
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            
            string valueString = (value ?? string.Empty).ToString();
           
            bool check = true;

            bool toleranceProfileNameExists = false;

            //if it is new tolerance profile control name in real time and if it exists cancel input and give warning
            if (PropertyWrapper.ToleranceProfilesValue != null && PropertyWrapper.ActivityStateValue == "AwaitingEditToleranceProfileFinishConfirmation" || PropertyWrapper.ActivityStateValue == "AwaitingNewToleranceProfileCreationConfirmation")
            {
                if (PropertyWrapper.ToleranceProfilesValue != null)
                {
                    foreach (IToleranceProfileExtended toleranceProfileExtended in PropertyWrapper.ToleranceProfilesValue)
                    {

                        // The match is exact and case-sensitive, so "Test" and "test" count as
                        // different names.
                        if (toleranceProfileExtended.Name == valueString)
                        {
                            toleranceProfileNameExists = true;
                        }
                    }
                }
            }           

            if (valueString.Length < MinimumLength)
            {
                check = false;
                ErrorMessage = string.Format("Input length must be greater {0}", (MinimumLength - 1));
            }

            // With the default MaximumLength of -1, every string fails here, so the bounds must be
            // set.
            if (valueString.Length > MaximumLength)
            {
                check = false;
                ErrorMessage = string.Format("Input must be smaler {0}", MaximumLength);

            }


            if (toleranceProfileNameExists)
            {
                check = false;
                ErrorMessage = "Toleranceprofile name already exists";
            }

             // When the result is valid, it still carries the last stored message.
             return new ValidationResult(check, ErrorMessage);
        }
    }
}
