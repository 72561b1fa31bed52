/*
 * Maps each EValueType member to a short fixed code string, for example DezNumber to DEC,
 * IntNumber to INT and WeightValueInGramm to g.
 */
namespace PRIRONOR.Calralio.CustomerReportFunctions.Interfaces
{
    public static class EValueTypeStringConverter
    {
        /// <summary>
        /// Converts the EValueType to a prasable string.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns>Returns the converted string.</returns>
        public static string convertToStdString(EValueType e)
        {
            switch (e)
            {
                case EValueType.Empty: return "";
                case EValueType.Unknown: return "?";
                case EValueType.Text: return "TXT";
                case EValueType.DezNumber: return "DEC";
                case EValueType.IntNumber: return "INT";
                case EValueType.WeightValueInGramm: return "g";
                case EValueType.DateYyyyMmDd: return "Date";
                case EValueType.KeyValueKey: return "Key";
                case EValueType.KeyValueValue: return "Value";
                case EValueType.TextKey: return "TXTKey";
                // Any value without a case, such as an integer cast to the enum, yields three
                // question marks, distinct from Unknown's single one.
                default: return "???";
            }
        }
    }
}
