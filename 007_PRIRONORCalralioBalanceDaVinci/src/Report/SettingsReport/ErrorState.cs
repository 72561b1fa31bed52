using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    [ExcludeFromCodeCoverage]
    public enum ErrorState
    {
        /// <summary>
        /// Zero is NoError, so an unset default means no error.
        /// </summary>
        NoError = 0,
        MismatchSerialNumber = 1,
    }
}
