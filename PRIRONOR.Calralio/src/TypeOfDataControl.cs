namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Helper value used to clearify the type of data control
    /// Only in use when smart check is not running
    /// </summary>
    public enum TypeOfDataControl
    {
        /// <summary>
        /// Zero means no data control has been set.
        /// </summary>
        None = 0,
        /// <summary>
        /// The as-found phase is finished.
        /// </summary>
        AsFoundFinished,
        /// <summary>
        /// The as-left phase has started.
        /// </summary>
        AsLeftStarted,
        /// <summary>
        /// The as-left phase is finished.
        /// </summary>
        AsLeftFinished,

        // The titles the parts write into and look up in their reports, each a title of its own.
        ToolInfo, StepContinue, AsLeftTest, HistoryToLimsDataControl, smallTestEntry, CheckPoint
    }
}
