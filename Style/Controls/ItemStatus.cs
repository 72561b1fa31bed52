namespace PRIRONOR.Calralio.Style.Controls
{
    /// <summary>
    /// The state of an item shown in a list or on a home screen (a test item, a device datum, ...).
    /// </summary>
    public enum ItemStatus
    {
        Unknown,
        Bad,
        Error,
        // The balance base sets a failed item as Failed, the families read it as Error: one status.
        Fail = Error,
        Failed = Error,
        InProgress,
        Invalid,
        Neutral,
        Normal,
        NotApplicable,
        NotAvailable,
        NotInitialized,
        NotNormal,
        NotOk,
        NotRun,
        NotStarted,
        Ok,
        Other,
        Pass,
        Passed,
        Success,
        Undefined,
        Valid,
        Warning
    }
}
