/*
 * Static helper with one method that returns the same fixed string on every call.
 */
namespace PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper
{
    public static class ExecutorResultEnglishConverter
    {
        public static string ConvertToString()
        {
            return "???";
        }
    }
}
