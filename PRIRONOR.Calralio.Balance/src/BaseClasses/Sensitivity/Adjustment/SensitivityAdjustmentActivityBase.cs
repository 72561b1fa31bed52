/*
 * Runs one sensitivity adjustment as a startable activity and ends by writing a record of it.
 * RunAsync clears the results of any earlier run and reads the balance and adjustment status at
 * the start. It then awaits the adjustment's Execute and waits on a semaphore until Finish, Reset
 * or Repeat releases it, or until the run is cancelled. While it runs, each State change the
 * adjustment raises goes through NewStateHandler. That handler updates this activity's State and a
 * step log, in which each new state closes the previous step with an outcome taken from the
 * adjustment's error type. After the wait, a record is written only when the activity finished or
 * a repeat was requested.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Logging;
    using PRIRONOR.Calralio.Record;
    using Localization;
    using PRIRONOR.Calralio.Balance.Record;
    using Activity;

    /// <summary>
    /// Adjustment for Calibration
    /// Remark: things which are specific for the own adjustment shoul be in the adjustment class
    /// </summary>
    public abstract class SensitivityAdjustmentActivityBase : StartableActivity
    {
        /// <summary>
        /// The adjustment whose State changes drive this activity; its PropertyChanged is
        /// subscribed in the constructor and unsubscribed in Finish.
        /// </summary>
        private readonly ISensitivityAdjustmentBase _adjustment;
        private readonly IRecordService _recordService;
        protected readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        /// <summary>
        /// Volatile so that RunAsync, after the semaphore wait, reads the value that Repeat wrote.
        /// </summary>
        protected volatile AsyncRequest _asyncRequest;
        /// <summary>
        /// The state of the step most recently opened in the log; UpdateStepLog ignores a state
        /// equal to it, so a repeated state does not add a second step.
        /// </summary>
        private SensitivityAdjustmentState _lastState;
        /// <summary>
        /// Linked to the run's token in RunAsync; Reset cancels only this source, so the catch
        /// block can tell a reset apart from a stop of the whole activity.
        /// </summary>
        protected CancellationTokenSource _subTaskCancellationToken;
        /// <summary>
        /// Read once at the start of each run and reused by CreateRecord, so the record shows the
        /// conditions before Execute changed anything.
        /// </summary>
        protected NamedRecordPart _startCondition;
        protected NamedRecordPart _startAdjustmentCondition;
        public NamedRecordPart StartCondition { get { return _startCondition; } }
        public NamedRecordPart StartAdjustmentCondition { get { return _startAdjustmentCondition; } }



        //semaphore
        protected SemaphoreSlim _semaphore;

        private SensitivityAdjustmentState _state;
        private ErrorState _errorState;


        /// <summary>
        /// Empty means no correction; CreateRecord adds the correction parameter only when this is
        /// not empty.
        /// </summary>
        public string ResultString { get; protected set; } = string.Empty;

        /// <summary>
        /// Steps measurements
        /// </summary>
        public ObservableCollection<SensitivityMeasurement> StepLogs;

        /// <summary>
        /// Current state
        /// </summary>
        public SensitivityAdjustmentState State
        {
            get { return _state; }
            protected set
            {
                // Equal values return early, so listeners get no duplicate notifications.
                if (value == _state)
                    return;

                _state = value;
                RaisePropertyChanged(() => State);
            }
        }

        public ErrorState ErrorState
        {
            get { return _errorState; }
            set
            {
                if (value != _errorState)
                {
                    _errorState = value;
                    RaisePropertyChanged(() => ErrorState);
                }
            }
        }

        protected ISensitivityAdjustmentBase Adjustment { get { return _adjustment; } }
        protected IBalance Balance { get { return _balance; } }
        protected IRecordService RecordService { get { return _recordService; } }
        protected IBalanceModeManager BalanceModeManager { get { return _balanceModeManager; } }

        /// <summary>
        /// Are there unsaved data for this activity
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                // Every other state counts as unsaved, ReadyToFinish included, because the record
                // is only written after Finish releases the run.
                return State != SensitivityAdjustmentState.Finished && State != SensitivityAdjustmentState.AwaitingApprovedModeSwitch && State != SensitivityAdjustmentState.NotStarted;
            }
        }

        /// <summary>
        /// Show measurements
        /// </summary>
        public bool ShowMeasurements
        {
            get { return _adjustment.ShowMeasurements; }
        }

        /// <summary>
        /// Last handled state of the step log
        /// </summary>
        protected SensitivityAdjustmentState LastState
        {
            set { _lastState = value; }
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="balance"></param>
        /// <param name="sensitivityAdjustmentBase"></param>
        /// <param name="balanceModeManager"></param>
        /// <param name="recordService"></param>
        protected SensitivityAdjustmentActivityBase(IBalance balance, ISensitivityAdjustmentBase sensitivityAdjustmentBase, IBalanceModeManager balanceModeManager, IRecordService recordService)
        {
            // Every dependency is required; a null one fails construction before any field is set.
            if (sensitivityAdjustmentBase == null) throw new ArgumentNullException("sensitivityAdjustmentBase");
            if (balance == null) throw new ArgumentNullException("balance");
            if (recordService == null) throw new ArgumentNullException("recordService");
            if (balanceModeManager == null) throw new ArgumentNullException("balanceModeManager");
            _balanceModeManager = balanceModeManager;
            _balance = balance;
            _adjustment = sensitivityAdjustmentBase;
            _recordService = recordService;


            StepLogs = new ObservableCollection<SensitivityMeasurement>();
            // Every State change of the adjustment reaches NewStateHandler from here on, until
            // Finish removes the handler.
            _adjustment.PropertyChanged += _adjustment_PropertyChanged;
        }

        /// <summary>
        /// makeScaleSensitivity the selected test, could be called by AllTests test also
        /// </summary>
        /// <returns></returns>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // _lastState is not cleared here; Repeat sets it to Activated, so a following
            // Activated state from the adjustment does not open a duplicate step.
            _asyncRequest = AsyncRequest.None;
            Result = ExecutorResult.Undefined;
            ResultString = string.Empty;
            ErrorState = ErrorState.NoError;
            StepLogs.Clear();

            //a semaphore for the ready to finish and when request a reset or repeat from the user
            _semaphore = new SemaphoreSlim(0);
            try
            {
                //a cancellation token for only tasks in the activities
                using (_subTaskCancellationToken = new CancellationTokenSource())
                //register a cancellation to our token, so we stop also when the users stop
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {

                    // These reads use the outer token, so a Reset does not interrupt them.
                    _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
                    _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);

                    await _adjustment.Execute(_subTaskCancellationToken.Token);

                    // Example: an adjustment result of "0.25" in a culture whose decimal separator
                    // is a comma becomes "0,25 %".
                    if (!string.IsNullOrWhiteSpace(_adjustment.ResultString))
                    {
                        string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        ResultString = _adjustment.ResultString.Replace(".", decimalSeparator) + " %";
                    }

                    Result = _adjustment.Result;
                    // For these results, ReadyToFinish goes through NewStateHandler so the open
                    // step is closed in the log; any other result sets State only and leaves the
                    // log as it is.
                    if (Result == ExecutorResult.OK || Result == ExecutorResult.Canceled || Result == ExecutorResult.Continue ||
                        (Result == ExecutorResult.Error && _adjustment.ErrorType() == EErrorType.Failed))
                        NewStateHandler(SensitivityAdjustmentState.ReadyToFinish);
                    else
                        State = SensitivityAdjustmentState.ReadyToFinish;

                    // Returns on a Release from Finish, Reset or Repeat; it throws
                    // OperationCanceledException when the sub-token is cancelled by Reset or by
                    // the outer token.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // A stop of the whole activity ends as Canceled and Finished, so the code after
                // finally writes the record. A cancel of the sub-token alone leaves State
                // unfinished, so no record is written.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Canceled;
                    State = SensitivityAdjustmentState.Finished;
                }
                else
                {
                    Result = ExecutorResult.Error;
                }
            }
            catch (Exception)
            {
                // Other exceptions are rethrown, so the record code after finally is never reached
                // on this path.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Canceled;
                    State = SensitivityAdjustmentState.Finished;
                }
                else
                {
                    Result = ExecutorResult.Undefined;
                    State = SensitivityAdjustmentState.AwaitingSettingsConfirmation;
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
            finally
            {
                // Nulling the field makes the ?. in Finish, Reset and Repeat skip Release once the
                // run is over.
                _semaphore?.Dispose();
                _semaphore = null;
            }

            // Finished writes the record and raises Completed; a requested repeat writes the
            // record without raising Completed.
            if (State == SensitivityAdjustmentState.Finished)
            {
                await CreateRecord(cancellationToken);
                RaiseCompleted();
            }
            else if (_asyncRequest == AsyncRequest.Repeat)
            {
                await CreateRecord(cancellationToken);
            }
        }

        public virtual void Finish()
        {
            // Finish is only valid while ReadyToFinish; in any other state it throws, unlike
            // Repeat, which ignores the call.
            if (State != SensitivityAdjustmentState.ReadyToFinish)
                throw new InvalidOperationException();

            State = SensitivityAdjustmentState.Finished;
            _semaphore?.Release();
            // After this, state changes of the adjustment no longer reach the step log.
            _adjustment.PropertyChanged -= _adjustment_PropertyChanged;
        }

        public virtual void Reset()
        {
            // Outside ReadyToFinish the adjustment may still be executing, so the sub-token is
            // cancelled to break Execute or the wait. ObjectDisposedException is only logged,
            // since the source is disposed once the run's using block ends.
            if (State != SensitivityAdjustmentState.ReadyToFinish)
            {
                var logger = new Logger();
                try
                {
                    _subTaskCancellationToken?.Cancel();
                }
                catch (ObjectDisposedException e)
                {
                    logger.Error(e.Message);
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                    throw;
                }
            }

            // Neither Finished nor a repeat request is set, so RunAsync writes no record after the
            // release.
            State = SensitivityAdjustmentState.Activated;
            _semaphore?.Release();
        }

        public virtual void Repeat()
        {
            if (State != SensitivityAdjustmentState.ReadyToFinish)
                return;

            _asyncRequest = AsyncRequest.Repeat;
            State = SensitivityAdjustmentState.Activated;
            // Matching _lastState to Activated stops the log from opening a second Activated step
            // when the adjustment reports that state.
            _lastState = State;
            _semaphore?.Release();
        }

        /// <summary>
        /// listen to changes in the calibration or monitoring mode, so the steps are allowed to proceed when the states switch
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _adjustment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
                NewStateHandler(_adjustment.State);
        }

        protected void NewStateHandler(SensitivityAdjustmentState adjustmentState)
        {
            // Mode-switch states change State but neither open nor close a step in the log.
            if (adjustmentState != SensitivityAdjustmentState.SwitchingMode &&
                adjustmentState != SensitivityAdjustmentState.AwaitingApprovedModeSwitch)
                UpdateStepLog(adjustmentState);

            State = adjustmentState;
        }

        /// <summary>
        /// Closes the last step and opens one for the new state. Example: the log holds Activated
        /// as InProgress, the error type is None, and TakingMeasurement arrives; Activated becomes
        /// Done with a new timestamp, and TakingMeasurement is added as InProgress.
        /// </summary>
        private void UpdateStepLog(SensitivityAdjustmentState adjustmentState)
        {
            //same state are two steps
            if (_lastState == adjustmentState) return;

            //switch to done of a unfinished step in the measurements
            if (StepLogs.Count > 0)
            {
                SensitivityMeasurement lastLog = StepLogs.Last();
                // Steps that ended as Timeout, Canceled or Aborted keep their outcome; a last step
                // already marked Done or Failed is evaluated and stamped again.
                if (lastLog.StepState != SensitivityMeasurement.EnumStepState.Timeout &&
                    lastLog.StepState != SensitivityMeasurement.EnumStepState.Canceled &&
                    lastLog.StepState != SensitivityMeasurement.EnumStepState.Aborted)
                {
                    //re-add
                    StepLogs.RemoveAt(StepLogs.Count - 1);
                    // The outcome comes from the adjustment's current error type; an unlisted type
                    // is treated as Done, the same as None.
                    switch (_adjustment.ErrorType())
                    {
                        case EErrorType.TimeOut:
                            lastLog.StepState = SensitivityMeasurement.EnumStepState.Timeout;
                            break;
                        case EErrorType.Cancel:
                            lastLog.StepState = SensitivityMeasurement.EnumStepState.Canceled;
                            break;
                        case EErrorType.Aborted:
                            lastLog.StepState = SensitivityMeasurement.EnumStepState.Aborted;
                            break;
                        case EErrorType.BuiltinWeightNotSupported:
                        case EErrorType.AdjustmentNotAvailable:
                        case EErrorType.CalibrationAdjustmentLoadError:
                        case EErrorType.Busy:
                        case EErrorType.Failed:
                            lastLog.StepState = SensitivityMeasurement.EnumStepState.Failed;
                            break;
                        case EErrorType.None:
                            lastLog.StepState = SensitivityMeasurement.EnumStepState.Done;
                            break;
                        default:
                            lastLog.StepState = SensitivityMeasurement.EnumStepState.Done;
                            break;
                    }
                    // The timestamp becomes the time the step ended.
                    lastLog.Timestamp = DateTime.Now;
                    StepLogs.Add(lastLog);
                }
            }

            // ReadyToFinish only closes the last step; it adds no entry and leaves _lastState
            // unchanged.
            if (adjustmentState == SensitivityAdjustmentState.ReadyToFinish) return;

            var newStep = new SensitivityMeasurement(adjustmentState, SensitivityMeasurement.EnumStepState.InProgress, DateTime.Now);
            StepLogs.Add(newStep);
            _lastState = adjustmentState;
        }

        protected virtual async Task CreateRecord(CancellationToken cancellationToken)
        {
            // The record holds the start conditions captured in RunAsync, the end status read now,
            // and an overall result part with the optional correction and the translated Result.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(_startCondition);
            _recordService.AppendPart(_startAdjustmentCondition);
            _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(_balance, cancellationToken));
            _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, cancellationToken));
            var overallResults = new FormattedResult();
            overallResults.AppendTitle(new Title() { Key = "Balance:OverallResultsTitle" });

            if (ResultString != string.Empty)
                overallResults.AppendParameter(new TranslatableParameter() { Key = "Balance:Correction", Value = ResultString });

            overallResults.AppendParameter(new TranslatableParameter() { Key = "Balance:Result", Value = EnumToTranslatableKey.GetKey(Result) });

            _recordService.AppendPart(overallResults);

            _recordService.FinishRecord(null);
        }
    }
}
