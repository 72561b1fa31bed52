using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    [ExcludeFromCodeCoverage]
    public interface IReportCreator : PRIRONOR.Calralio.Balance.Report.SettingsReport.IReportCreator
    {
        /// <summary>
        /// Added on top of the base report creator's members; ErrorState.MismatchSerialNumber
        /// exists to flag a differing serial number.
        /// </summary>
        string GetBridgeSerialNumber();
    }
}
