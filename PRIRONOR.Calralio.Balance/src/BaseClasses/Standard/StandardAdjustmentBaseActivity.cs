/*
 * Drives a standard balance adjustment as a user-paced state machine: it checks that the core is
 * connected and loads a sensitivity specification, then switches the balance into service mode,
 * runs the adjustment and waits for the user to finish, repeat or reset. State changes from the
 * adjustment object are relayed through a step log, so each logged step gets a final outcome
 * before the next one starts. RunAsync blocks on a zero-count semaphore that Finish, Reset and
 * Repeat release. A record with start and end balance status, settings and overall result is
 * written when the run finishes or a repeat is requested.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Record;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Standard
{
    public class StandardAdjustmentBaseActivity : Activity.StartableActivity
    {
        /// <summary>
        /// Backing store for StandardSettings; protected so a subclass can assign its own settings
        /// before the first read, which otherwise creates default settings lazily.
        /// </summary>
        protected StandardAdjustmentBaseSettings ActivityAdjustmentSettings;
        /// <summary>
        /// Last state that received a step log entry. RunAsync clears StepLogs but not this field,
        /// so a first state equal to the previous run's last logged state adds no entry.
        /// </summary>
        private StandardAdjustmentState _lastState;

        private readonly IStandardAdjustmentBase _adjustment;
        private readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        protected readonly ITestSpecificationProvider _testSpecificationProvider;
        private readonly IRecordService _recordService;
        private readonly ICore _core;

        /// <summary>
        /// Set by Repeat from the caller's thread and read by RunAsync after the semaphore wait;
        /// reset to None at the start of every run.
        /// </summary>
        private volatile AsyncRequest _asyncRequest;
        /// <summary>
        /// Created anew in each RunAsync. It is cancelled either by the outer token, through the
        /// registration, or by Reset, which is how a reset interrupts a running adjustment without
        /// aborting the activity.
        /// </summary>
        private CancellationTokenSource _subTaskCancellationToken;

        private readonly IBuiltInWeights _builtInWeights;

        /// <summary>
        /// Per-step history shown to observers; entries are finalized by removing and re-adding the
        /// last one so that collection change notifications fire.
        /// </summary>
        public ObservableCollection<PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement> StepLogs = new ObservableCollection<Adjustment.Standard.ServiceSensitivityMeasurement>();

        public StandardAdjustmentBaseActivity(IBalance balance, IBalanceModeManager balanceModeManager, IStandardAdjustmentBase adjustment, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, IBuiltInWeights builtInWeights, ICore core)
        {
            if (adjustment == null)
                throw new ArgumentNullException("adjustment");
            if (balance == null)
                throw new ArgumentNullException("balance");
            if (balanceModeManager == null)
                throw new ArgumentNullException("balanceModeManager");
            if (testSpecificationProvider == null)
                throw new ArgumentNullException("testSpecificationProvider");
            if (recordService == null)
                throw new ArgumentNullException("recordService");
            if (core == null)
                throw new ArgumentNullException("core");

            _recordService = recordService;
            _adjustment = adjustment;
            _balance = balance;
            _balanceModeManager = balanceModeManager;
            _testSpecificationProvider = testSpecificationProvider;
            _builtInWeights = builtInWeights;
            _core = core;

            // Every State change of the adjustment is routed through NewStateHandler, so the step
            // log follows the adjustment for the whole lifetime of this activity.
            _adjustment.PropertyChanged += _adjustment_PropertyChanged;
        }

        /// <summary>
        /// Throws before any settings subscription when the core is not connected. An
        /// UnsupportedUnitException from loading the specification is rethrown as
        /// InvalidOperationException with a localized message, and the state becomes
        /// AwaitingSettingsConfirmation only on success.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            StandardSettings.PropertyChanged += _settings_PropertyChanged;
            StandardSettings.DisplayReady = false;

            try
            {
                await OnInitializeSpecificationAsync(cancellationToken);
            }
            catch (UnsupportedUnitException e)
            {
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, e);
            }
            
            State = StandardAdjustmentState.AwaitingSettingsConfirmation;
            await base.OnInitializeAsync(cancellationToken);
        }

        protected virtual async Task OnInitializeSpecificationAsync(CancellationToken cancellationToken)
        {
            // Override if you need anything else from _testSpecificationProvider
            StandardSettings.Specification = await _testSpecificationProvider.GetSensitivitySpecification(cancellationToken);
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = StandardAdjustmentState.SettingsConfirmed;

            // The count starts at zero, so the wait below blocks until Finish, Reset or Repeat
            // releases it.
            _semaphore = new SemaphoreSlim(0);
            _asyncRequest = AsyncRequest.None;
            Result = ExecutorResult.Incomplete;
            ErrorState = ErrorState.NoError;
            StepLogs.Clear();

            // Runs before the linked token source exists, so its exceptions leave RunAsync
            // directly, past the handlers below and without writing a record.
            await SwitchBalanceMode(cancellationToken);

            using (_subTaskCancellationToken = new CancellationTokenSource())
            using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
            {
                try
                {

                    // Uses the sub token so that a Reset can cancel this call as well as Execute.
                    StandardSettings.NumberOfInternalWeights = await _builtInWeights.GetNumberOfWeights(_subTaskCancellationToken.Token);
                    // Captures the status before Execute so CreateRecord can put start and end
                    // conditions side by side.
                    await StatusStartRecord(cancellationToken);
                    // The adjustment's reference weight comes from the settings' conventional
                    // weight, not from StandardSettings.ReferenceWeight.
                    _adjustment.ReferenceWeight = Settings.ConventionalWeight;

                    await _adjustment.Execute(_subTaskCancellationToken.Token);

                    Result = _adjustment.Result;

                    // Incomplete sets State directly and leaves the step log unchanged; every other
                    // result, the balance's refusal too, goes through NewStateHandler so the last
                    // step log entry gets its final outcome.
                    switch (Result)
                    {
                        case ExecutorResult.Success:
                        case ExecutorResult.Timeout:
                        case ExecutorResult.Aborted:
                        default:
                            NewStateHandler(StandardAdjustmentState.ReadyToFinish);
                            break;
                        case ExecutorResult.Incomplete:
                            State = StandardAdjustmentState.ReadyToFinish;
                            break;
                    }
                    // A Reset while ReadyToFinish only releases the semaphore; the run then ends
                    // with State AwaitingSettingsConfirmation and, unless Repeat set the request,
                    // no record.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token); // Wait for user to click finish or repeat
                }
                catch (TimeoutException)
                {
                    Result = ExecutorResult.Timeout;
                    State = StandardAdjustmentState.Finished;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation of the outer token means the activity is aborted and finished,
                    // so a record is written and Completed is raised. Only the sub token
                    // cancelled, as by Reset, gives Cancelled and keeps the state Reset set, so no
                    // record follows.
                    Result = cancellationToken.IsCancellationRequested ? ExecutorResult.Aborted : ExecutorResult.Cancelled;
                    if (Result == ExecutorResult.Aborted)
                    {
                        State = StandardAdjustmentState.Finished;
                    }
                }
                catch (Exception)
                {
                    // Any other exception while the outer token is cancelled is treated as an
                    // abort rather than an instrument error.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Result = ExecutorResult.Aborted;
                        State = StandardAdjustmentState.Finished;
                    }
                    else
                    {
                        Result = ExecutorResult.Incomplete; // When no adjustment or service mode start (due to some error) could not be performed
                        State = StandardAdjustmentState.AwaitingSettingsConfirmation;
                        ErrorState = PRIRONOR.Calralio.Balance.BaseClasses.Standard.ErrorState.InstrumentBusy;
                        // Rethrowing leaves RunAsync here, so the record and completion steps
                        // below do not run.
                        throw;
                    }
                }
            }
            // Set to null so that later Finish, Reset or Repeat calls, which use null-conditional
            // Release, do nothing outside a run.
            _semaphore?.Dispose();
            _semaphore = null;

            // Example: Finish sets Finished and releases the wait, giving record plus Completed;
            // Repeat sets AwaitingSettingsConfirmation and the Repeat request, giving a record
            // only.
            if (State == StandardAdjustmentState.Finished)
            {
                await CreateRecord(cancellationToken);
                RaiseCompleted();
            }
            else if (_asyncRequest == AsyncRequest.Repeat)
            {
                await CreateRecord(cancellationToken);
            }
            
        }

        protected virtual async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            try
            {
                // The callback maps the mode manager's Success to InProgress and every other state
                // to CommunicationIssues.
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Service, delegate(BalanceModeManagerState state) { State = state == BalanceModeManagerState.Success ? StandardAdjustmentState.InProgress : StandardAdjustmentState.CommunicationIssues; }, cancellationToken);
            }
            catch (Exception e)
            {
                // Falls back to Activated, the only state from which Start is accepted;
                // cancellation is not reported as InstrumentBusy.
                State = StandardAdjustmentState.Activated;
                if (!(e is OperationCanceledException))
                    ErrorState = PRIRONOR.Calralio.Balance.BaseClasses.Standard.ErrorState.InstrumentBusy;
                throw;
            }
        }

        /// <summary>
        /// The step log is updated before State is raised, so listeners reacting to State already
        /// see the finalized log entry.
        /// </summary>
        private void NewStateHandler(StandardAdjustmentState adjustmentState)
        {
            UpdateStepLog(adjustmentState);
            State = adjustmentState;
        }

        #region Getters/Setters
        /// <summary>
        /// Created on first read and cached in ActivityAdjustmentSettings; virtual so derived
        /// activities can expose a derived settings type.
        /// </summary>
        public virtual StandardAdjustmentBaseSettings StandardSettings
        {
            get { return ActivityAdjustmentSettings ?? (ActivityAdjustmentSettings = new StandardAdjustmentBaseSettings()); }
        }

        public override string Name => Text.StandardAdjustmentTitle;

        protected IStandardAdjustmentBase Adjustment
        {
            get { return _adjustment; }
        }

        protected IBalance Balance
        {
            get { return _balance; }
        }

        protected IBalanceModeManager BalanceModeManager
        {
            get { return _balanceModeManager; }
        }

        protected ICore Core
        {
            get { return _core; }
        }

        public IStandardAdjustmentBaseSettings Settings
        {
            get { return StandardSettings; }
        }

        public Weight ConventionalWeight
        {
            get { return Settings.ConventionalWeight; }
        }

        public bool DisplayReady
        {
            get { return Settings.DisplayReady; }
        }

        private StandardAdjustmentState _state;
        public StandardAdjustmentState State
        {
            get { return _state; }
            protected set
            {
                if (value == _state)
                    return;
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        private ErrorState _errorState;
        public ErrorState ErrorState
        {
            get { return _errorState; }
            set
            {
                if (value == _errorState) return;
                _errorState = value;
                RaisePropertyChanged("ErrorState");
            }
        }

        private SemaphoreSlim _semaphore;
        private NamedRecordPart _startCondition;
        private NamedRecordPart _startAdjustmentCondition;

        /// <summary>
        /// True while settings are modified or while a run is in any state other than awaiting
        /// confirmation or finished.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                return Settings.HasModifications || !(State == StandardAdjustmentState.AwaitingSettingsConfirmation || State == StandardAdjustmentState.Finished);
            }
        }

        #endregion

        #region Private methods
        private void _adjustment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                NewStateHandler(_adjustment.State);
            }
        }

        /// <summary>
        /// Re-raises the two settings changes under this activity's own property names so bindings
        /// to the pass-through properties refresh.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ConventionalWeight")
            {
                RaisePropertyChanged("ConventionalWeight");
            }
            if (e.PropertyName == "DisplayReady")
            {
                RaisePropertyChanged("DisplayReady");
            }
        }

        /// <summary>
        /// Closes the previous step and opens a new one. Example: log [A:InProgress], new state B
        /// with ErrorType None gives [A:Done, B:InProgress] and _lastState B; then ReadyToFinish
        /// with TimeOut gives [A:Done, B:Timeout] and leaves _lastState at B.
        /// </summary>
        private void UpdateStepLog(StandardAdjustmentState standardAdjustmentState)
        {
            if (_lastState == standardAdjustmentState)
                return;

            if (StepLogs.Count > 0)
            {
                var lastStepLog = StepLogs.Last();
                // Entries already marked Timeout, Canceled or Aborted keep their outcome;
                // InProgress, Done and Failed entries are re-evaluated against the adjustment's
                // current error type.
                if (lastStepLog.StepState != PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Timeout && lastStepLog.StepState != PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Canceled && lastStepLog.StepState != PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Aborted)
                {
                    StepLogs.RemoveAt(StepLogs.Count - 1);

                    // Several error kinds map to Failed; None and any unlisted kind count as Done.
                    switch (Adjustment.ErrorType())
                    {
                        case EErrorType.TimeOut:
                            lastStepLog.StepState = PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Timeout;
                            break;
                        case EErrorType.Cancel:
                            lastStepLog.StepState = PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Canceled;
                            break;
                        case EErrorType.Aborted:
                            lastStepLog.StepState = PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Aborted;
                            break;
                        case EErrorType.BuiltinWeightNotSupported:
                        case EErrorType.AdjustmentNotAvailable:
                        case EErrorType.CalibrationAdjustmentLoadError:
                        case EErrorType.Busy:
                        case EErrorType.Failed:
                            lastStepLog.StepState = PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Failed;
                            break;
                        case EErrorType.None:
                            lastStepLog.StepState = PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Done;
                            break;
                        default:
                            lastStepLog.StepState = PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.Done;
                            break;
                    }
                
                // The timestamp moves to the moment the outcome was decided, replacing the time
                // the step began.
                lastStepLog.Timestamp = DateTime.Now;
                StepLogs.Add(lastStepLog);
                }
            }
            // ReadyToFinish only closes the last step; it adds no entry and does not change
            // _lastState.
            if (standardAdjustmentState == StandardAdjustmentState.ReadyToFinish)
                return;

            var stepLog = new PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement(standardAdjustmentState, PRIRONOR.Calralio.Balance.Adjustment.Standard.ServiceSensitivityMeasurement.EnumStepState.InProgress, DateTime.Now);
            StepLogs.Add(stepLog);

            _lastState = standardAdjustmentState;
        }
        #endregion

        #region Public methods
        public void ResetSettingsToDefault()
        {
            StandardSettings.ResetToDefaults();
        }

        /// <summary>
        /// Valid only from Activated, the state SwitchBalanceMode falls back to on failure.
        /// </summary>
        public void Start()
        {
            if (State != StandardAdjustmentState.Activated)
                throw new InvalidOperationException();
            State = StandardAdjustmentState.AwaitingSettingsConfirmation;
        }

        /// <summary>
        /// Allowed only after the adjustment has produced a result; RunAsync then writes the record
        /// and raises Completed.
        /// </summary>
        public void Finish()
        {
            if (State != StandardAdjustmentState.ReadyToFinish)
                throw new InvalidOperationException();
            State = StandardAdjustmentState.Finished;
            _semaphore?.Release(); // End semaphore wait 
        }

        /// <summary>
        /// From AwaitingSettingsConfirmation only the settings are reset. Otherwise a running
        /// adjustment is cancelled through the sub token, except in ReadyToFinish where there is
        /// nothing left to cancel, and the pending wait is released.
        /// </summary>
        public virtual void Reset()
        {
            if (State == StandardAdjustmentState.AwaitingSettingsConfirmation) // Just (re)setting parameters
            {
                StandardSettings.ResetToDefaults();
            }
            else  // We are either waiting for Finish, repeat or cancellation, or already during an adjustment. 
            {
                if(State != StandardAdjustmentState.ReadyToFinish)
                    _subTaskCancellationToken?.Cancel();
                StandardSettings.ResetToDefaults();
                State = StandardAdjustmentState.AwaitingSettingsConfirmation;
                _semaphore?.Release(); // End semaphore wait 
            }
        }

        /// <summary>
        /// Silently ignored outside ReadyToFinish. The request flag makes RunAsync write a record
        /// without raising Completed, leaving the activity ready for another run.
        /// </summary>
        public virtual void Repeat()
        {
            if (State != StandardAdjustmentState.ReadyToFinish)
                return;
            _asyncRequest = AsyncRequest.Repeat;            
            State = StandardAdjustmentState.AwaitingSettingsConfirmation; 
            _semaphore?.Release(); // End semaphore wait 
        }

        #endregion

        #region Recording
        /// <summary>
        /// Both parts are kept in fields until CreateRecord appends them.
        /// </summary>
        private async Task StatusStartRecord(CancellationToken cancellationToken)
        {
            _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
            _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);
        }

        /// <summary>
        /// The record holds start status, end status read now, a settings section and the overall
        /// result, in that order.
        /// </summary>
        private async Task CreateRecord(CancellationToken cancellationToken)
        {
            // The runtime type name is used, so derived activities produce records under their own
            // type.
            _recordService.StartRecord(this.GetType().FullName);
            _recordService.AppendPart(_startCondition);
            _recordService.AppendPart(_startAdjustmentCondition);
            _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(_balance, cancellationToken));
            _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, cancellationToken));
            var result = new FormattedResult();
            result.AppendTitle(new Title(){Key = "Balance:Settings"});
            result.AppendParameter(new Parameter() { Key = "Balance:Referenceweight", Value = FormatWeight(StandardSettings.ReferenceWeight) });
            result.AppendParameter(new TranslatableParameter() { Key = "Balance:WeightClass", Value = StandardSettings.WeightClassString });
            result.AppendParameter(new TranslatableParameter() { Key = "Balance:ConventionalWeight", Value = FormatWeight(StandardSettings.ConventionalWeight) });
            result.AppendTitle(new Title(){Key = "Balance:OverallResultsTitle"});
            result.AppendParameter(new TranslatableParameter() { Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(Result) });
            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);

        }

        /// <summary>
        /// Formats in the measurement unit chosen in the settings.
        /// </summary>
        string FormatWeight(Weight weight)
        {
            return RecordHelper.FormatWeight(weight, StandardSettings.MeasurementUnit);
        }
        #endregion

    }

}
