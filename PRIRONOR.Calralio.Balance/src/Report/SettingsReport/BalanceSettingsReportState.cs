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
        ModeResume,
        /// <summary>
        /// The report of the chosen mode is being built (the as-left values read); Loaded or
        /// LoadFailed follows, each with the report that the screen shows from then on.
        /// </summary>
        Load,
        LoadFailed,
        Loaded,

        // Other names the code uses for these values.
        NoDeviceOrConnectionError = DeviceNotInDsm,
        NoPermission = UserHasNoRights,
        ReportAvailable = ModeResume,
        NoReportAvailable = AwaitingAsFoundFile,
        AsFoundReportAvailable = EditAsFound,
        AsLeftReportAvailable = AsLeftFileLoaded,
    }
}
