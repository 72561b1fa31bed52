namespace PRIRONOR.Calralio.Activity.Checklist
{
    /// <summary>
    /// Describes the state of a checklist-based activity.
    /// </summary>
    public enum ChecklistActivityState
    {
        /// <summary>
        /// Unknown state.
        /// </summary>
        None = 0,

        /// <summary>
        /// The activity is awaiting a call to Start().
        /// </summary>
        AwaitingStart,

        /// <summary>
        /// The activity is switching the checklist state (environment, service mode).
        /// </summary>
        SwitchingMode,

        /// <summary>
        /// Waiting for approved mode switch.
        /// </summary>
        AwaitingApprovedModeSwitch,

        /// <summary>
        /// The activity is starting up.
        /// </summary>
        Starting,

        /// <summary>
        /// The activity is started.
        /// </summary>
        Started,

        /// <summary>
        /// The checkups are done and the activity will accept a call to Finish() or Back().
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// The activity is finishing.
        /// </summary>
        Finishing,

        /// <summary>
        /// The activity is finished.
        /// </summary>
        Finished,
    }
}
