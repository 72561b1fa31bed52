namespace PRIRONOR.Calralio.Activity
{
    /// <summary>
    /// How serious an issue is.
    /// </summary>
    public enum IssueCategory
    {
        /// <summary>
        /// Zero is the warning level.
        /// </summary>
        Warning = 0,
        /// <summary>
        /// Error level.
        /// </summary>
        Error,
        /// <summary>
        /// A hard issue is an error.
        /// </summary>
        Hard = Error
    }
}
