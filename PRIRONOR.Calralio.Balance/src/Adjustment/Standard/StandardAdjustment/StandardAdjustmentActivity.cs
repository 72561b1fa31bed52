/*
 * Drives a standard adjustment on a connected balance and writes a record of its outcome.
 * Initialization loads the sensitivity specification and waits for settings confirmation. RunAsync
 * switches the balance to service mode, captures start status and runs the adjustment with the
 * conventional weight as reference. It then waits on a semaphore until Finish, Reset or Repeat
 * releases it. State changes raised by the adjustment pass through NewStateHandler, which updates
 * the step log before publishing State.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using NamedRecordPart = PRIRONOR.Calralio.Record.NamedRecordPart;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
{
    public class StandardAdjustmentActivity : StartableActivity
    {
        /// <summary>
        /// Supplies the number of built-in weights, which is stored in the settings at the start of
        /// each run.
        /// </summary>
        protected readonly IBuiltInWeights _builtInWeights;

        private StandardAdjustmentState _state;


        protected readonly StandardAdjustmentSettings _settings = new StandardAdjustmentSettings();
        
        /// <summary>
        /// Last state for which UpdateStepLog opened an entry. A state equal to it is ignored, so
        /// each step gets one entry. Derived classes can only overwrite it through LastState.
        /// </summary>
        private StandardAdjustmentState _lastState;
        
        private ErrorState _errorState;

        protected readonly IStandardAdjustment _adjustment;
        private readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly ITestSpecificationProvider _testSpecificationProvider;
        private readonly IRecordService _recordService;
        private readonly ICore _core;

        /// <summary>
        /// Written by Repeat, possibly from another thread, and read by RunAsync after the
        /// semaphore wait, hence volatile. It is reset to None when each run starts.
        /// </summary>
        protected volatile AsyncRequest _asyncRequest;
        
        /// <summary>
        /// Created fresh for each run and linked to the caller's token. Reset can cancel the
        /// adjustment work through it without touching the caller's token.
        /// </summary>
        protected CancellationTokenSource _subTaskCancellationToken;
        /// <summary>
        /// Starts with zero permits in every run, so RunAsync blocks after the adjustment until
        /// Finish, Reset or Repeat releases it. It is null outside a run, and the ?. guards make
        /// those releases do nothing then.
        /// </summary>
        protected SemaphoreSlim _semaphore;

        /// <summary>
        /// Step history with one entry per adjustment state. To mark an entry's outcome, the last
        /// entry is removed and re-added, so the observable collection raises a remove and then an
        /// add notification.
        /// </summary>
        public ObservableCollection<ServiceSensitivityMeasurement> StepLogs = new ObservableCollection<ServiceSensitivityMeasurement>();

        /// <summary>
        /// Balance and adjustment status captured by StatusStartRecord before the adjustment
        /// executes. CreateRecord appends them first.
        /// </summary>
        private NamedRecordPart _startCondition;
        private NamedRecordPart _startAdjustmentCondition;


        public StandardAdjustmentActivity(
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IStandardAdjustment adjustment,
            ITestSpecificationProvider testSpecificationProvider,
            IRecordService recordService,
            IBuiltInWeights builtInWeights,
            ICore core)
        {
            // Every dependency except builtInWeights is checked for null.
            if (adjustment == null)
                throw new ArgumentNullException(nameof(adjustment));
            if (balance == null)
                throw new ArgumentNullException(nameof(balance));
            if (balanceModeManager == null)
                throw new ArgumentNullException(nameof(balanceModeManager));
            if (testSpecificationProvider == null)
                throw new ArgumentNullException(nameof(testSpecificationProvider));
            if (recordService == null)
                throw new ArgumentNullException(nameof(recordService));
            if (core == null)
                throw new ArgumentNullException(nameof(core));

            _recordService = recordService;
            _adjustment = adjustment;
            _balance = balance;
            _balanceModeManager = balanceModeManager;
            _testSpecificationProvider = testSpecificationProvider;
            _builtInWeights = builtInWeights;
            _core = core;

            // Both subscriptions last for the lifetime of the activity. The handlers forward the
            // changes as this activity's own notifications.
            _adjustment.PropertyChanged += _adjustment_PropertyChanged;
            _settings.PropertyChanged += _settings_PropertyChanged;
            
            _settings.DisplayReady = false;
        }

        public override string Name => Properties.Text.StandardAdjustmentTitle;
        

        protected IBalanceModeManager BalanceModeManager => _balanceModeManager;

        protected ICore Core => _core;
        


        public IStandardAdjustmentSettings Settings => _settings;
        
        public Weight ConventionalWeight => Settings.ConventionalWeight;

        public bool DisplayReady => Settings.DisplayReady;

        /// <summary>
        /// Allgemeiner Status der Aktivität.
        /// </summary>
        public StandardAdjustmentState State
        {
            get { return _state; }
            protected set
            {
                // Equal values are ignored, so PropertyChanged fires only on a real transition;
                // ErrorState follows the same rule.
                if (value == _state)
                    return;
                _state = value;
                RaisePropertyChanged("State");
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
                RaisePropertyChanged("ErrorState");
            }
        }

        /// <summary>
        /// Reports unsaved data while the settings are modified or while the run is in any state
        /// other than awaiting confirmation or finished. For example, ReadyToFinish counts as
        /// unsaved.
        /// </summary>
        public override bool HasUnsavedData => Settings.HasModifications || (State != StandardAdjustmentState.AwaitingSettingsConfirmation && State != StandardAdjustmentState.Finished);

        /// <summary>
        /// Write-only. Setting it to a value other than the current state lets UpdateStepLog open a
        /// new entry for that state again.
        /// </summary>
        protected StandardAdjustmentState LastState
        {
            set => _lastState = value;
        }


        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Fails early when the core is not connected, before any specification is read.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                ISensitivitySpecification specification = await _testSpecificationProvider.GetSensitivitySpecification(cancellationToken);
                _settings.Specification = specification;
            }
            catch (UnsupportedUnitException e)
            {
                // An unsupported unit is rethrown as InvalidOperationException with a localized
                // message and the original exception as its inner exception.
                throw new InvalidOperationException(Properties.Text.UnitDefinedInDsmNotSupported, e);
            }
            

            // State moves to AwaitingSettingsConfirmation before the base initialization runs.
            State = StandardAdjustmentState.AwaitingSettingsConfirmation;
            await base.OnInitializeAsync(cancellationToken);
        }


        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = StandardAdjustmentState.SettingsConfirmed;

            // Every run resets its shared state: a fresh zero-permit semaphore, no pending
            // request, an undefined result, no error and an empty step log.
            _semaphore = new SemaphoreSlim(0);
            _asyncRequest = AsyncRequest.None;
            Result = ExecutorResult.Undefined;
            ErrorState = ErrorState.NoError;
            StepLogs.Clear();

            // The mode switch sits outside the try below. Its failures propagate after
            // SwitchBalanceMode has set Activated and, unless the failure was a cancellation,
            // InstrumentBusy.
            await SwitchBalanceMode(cancellationToken);

            // Cancelling the caller's token is forwarded into the sub-task source through the
            // registration. Reset cancels only the sub-task source. Both are disposed when the
            // block ends.
            using (_subTaskCancellationToken = new CancellationTokenSource())
            using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
            {
                try
                {
                    _settings.NumberOfInternalWeights = await _builtInWeights.GetNumberOfWeights(_subTaskCancellationToken.Token);
                    // Start status is read with the caller's token, so a Reset does not interrupt
                    // it.
                    await StatusStartRecord(cancellationToken);
                    // Referenzlast in Adjustment setzen
                    _adjustment.ReferenceWeight = Settings.ConventionalWeight;
                    await _adjustment.Execute(_subTaskCancellationToken.Token);
                    Result = _adjustment.Result;

                    // Every result other than Undefined goes through NewStateHandler, which closes
                    // the last step-log entry. Undefined sets ReadyToFinish directly and leaves
                    // the log unchanged.
                    switch (Result)
                    {
                        case ExecutorResult.Finished:
                        case ExecutorResult.IncorrectSetting:
                        case ExecutorResult.AutomaticFinished:
                        default:
                             NewStateHandler(StandardAdjustmentState.ReadyToFinish); break;
                        case ExecutorResult.Undefined: State = StandardAdjustmentState.ReadyToFinish; break;
                    }
                    // Waits for Finish, Reset or Repeat. A Reset outside ReadyToFinish cancels the
                    // sub-task token, which ends this wait, or an adjustment still executing, with
                    // OperationCanceledException.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }

                catch (TimeoutException)
                {
                    // A timeout ends the run as IncorrectSetting and Finished, so a record is
                    // written below.
                    Result = ExecutorResult.IncorrectSetting;
                    State = StandardAdjustmentState.Finished;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation from the caller counts as AutomaticFinished and finishes the
                    // run with a record. Cancellation only through the sub-task token, as from
                    // Reset, gives Cancel and leaves State as Reset set it.
                    Result = cancellationToken.IsCancellationRequested ? ExecutorResult.AutomaticFinished : ExecutorResult.Cancel;
                    if (Result == ExecutorResult.AutomaticFinished)
                    {
                        State = StandardAdjustmentState.Finished;
                    }
                   
                }
                catch (Exception)
                {
                    // Any other failure after the caller has cancelled is treated as an automatic
                    // finish. Otherwise the activity returns to awaiting confirmation with
                    // InstrumentBusy, and the exception propagates without a record being written.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Result = ExecutorResult.AutomaticFinished;
                        State = StandardAdjustmentState.Finished;
                    }
                    else
                    {
                        Result = ExecutorResult.Undefined;
                        State = StandardAdjustmentState.AwaitingSettingsConfirmation;
                        ErrorState = ErrorState.InstrumentBusy;
                        throw;
                    }
                }
            }
            // Nulled after disposal so that later Finish, Reset or Repeat calls skip the release.
            _semaphore?.Dispose();
            _semaphore = null;

            // A Finished run writes a record and raises Completed. A Repeat request writes a
            // record without completing. A Reset, or a Cancel result, writes nothing.
            if (State == StandardAdjustmentState.Finished)
            {
                await CreateRecord(cancellationToken);
                // Beendet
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
                // The callback maps Preparing to SwitchingMode and every other mode-manager state
                // to SwitchedMode.
                await _balanceModeManager.EnsureModeAsync(
                    BalanceMode.Service,
                    state => State = (state == BalanceModeManagerState.Preparing)
                        ? StandardAdjustmentState.SwitchingMode
                        : StandardAdjustmentState.SwitchedMode,
                    cancellationToken);
            }
            catch (Exception ex)
            {
                // Any failure returns State to Activated. A cancellation is rethrown without
                // setting InstrumentBusy.
                State = StandardAdjustmentState.Activated;
                if (!(ex is OperationCanceledException))
                    ErrorState = ErrorState.InstrumentBusy;

                throw;
            }
        }


        protected void NewStateHandler(StandardAdjustmentState adjustmentState)
        {
            // The log is updated before State changes, so observers reacting to State see the
            // current log.
            UpdateStepLog(adjustmentState);
            State = adjustmentState;
        }


        private void _adjustment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State changes of the adjustment are mirrored, through the same path RunAsync
            // uses for the final result.
            if (e.PropertyName == "State")
            {
                NewStateHandler(_adjustment.State);
            }
        }

        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ConventionalWeight")
            {
                RaisePropertyChanged(nameof(ConventionalWeight));
            }

            if (e.PropertyName == "DisplayReady")
            {
                RaisePropertyChanged(nameof(DisplayReady));
            }
        }

        private void UpdateStepLog(StandardAdjustmentState standardAdjustmentState)
        {
            // A repeated state is ignored, so each step is logged once.
            if (_lastState == standardAdjustmentState) return;

            if (StepLogs.Count > 0)
            {
                var oldMeasurement = StepLogs.Last();
                // The previous entry is closed unless it already ended as Timeout, Canceled or
                // Aborted. Its outcome comes from the adjustment's current error type, and it is
                // re-added with a new timestamp. For example, TimeOut becomes Timeout and None
                // becomes Done.
                if (oldMeasurement.StepState != ServiceSensitivityMeasurement.EnumStepState.Timeout
                    && oldMeasurement.StepState != ServiceSensitivityMeasurement.EnumStepState.Canceled
                    && oldMeasurement.StepState != ServiceSensitivityMeasurement.EnumStepState.Aborted)
                {
              
                    StepLogs.RemoveAt(StepLogs.Count - 1);
                    switch (_adjustment.ErrorType())
                    {
                        case EErrorType.TimeOut:
                            oldMeasurement.StepState = ServiceSensitivityMeasurement.EnumStepState.Timeout;
                            break;
                        case EErrorType.Cancel:
                            oldMeasurement.StepState = ServiceSensitivityMeasurement.EnumStepState.Canceled;
                            break;
                        case EErrorType.Aborted:
                            oldMeasurement.StepState = ServiceSensitivityMeasurement.EnumStepState.Aborted;
                            break;
                        // These availability, load, busy and failure errors all map to Failed.
                        case EErrorType.BuiltinWeightNotSupported:
                        case EErrorType.AdjustmentNotAvailable:
                        case EErrorType.CalibrationAdjustmentLoadError:
                        case EErrorType.Busy:
                        case EErrorType.Failed:
                            oldMeasurement.StepState = ServiceSensitivityMeasurement.EnumStepState.Failed;
                            break;
                        case EErrorType.None:
                            oldMeasurement.StepState = ServiceSensitivityMeasurement.EnumStepState.Done;
                            break;
                        // Unlisted error types count as Done.
                        default:
                            oldMeasurement.StepState = ServiceSensitivityMeasurement.EnumStepState.Done;
                            break;
                    }
                    oldMeasurement.Timestamp = DateTime.Now;
                    StepLogs.Add(oldMeasurement);
                }
            }

            // ReadyToFinish only closes the previous entry. Every other state opens a new
            // InProgress entry and becomes the comparison state. For example, the sequence A, B,
            // ReadyToFinish gives A opened, A closed, B opened, B closed.
            if (standardAdjustmentState != StandardAdjustmentState.ReadyToFinish)
            {
                var newMeasurement = new ServiceSensitivityMeasurement(standardAdjustmentState, ServiceSensitivityMeasurement.EnumStepState.InProgress, DateTime.Now);
                StepLogs.Add(newMeasurement);
                _lastState = standardAdjustmentState;
            }
        }

        public void ResetSettingsToDefault()
        {
            _settings.ResetToDefaults();
        }

        public void Start()
        {
            // Only valid from Activated; any other state throws.
            if (State != StandardAdjustmentState.Activated)
                throw new InvalidOperationException();

            State = StandardAdjustmentState.AwaitingSettingsConfirmation;
        }


        public void Finish()
        {
            // Only valid from ReadyToFinish. Finished is set before the release, so RunAsync sees
            // it after the wait, writes the record and raises Completed.
            if (State != StandardAdjustmentState.ReadyToFinish)
                throw new InvalidOperationException();

            State = StandardAdjustmentState.Finished;
            _semaphore?.Release();
        }


        /// <summary>
        /// Setzt die Einstellungen auf den Standard und startet den Vorgang neu.
        /// </summary>
        public virtual void Reset()
        {
            // While awaiting confirmation, only the settings are reset. Otherwise a running
            // adjustment is cancelled (except in ReadyToFinish, where it has already ended), the
            // settings are reset and State returns to awaiting confirmation. Any waiting run is
            // released, and RunAsync then writes no record.
            if (State == StandardAdjustmentState.AwaitingSettingsConfirmation)
            {
                _settings.ResetToDefaults();
            }
            else
            {
                if (State != StandardAdjustmentState.ReadyToFinish)
                    _subTaskCancellationToken?.Cancel();

                // Einstellungen auf den Standard zurücksetzen
                _settings.ResetToDefaults();

                State = StandardAdjustmentState.AwaitingSettingsConfirmation;
                _semaphore?.Release();
            }
        }

        /// <summary>
        /// Schließt den Adjustmentprozess in der Prozedure ab und startet diese eine neue Runde.
        /// </summary>
        public virtual void Repeat()
        {
            // Ignored outside ReadyToFinish. The request is stored before the release, so RunAsync
            // reads Repeat after the wait and records this round.
            if (State != StandardAdjustmentState.ReadyToFinish)
                return;

            _asyncRequest = AsyncRequest.Repeat;
            State = StandardAdjustmentState.AwaitingSettingsConfirmation;
            _semaphore?.Release();
        }



        protected async Task StatusStartRecord(CancellationToken cancellationToken)
        {
            // Both start snapshots are read one after the other with the caller's token.
            _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
            _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);
        }

        /// <summary>
        /// Parts are appended in a fixed order: the start snapshots, the end snapshots of balance
        /// and adjustment, then one formatted part with the settings and the result. The record is
        /// keyed by the runtime type's full name, so derived activities record under their own
        /// name.
        /// </summary>
        protected async Task CreateRecord(CancellationToken cancellationToken)
        {
            // Record erstellen
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(_startCondition);
            _recordService.AppendPart(_startAdjustmentCondition);
            _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(_balance, cancellationToken));
            _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, cancellationToken));

            // Eigene Einstellungen & Ergebnisse loggen
            var part = new FormattedResult();
            part.AppendTitle(new Title { Key = "Balance:Settings" });
            part.AppendParameter(new Parameter { Key = "Balance:Referenceweight", Value = FormatWeight(_settings.ReferenceWeight) });
            part.AppendParameter(new TranslatableParameter { Key = "Balance:WeightClass", Value = _settings.WeightClassString });
            part.AppendParameter(new TranslatableParameter { Key = "Balance:ConventionalWeight", Value = FormatWeight(_settings.ConventionalWeight) });

            part.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
            part.AppendParameter(new TranslatableParameter { Key = "Balance:TestResult", Value = EnumToTranslatableKey.GetKey(Result) });

            _recordService.AppendPart(part);

            _recordService.FinishRecord(null);
        }

        private string FormatWeight(Weight weight)
        {
            // Weights are formatted in the settings' measurement unit.
            return RecordHelper.FormatWeight(weight, _settings.MeasurementUnit);
        }
    }
}
