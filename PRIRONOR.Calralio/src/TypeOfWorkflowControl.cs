namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Helper value used to clearify the type of workflow control
    /// </summary>
    public enum TypeOfWorkflowControl
    {
        /// <summary>
        /// Zero means no workflow control has been set.
        /// </summary>
        None = 0,
        /// <summary>
        /// Continue the workflow.
        /// </summary>
        Continue,
        /// <summary>
        /// Suspend the workflow.
        /// </summary>
        Suspend,
        /// <summary>
        /// Repeat the current step.
        /// </summary>
        Repeat,
        /// <summary>
        /// Stop the workflow.
        /// </summary>
        Stop,
        /// <summary>
        /// The workflow hit an error.
        /// </summary>
        Error,

        // The controls the parts write into their reports; the report is read back by name, so
        // each is a control of its own. NA is the unset value.
        Pause, Suspending, NewWorkFlow, NeedAdjustment, ExternalError, Finish, FinishReport,
        ContinueFlow, WarningControl, AsFoundRepairAndAsLeft, ServiceStickerIsPresent,
        DeviceOutOfService, CustomerReportStoppedDueError, FinalWorkflow, ServiceDateWorkflow,
        FinishTestSorting,
        NA = None
    }
}
