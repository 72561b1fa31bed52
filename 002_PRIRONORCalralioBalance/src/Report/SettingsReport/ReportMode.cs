namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// Report mode, from none through new, resume, as found and as left to saved.
    /// </summary>
    public enum ReportMode
    {
        ModeNone,
        ModeNew,
        ModeResume,
        AsFound,
        AsLeft,
        AsFoundAndAsLeft,
        SaveDone
    }
}
