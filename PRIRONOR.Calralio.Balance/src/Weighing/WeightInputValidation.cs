using System;
using System.Globalization;
using PRIRONOR.Calralio.Balance.Properties;
namespace PRIRONOR.Calralio.Balance.Weighing
{
    public class WeightInputValidation
    {
        /// <summary>
        /// Creates a <see cref="Weight"/> from a <see cref="string"/> and a <see cref="Unit"/>.
        /// </summary>
        /// <param name="weightValue">The weight value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns>The <see cref="Weight"/>.</returns>
        /// <exception cref="ArgumentException">If no <see cref="Weight"/> can be created from the given string.</exception>
        public static Weight FromString(string weightValue, Unit unit, IFormatProvider formatProvider = null)
        {
            // Null is rejected as out of range, with a different message from malformed input.
            if (weightValue == null)
                throw new ArgumentException(string.Format(Text.ArgumentExceptionNotWithinExpectedRange));

            if (weightValue.Contains("+"))
                throw new ArgumentException(Text.InputValueMustBeDecimal);
            // A minus sign is allowed only in the first position.
            if (weightValue.Contains("-") && weightValue[0]!='-')
                throw new ArgumentException(Text.InputValueMustBeDecimal);
            var decimalSeperators = 0;
            var otherSeperators = 0;
            // Only digits, a leading minus sign and the format provider's decimal separator pass.
            // Group separators are rejected, e.g. "1,5" fails in an en-US culture.
            for (var i = 0; i < weightValue.Length && (decimalSeperators < 2 && otherSeperators == 0); i++)
            {
                if (!char.IsDigit(weightValue[i]) && !(i == 0 && weightValue[i] == '-'))
                {
                    // Uses the same format provider as the parsing below.
                    if (weightValue[i] == NumberFormatInfo.GetInstance(formatProvider).NumberDecimalSeparator[0])
                        decimalSeperators++;
                    else
                    {
                        otherSeperators++;
                    }
                }
            }

            if (decimalSeperators > 1 || otherSeperators != 0)
                throw new ArgumentException(Text.InputValueMustBeDecimal);
      
            return Weight.FromString(weightValue, unit, formatProvider);
        }
    }
}
