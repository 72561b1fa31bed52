/*
 * Abstract base for a repeatability test that derived classes drive by implementing
 * RunStateMachine and CreateRecord. Initialization loads the repeatability specification and then
 * resets the result and settings. RunAsync calls RunStateMachine repeatedly, pausing CycleTime ms
 * between passes, until State reaches Finished or FinishedForRepeat. The public methods
 * ConfirmPanEmpty, TakeWeight, Reset, Repeat and Finish do not act directly. They write a request
 * into the shared AsyncReq field, and the running state machine picks it up on a later pass.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    /// <summary>
    /// Also exposes the issues of its own PendingIssueProvider, so views can react to warnings and
    /// errors raised during the run.
    /// </summary>
    public abstract class RepeatabilityBaseTestActivity : StartableActivity, IPendingIssueProvider
    {
        protected RepeatabilityBaseSettings ActivityTestSettings;

        protected RepeatabilityBaseTestResult ActivityTestResult;

        protected RepeatabilityState StateOfActivity;

        private ErrorState _errorState;

        /// <summary>
        /// Pause between two state machine passes, so a pass starts at most about five times per
        /// second, plus the time the pass itself takes.
        /// </summary>
        protected static readonly int CycleTime = 200; //ms

        protected readonly IRecordService RecordService;

        protected readonly IBalance Balance;

        protected readonly IBalanceModeManager BalanceModeManager;

        protected readonly IWeightProvider WeightProvider;

        protected readonly ITestSpecificationProvider TestSpecificationProvider;

        protected readonly PendingIssueProvider PendingIssueProvider = new PendingIssueProvider();

        /// <summary>
        /// A single slot written by the public request methods and read by the run loop, so it is
        /// marked volatile. A second request made before the first is consumed overwrites it.
        /// </summary>
        protected volatile AsyncRequest AsyncReq;

        /// <summary>
        /// Reset cancels this when it is non-null, so derived state machines can link their
        /// sub-tasks to it.
        /// </summary>
        protected CancellationTokenSource SubTaskCancellationToken;

        /// <summary>
        /// Filled together with AdjustmentStartStatus by StartStatusRecord.
        /// </summary>
        protected NamedRecordPart BalanceStartStatus;

        protected NamedRecordPart AdjustmentStartStatus;

        public override string Name => "Repeatability";

        /// <summary>
        /// Created on first access when no derived class has set ActivityTestSettings, so the
        /// getter never returns null.
        /// </summary>
        public virtual RepeatabilityBaseSettings RepeatTestSettings => ActivityTestSettings ?? (ActivityTestSettings = new RepeatabilityBaseSettings());

        /// <summary>
        /// Same lazy pattern as RepeatTestSettings; the default instance is an external-weight
        /// result.
        /// </summary>
        public virtual RepeatabilityBaseTestResult RepeatTestResult => ActivityTestResult ?? (ActivityTestResult = new ExternalRepeatabilityBaseTestResult());

        /// <summary>
        /// The setter also raises IsPretesting, because that property is computed from State.
        /// </summary>
        public virtual RepeatabilityState State
        {
            get { return StateOfActivity; }
            set
            {
                if (value == StateOfActivity)
                    return;
                StateOfActivity = value;
                RaisePropertyChanged(nameof(State));
                RaisePropertyChanged(nameof(IsPretesting));
            }
        }

        public ErrorState ErrorState
        {
            get { return _errorState; }
            set
            {
                if (value == _errorState)
                    return;
                _errorState = value;
                RaisePropertyChanged(nameof(ErrorState));
            }
        }

        /// <summary>
        /// Example: 3 pretests requested and 1 finished gives true in every state except
        /// AwaitingStart; once 3 are finished it is false.
        /// </summary>
        public bool IsPretesting => State != RepeatabilityState.AwaitingStart && RepeatTestResult.NumberOfPretestMeasurementsFinished < RepeatTestSettings.NumberOfPretestsRequested;

        public RepeatabilityBaseTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
        {
            if (recordService == null) throw new ArgumentNullException(nameof(recordService));
            if (balance == null) throw new ArgumentNullException(nameof(balance));
            if (balanceModeManager == null) throw new ArgumentNullException(nameof(balanceModeManager));
            if (weightProvider == null) throw new ArgumentNullException(nameof(weightProvider));
            if (testSpecificationProvider == null) throw new ArgumentNullException(nameof(testSpecificationProvider));

            RecordService = recordService;
            Balance = balance;
            BalanceModeManager = balanceModeManager;
            WeightProvider = weightProvider;
            TestSpecificationProvider = testSpecificationProvider;
        }

        /// <summary>
        /// Order matters: the specification must be loaded before the reset, and an
        /// UnsupportedUnitException is rethrown as InvalidOperationException with a localized
        /// message.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                await OnInitializeSpecificationAsync(cancellationToken);
            }
            catch (UnsupportedUnitException e)
            {
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
            }

            OnInitializeReset();

            await base.OnInitializeAsync(cancellationToken);
        }

        protected virtual async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            RepeatTestSettings.Specification = await TestSpecificationProvider.GetRepeatabilitySpecification(cancellationToken);
        }

        protected virtual void OnInitializeReset()
        {
            ResetInternal();
        }

        /// <summary>
        /// The result is reset with the Tolerance and NumberOfTestsRequested in effect before the
        /// settings return to their defaults on the next line.
        /// </summary>
        protected virtual void ResetInternal()
        {
            PreResetInternal();
            RepeatTestResult.Reset(RepeatTestSettings.Tolerance, RepeatTestSettings.NumberOfTestsRequested);
            RepeatTestSettings.ResetToDefaults();
        }

        /// <summary>
        /// Clears issues, Result and ErrorState, so any error set before a reset is lost.
        /// </summary>
        protected virtual void PreResetInternal()
        {
            PendingIssueProvider.ClearIssues();
            Result = ExecutorResult.None;
            ErrorState = ErrorState.NoError;
        }

        /// <summary>
        /// False once Finished, true for modified settings, and otherwise true only when the first
        /// measurement already holds an empty-pan or test-weight weighing.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                //for finished-->to not work for finished-with-errors
                if (State == RepeatabilityState.Finished)
                    return false;

                //Settings modified
                if (RepeatTestSettings.HasModifications)
                    return true;

                if (!RepeatTestResult.ReadOnlyTestMeasurements.Any())
                    return false;

                //measurements started
                return
                    RepeatTestResult.ReadOnlyTestMeasurements.First().EmptyPanWeighing != null ||
                    RepeatTestResult.ReadOnlyTestMeasurements.First().TestWeightWeighing != null;
            }
        }

        /// <summary>
        /// SettingsConfirmed is set before the loop starts. AsyncReq is cleared so that no request
        /// left over from an earlier run is acted on.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = RepeatabilityState.SettingsConfirmed;
            try
            {
                AsyncReq = AsyncRequest.None;
                while (State != RepeatabilityState.Finished && State != RepeatabilityState.FinishedForRepeat)
                {
                    await RunStateMachine(cancellationToken);

                    // Task.Delay throws OperationCanceledException on cancellation, which ends the
                    // loop through the catch block.
                    await Task.Delay(CycleTime, cancellationToken);
                }

                if (State == RepeatabilityState.Finished)
                {
                    RaiseCompleted();
                }
                else if (State == RepeatabilityState.FinishedForRepeat)
                {
                    // FinishedForRepeat returns to AwaitingStart without calling ResetInternal.
                    State = RepeatabilityState.AwaitingStart;
                }
                else
                {
                    ResetInternal();
                    State = RepeatabilityState.AwaitingStart;
                }
            }
            catch (Exception e)
            {
                Result = ExecutorResult.Failed;
                ResetInternal();
                State = RepeatabilityState.AwaitingStart;
                // Set after ResetInternal because the reset sets ErrorState to NoError. A plain
                // cancellation leaves it at NoError.
                if (!(e is OperationCanceledException))
                {
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
        }

        protected abstract Task RunStateMachine(CancellationToken cancellationToken);

        protected abstract Task CreateRecord(CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other request methods, this one performs no state check.
        /// </summary>
        public void ConfirmPanEmpty()
        {
            AsyncReq = AsyncRequest.ConfirmPanEmpty;
        }

        /// <summary>
        /// Accepted only in the two takeover states; in any other state it throws
        /// InvalidOperationException.
        /// </summary>
        public virtual void TakeWeight()
        {
            if (State != RepeatabilityState.AwaitingWeightTakeoverRequest && State != RepeatabilityState.AwaitingEmptyTakeoverRequest)
                throw new InvalidOperationException();

            AsyncReq = AsyncRequest.TakeWeight;
        }

        /// <summary>
        /// Before a run starts, the reset happens at once. During a run, the sub-task is cancelled
        /// and the loop is asked to reset.
        /// </summary>
        public virtual void Reset()
        {
            if (State == RepeatabilityState.AwaitingStart)
            {
                ResetInternal();
                return;
            }
            try
            {
                SubTaskCancellationToken?.Cancel();
            }
            catch (Exception)
            {
                //An exception may be thrown if the wait handle is deleted.
                //This could be the case when running does not take place within a task.
            }
            AsyncReq = AsyncRequest.Reset;
        }

        /// <summary>
        /// Repeat and Finish are accepted only in ReadyToFinish.
        /// </summary>
        public virtual void Repeat()
        {
            if (State != RepeatabilityState.ReadyToFinish)
                throw new InvalidOperationException();

            AsyncReq = AsyncRequest.Repeat;
        }

        public virtual void Finish()
        {
            if (State != RepeatabilityState.ReadyToFinish)
                throw new InvalidOperationException();

            AsyncReq = AsyncRequest.Finish;
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Issue> Issues => PendingIssueProvider.Issues;

        public bool HasWarnings => PendingIssueProvider.HasWarnings;

        public bool HasErrors => PendingIssueProvider.HasErrors;

        #region RecordHelpers

        /// <summary>
        /// Creates the record parts of the status records for balance and adjustment at the time the workflow was started
        /// </summary>
        /// <returns>Awaitable task</returns>
        protected async Task StartStatusRecord(CancellationToken cancellationToken)
        {
            // Balance status first, then adjustment status, both read from the same balance.
            BalanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(Balance, cancellationToken);
            AdjustmentStartStatus = await RecordHelper.GetAdjustmentStatusAtStartAsync(Balance, cancellationToken);
        }

        /// <summary>
        /// Formats the weight using the user's display unit selection.
        /// </summary>
        /// <param name="weight">Weight.</param>
        /// <returns>String representation of the weight along with its unit.</returns>
        protected string FormatWeight(Weight weight)
        {
            return RecordHelper.FormatWeight(weight, RepeatTestSettings.MeasurementUnit);
        }

        #endregion
    }
}
