/*
 * Validates certificate ID text for length and, during one activity state only, against the IDs of
 * existing minimum-weigh settings. PropertyWrapper must be set before Validate runs, because its
 * certificates and activity state are read on every call. The checks run in a fixed order and each
 * failure overwrites ErrorMessage, so a duplicate ID's message wins over a length message.
 * MaximumLength must be set, since at its default of -1 every string, even an empty one, is too
 * long.
 */
using PRIRONOR.Calralio.Balance.MinWeigh;
using System.Globalization;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.Validation
{
    public class CertivicatesAndStringRule : ValidationRule
    {
        public ToleranceProfilePropertyWrapper PropertyWrapper { get; set; }
        public int MinimumLength { get; set; } = -1;
        public int MaximumLength { get; set; } = -1;
        public string ErrorMessage { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {            
            // A null value is treated as an empty string.
            string valueString = (value ?? string.Empty).ToString();
           
            bool check = true;
            bool certivicateIdExists = false;

            //while generating min weigh data check the certificate ID in real time and give a warning if it already exists
            if (PropertyWrapper.CertivicatesValue != null && ((PropertyWrapper.ActivityStateValue == "AwaitingGenerateMinWeighDataConfirmation")) && PropertyWrapper.CertivicatesValue != null)
            {
                // The comparison is exact and case-sensitive, and the loop does not stop at the
                // first match.
                foreach (IMinWeighSettings minWeighSettings in PropertyWrapper.CertivicatesValue)
                {
                    if (minWeighSettings.MinWeighCertivicateId == valueString)
                    {
                        certivicateIdExists = true;
                    }
                }
            }                     

            if (valueString.Length < MinimumLength)
            {
                check = false;
                // The message shows MinimumLength minus one: with MinimumLength 3, "ab" fails with
                // "greater 2".
                ErrorMessage = string.Format("Input length must be greater {0}", (MinimumLength - 1));
            }

            if (valueString.Length > MaximumLength)
            {
                check = false;
                ErrorMessage = string.Format("Input must be smaler {0}", MaximumLength);

            }

            if (certivicateIdExists)
            {
                check = false;
                ErrorMessage = "Certivicate ID already exists";
            }



            // ErrorMessage is kept on the instance, so a valid result carries whatever message the
            // last failure stored.
            return new ValidationResult(check, ErrorMessage);
        }
    }
}
