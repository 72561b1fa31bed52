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

        // The checklist activities of the parts add steps of their own; each such name is a
        // state of its own.
        WaitOpenDoor, DoorOpen, Failed, Success, InstructionsHeader, ChecklistHeader, Step2,
        UnableToWriteCompletedTasksToFile, UnableToReadCompletedTasksFromFile, ChecksumError, Aborted, Running,
        PassedState, FailedState, LeakedState, ChecklistState, TestState, TestStartedState, Manual,
        FillPumpRunningState, PressureLeakageRunningState, ReadyState, VisualChecksInProgress, Canceled,
        VisualCheckFailed, RetryInProgress, WaitForAutoValveTestResult, ShowAutoValveTestResult,
        CheckTestResult, ShowResults, Active, SubActivatedNoDialog, Error, Proceeded, ReadyForCheck, Pass,
        Fail, CompletedWithErrors, AbortState, AwaitingProceed, TestManual, TestAutomatic,
        FinishWithoutWarning, SubActivated, Reconnecting, FinishedUsingDevice, AskForRestartState, Leveling,
        Installation, Text, Unknown, Cancelling, Remarks, SendingWakeupCall, ExecutionOk, CancelRequested,
        Passed,

        // Names the parts use for the states above. An initial state given to the constructor is
        // AwaitingStart or Started (any other throws), and a part that starts the activity from
        // its state means AwaitingStart.
        NotReady = AwaitingStart, WaitForRun = AwaitingStart, Ready = AwaitingStart,
        Initialized = AwaitingStart, NotStarted = AwaitingStart, NotYetExecuted = AwaitingStart,
        Reset = AwaitingStart, Start = AwaitingStart, Pending = AwaitingStart, Init = AwaitingStart,
        NotRunning = AwaitingStart, FirstStepNotComplete = AwaitingStart, WaitForStart = AwaitingStart,
        Information = AwaitingStart, ExecutionRequired = AwaitingStart, Inactive = AwaitingStart,
        WaitForRerun = Started, ResultQuestion = Started, DisplayContent = Started, Preparation = Started, Prepared = Started,
        InProcess = Started, CheckItems = Started, SchedulerEvents = Started, TitleChooseResult = Started,
        RecordSaved = Started, ShowChecklist = Started, Perform = Started, Waiting = Started,
        OperatorConfirmed = Started, Testing = Started, RunningState = Started, Initial = Started,
        MechanicalTest = Started, NotAllChecked = Started, FinishCancel = Started, ItemsInProgress = Started,
        EditChecklist = Started, WaitingForCompletion = Started, Executed = Started, InProgress = Starting,
        RequiredInputComplete = ReadyToFinish, Processing = ReadyToFinish, Checked = ReadyToFinish,
        Completable = ReadyToFinish, DataReady = ReadyToFinish, ReadyForCompletion = ReadyToFinish,
        ListCompletedState = ReadyToFinish, WaitingForUser = ReadyToFinish, VisualChecksFinish = ReadyToFinish,
        FunctionalChecksFinish = ReadyToFinish, Saving = Finishing,
        Completed = Finished, Done = Finished, Final = Finished, Closed = Finished, FinishedState = Finished,
        EndState = Finished
    }
}
