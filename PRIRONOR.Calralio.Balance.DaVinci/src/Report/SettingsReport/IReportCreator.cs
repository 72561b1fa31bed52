/*
 * Extends the general settings report creator with a call returning the bridge serial number.
 */
using PRIRONOR.Calralio.Balance.Report.SettingsReport;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    /// <summary>
    /// Named in full because the short name here means this interface itself.
    /// </summary>
    public interface IReportCreator : PRIRONOR.Calralio.Balance.Report.SettingsReport.IReportCreator
    {
        string GetBridgeSerialNumber();
    }
}
