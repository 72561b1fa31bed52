/*
 * Settings report errors: none, or a serial number mismatch.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport
{
    public enum ErrorState
    {
        NoError = 0,
        MismatchSerialNumber = 1,
    }
}
