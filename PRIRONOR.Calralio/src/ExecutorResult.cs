/*
 * Defines result codes as eleven distinct numeric values, 0 to 10, followed by many other names
 * that reuse those values. Because such a name is the same value, it compares equal to its primary
 * result, converts to the same integer and cannot be told apart once stored. In
 * ChecklistActivity.GetExecutorResult, for example, an option whose RelatedResult is written FAIL
 * counts exactly as Failed. Enum.Parse on any listed name gives the shared value, so every
 * spelling here reads back as one of the eleven results. Each Display attribute names a property
 * of Properties.Text that supplies the localized label.
 */
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Explicit values fix the numeric meaning of each result; display names come from the Text
    /// resources.
    /// The parts name these results in their own words. A name that means an existing result is
    /// an alias of it and carries its Display, so a report shows the same text whichever name the
    /// runtime picks for the value. Error (the run could not complete: communication, zeroing or
    /// internal fault), Aborted (ended from outside rather than by the user's cancel), Skipped (left
    /// out on purpose and counted as done by the workflows that accept it) and InProgress (running
    /// or waiting for the operator) are results of their own, because callers tell them apart from
    /// Failed, Canceled and NotAvailable in switches and in their workflow rules. Unknown and
    /// NotApplicable mean a finished run that gives no verdict (NoInfo); None, Undefined and the
    /// other "not yet run" names are the default, NotAvailable.
    /// </summary>
    public enum ExecutorResult
    {
        /// <summary>
        /// Zero is the default of the type, so a field or array slot of this type that was never
        /// assigned reads as NotAvailable. In the checklist verdict, one item at Passed and another
        /// at NotAvailable give Passed: no item is Failed, and not every item is NotAvailable, so
        /// NoInfo is not chosen.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")]
        NotAvailable = 0,
        /// <summary>
        /// GetExecutorResult also returns this value when the activity has no checklist options at
        /// all, without looking at any item.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")]
        Passed = 1,
        /// <summary>
        /// A single checked option that relates to value 2, under this name or any name below that
        /// shares it, such as NotOk, makes the whole checklist Failed, because the check compares
        /// values.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")]
        Failed = 2,
        /// <summary>
        /// The checklist verdict compares only against Failed, so an option relating to Timeout
        /// does not fail the checklist on its own. With items at Timeout and Passed, the result is
        /// Passed.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Timeout")]
        Timeout = 3,
        /// <summary>
        /// ChecklistActivity.OnCancelAsync sets this when a checklist is canceled while in
        /// Starting, Started or ReadyToFinish.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")]
        Canceled = 4,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")]
        Attention = 5,
        /// <summary>
        /// GetExecutorResult gives this when every item with options has its checked option at
        /// NotAvailable. If ChecklistOptions has entries but no item has options, both All checks
        /// run over an empty set and are true, so the result is NoInfo as well.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")]
        NoInfo = 6,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")]
        Error = 7,
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")]
        Aborted = 8,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")]
        Skipped = 9,
        /// <summary>
        /// This is the highest value in use. A new result needs a number not listed here, because
        /// reusing a number makes the new name one more spelling of an existing result.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "InProgress")]
        InProgress = 10,

        /// <summary>
        /// Names from here on repeat existing values. A switch can therefore hold a case for only
        /// one name per value: case Passed and case OK together fail to compile as duplicate
        /// labels.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] Default = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] Incomplete = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] Incomplete_No_logout = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NA = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] Na = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] None = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NoResult = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] noResult = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotCompleted = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotConfirmed = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotDefined = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotDone = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotEvaluated = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotExecuted = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NothingDone = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotOpened = NotAvailable,
        /// <summary>
        /// Unlike its neighbours, this name has value 9, so Enum.Parse on it gives Skipped, not
        /// NotAvailable.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] NotPerformed = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotSet = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotStarted = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] NotTested = NotAvailable,
        /// <summary>
        /// This Ready is 0, while CoreState.Ready is 2. The two are different types, and casting
        /// CoreState.Ready to this enum by number gives Failed.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] Ready = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] Reset = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] TestResultNotExecuted = NotAvailable,
        [Display(ResourceType = typeof(Properties.Text), Name = "NotAvailable")] Undefined = NotAvailable,

        /// <summary>
        /// Enum.GetValues returns one entry per name, so it yields value 1 many times.
        /// Enum.GetNames likewise lists every spelling, so a list built from either shows repeated
        /// results.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Accepted = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Approved = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Complete = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Completed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Continue = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] DONE = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Done = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Done_passed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Executed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] ExecutedSucessfully = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] ExecutorPassed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Finished = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] FinishedSuccessful = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Good = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] MeasureOk = Passed,
        /// <summary>
        /// Enum.Parse is case-sensitive by default, so spellings that differ only in case, such as
        /// OK and Ok, need names of their own. With ignoreCase set, either text matches, and the
        /// result is the same value.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] OK = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Ok = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] PASS = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Pass = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] passed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Performed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Positive = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Proceed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] RepetitionTestSuccess = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Saved = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Succeed = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Succeeded = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] SUCCESS = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Success = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Successful = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] SuccessfulCompletion = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Sucessful = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] Suspend = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] TestResultPass = Passed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Passed")] ValueStored = Passed,

        /// <summary>
        /// Casting any of these to int gives 2. A stored integer therefore does not keep which
        /// spelling was written, and reading it back gives Failed.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Bad = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Cleared = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Done_failed = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] ExecutorFailed = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] FAIL = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Fail = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] failed = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] FAILED_RANGE = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] FailedOther = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Failure = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] MeasureFail = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Nok = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] NotOk = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] NotPassed = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] NotSuccessful = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] OutOfTolerance = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Refused = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Rejected = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] RepetitionTestFailed = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] SpecialFail = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] TestedNotPassed = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Testfail = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] TestResultFail = Failed,
        [Display(ResourceType = typeof(Properties.Text), Name = "Failed")] Unsuccessful = Failed,

        /// <summary>
        /// Each of these four parses to 3. Like Timeout itself, none of them counts as a failure in
        /// the checklist verdict.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Timeout")] Failed_timeout = Timeout,
        [Display(ResourceType = typeof(Properties.Text), Name = "Timeout")] IncorrectSetting = Timeout,
        [Display(ResourceType = typeof(Properties.Text), Name = "Timeout")] TimeOut = Timeout,
        [Display(ResourceType = typeof(Properties.Text), Name = "Timeout")] TimeoutError = Timeout,

        /// <summary>
        /// An option relating to any of these does not fail the checklist, unlike the names under
        /// Failed above. Only value 2 fails the verdict.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")] Abandoned = Canceled,
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")] AbortedByUser = Canceled,
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")] Cancel = Canceled,
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")] Cancelled = Canceled,
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")] IncorrectlyExecuted = Canceled,
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")] LeftUnfinished = Canceled,
        [Display(ResourceType = typeof(Properties.Text), Name = "Canceled")] PasswordCancelled = Canceled,

        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] ActionNeeded = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] FailedRetest = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] InformUser = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] MissingParameters = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] NeedAttention = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] NeedsAttention = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] NeedsUserAction = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] OkayRetest = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] OkWithNonConformance = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] Potential = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] Presumption = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] Service = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] Warning = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] WarningOccured = Attention,
        [Display(ResourceType = typeof(Properties.Text), Name = "Attention")] WarningWithFailOption = Attention,

        /// <summary>
        /// These parse to 6, the same value GetExecutorResult gives when every answered item is
        /// NotAvailable. A stored 6 therefore does not show which of these paths produced it.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")] Inconclusive = NoInfo,
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")] NOT_APPLICABLE = NoInfo,
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")] NotApplicable = NoInfo,
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")] Undetermined = NoInfo,
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")] UNKNOWN = NoInfo,
        [Display(ResourceType = typeof(Properties.Text), Name = "NoInfo")] Unknown = NoInfo,

        /// <summary>
        /// Each Display attribute here names the Error resource by a literal string. If that
        /// resource property is renamed, every line of this group, and the primary Error, must
        /// change with it.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] AdjustmentError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] BALANCE_NOT_STABLE = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] CannotZeroTheBalance = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] CommFailure = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] CompletedWithError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] ERROR = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] Failed_internal_error = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] FailedZeroed = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] FailWithoutResult = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] Fault = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] Faulted = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] GeneralError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] InstrumentBusy = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] InterfaceError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] InternalError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] InternalSoftwareError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] NoCheck = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] Other = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] PlaybackError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] ProcessingError = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] Restarted = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] UnknownFailure = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] ZeroFailed = Error,
        [Display(ResourceType = typeof(Properties.Text), Name = "Error")] ZeroingFailed = Error,

        /// <summary>
        /// These hold 8, so comparing them with Canceled, which is 4, is false. A result set by
        /// OnCancelAsync never equals any of these names.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")] Abort = Aborted,
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")] AutomaticFinished = Aborted,
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")] Interrupted = Aborted,
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")] Stopped = Aborted,
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")] Terminated = Aborted,
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")] TerminatedApplication = Aborted,
        [Display(ResourceType = typeof(Properties.Text), Name = "Aborted")] WorkFlowStop = Aborted,

        /// <summary>
        /// In GetExecutorResult, an option relating to value 9 is neither Failed nor NotAvailable.
        /// A checklist whose items are all Skipped therefore gives Passed rather than NoInfo.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] ApiNotAvailable = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] Disabled = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] DisabledByUser = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] ExecutorSkipped = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] NoLifeTest = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] NotMandatory = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] NotNeedet = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] SkippedBySelect = Skipped,
        [Display(ResourceType = typeof(Properties.Text), Name = "Skipped")] WarningSkipped = Skipped,

        /// <summary>
        /// Busy here is value 10, while CoreState.Busy equals Connected, which is 7. Cast by number
        /// into this enum, that state would read as Error, so the shared name does not mean a
        /// shared value.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "InProgress")] AwaitingUserConfirmation = InProgress,
        [Display(ResourceType = typeof(Properties.Text), Name = "InProgress")] Busy = InProgress,
        [Display(ResourceType = typeof(Properties.Text), Name = "InProgress")] In_Process = InProgress,
        [Display(ResourceType = typeof(Properties.Text), Name = "InProgress")] InProcess = InProgress,
        [Display(ResourceType = typeof(Properties.Text), Name = "InProgress")] Pending = InProgress,
        [Display(ResourceType = typeof(Properties.Text), Name = "InProgress")] PendingSendReport = InProgress,
    }
}
