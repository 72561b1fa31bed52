namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Steps of the settings report, covering as found and as left files, editing, export and
    /// rights checks.
    /// </summary>
    public enum BalanceSettingsReportState
    {
        Ready,
        AwaitingAsFoundFile,
        EditAsFound,
        AwaitingAsLeftFile,
        AsLeftFileLoaded,
        EditAsLeft,
        ReportSaved,
        EditFinalAsLeft,
        ExportingReport,
        ExportFailed,
        UserHasNoRights,
        DeviceNotInDsm,
        ReadyToFinish,
        Finished,
        EditModeNew,
        ModeResume
    }
}
