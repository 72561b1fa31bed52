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
        SaveDone,
        /// <summary>
        /// A restored report that is only shown until an as-left file is chosen (file import).
        /// </summary>
        View,
        /// <summary>
        /// A report built from a chosen as-found file, open for editing (file import).
        /// </summary>
        Edit,

        // Other names the code uses for these values.
        None = ModeNone,
        AsFoundAsLeft = AsFoundAndAsLeft,
    }
}
