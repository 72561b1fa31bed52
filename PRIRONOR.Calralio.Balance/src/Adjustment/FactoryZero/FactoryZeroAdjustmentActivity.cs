/*
 * Runs one factory zero adjustment on the balance, then waits for the user to decide what happens
 * with its result. RunAsync ensures the adjustment's mode, snapshots balance and adjustment
 * status, executes the adjustment and then waits on a zero-count semaphore until Finish, Reset,
 * Repeat or OnDeactivate releases it. While the adjustment runs, its State is mirrored into this
 * activity through a PropertyChanged subscription. After waking, a Finished state or a pending
 * Repeat writes a record from the start and end snapshots, and of the two only Finished also
 * raises completion.
 */
using System;
using System.Threading;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Adjustment.FactoryZero
{
    public class FactoryZeroAdjustmentActivity : StartableActivity
    {
        #region Fields
        private readonly IRecordService _recordService;
        private readonly IBalance _balance;
        /// <summary>
        /// Repeat sets this and RunAsync reads it after the semaphore wakes it; volatile so that
        /// the read sees the latest write.
        /// </summary>
        private volatile AsyncRequest _asyncRequest;
        private ErrorState _errorState;
        private FactoryZeroAdjustmentState _state;
        private readonly IFactoryZeroAdjustment _adjustment;
        /// <summary>
        /// RunAsync links this to the run's token, so cancelling the run also cancels the
        /// adjustment, while Reset can cancel the adjustment alone.
        /// </summary>
        private CancellationTokenSource _subTaskCancellationToken;
        /// <summary>
        /// Created with a count of zero on each run, so WaitAsync blocks until one Release; it is
        /// null between runs, so the null-conditional Release calls do nothing then.
        /// </summary>
        private SemaphoreSlim _semaphore;
        private NamedRecordPart _startCondition;
        private NamedRecordPart _startAdjustmentCondition;
        private readonly ICore _core;
        #endregion
        
        #region Properties
        public override string Name => Text.SetFactoryZeroAdjustmentTitle;

        public ErrorState ErrorState
        {
            get => _errorState;
            set
            {
                if (value == _errorState)
                    return;
                _errorState = value;
                RaisePropertyChanged();
            }
        }

        public FactoryZeroAdjustmentState State
        {
            get => _state;
            private set
            {
                if (value == _state)
                    return;
                _state = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Maps the adjustment's current error type to display text; any error type not listed
        /// below returns an empty string.
        /// </summary>
        public string GetErrorMessage()
        {
            string errorMessage = string.Empty;
            switch (_adjustment.ErrorType())
            {
                case EErrorType.TimeOut:
                    errorMessage = Text.Timeout;
                    break;
                case EErrorType.Cancel:
                    errorMessage = Text.Canceled;
                    break;
                case EErrorType.BuiltinWeightNotSupported:
                    errorMessage = Text.BuiltInWeightNotSupported;
                    break;
                case EErrorType.AdjustmentNotAvailable:
                    errorMessage = Text.AdjustmentNotAvailable;
                    break;
                case EErrorType.CalibrationAdjustmentLoadError:
                    errorMessage = Text.CalibrationAdjustmentLoadError;
                    break;
                case EErrorType.Busy:
                    errorMessage = Text.Busy;
                    break;
                case EErrorType.Failed:
                    errorMessage = Text.TestResultFailed;
                    break;
            }
            return errorMessage;
        }

        #endregion

        #region Constructor
        /// <summary>
        /// All four dependencies are required; the PropertyChanged subscription made here keeps
        /// State in step with the adjustment during Execute.
        /// </summary>
        public FactoryZeroAdjustmentActivity(IBalance balance, IFactoryZeroAdjustment adjustment, ICore core, IRecordService recordService)
        {
            if (balance == null)
                throw new ArgumentNullException(nameof(balance));
            if (adjustment == null)
                throw new ArgumentNullException(nameof(adjustment));
            if (core == null)
                throw new ArgumentNullException(nameof(core));
            if (recordService == null)
                throw new ArgumentNullException(nameof(recordService));
            _balance = balance;
            _adjustment = adjustment;
            _core = core;
            _recordService = recordService;
            _adjustment.PropertyChanged += _adjustment_PropertyChanged;
        }
        #endregion

        #region IActivity Members
        
        #region Abstract
        protected override async System.Threading.Tasks.Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if(_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async System.Threading.Tasks.Task RunAsync(CancellationToken cancellationToken)
        {

            State = FactoryZeroAdjustmentState.AdjustmentProceeding;

            // If the mode cannot be ensured, the activity drops back to Activated; cancellation
            // leaves ErrorState untouched, any other failure marks the instrument busy, and the
            // exception still propagates.
            try
            {
                await _adjustment.EnsureModeAsync(cancellationToken);
            }
            catch(Exception e)
            {
                State = FactoryZeroAdjustmentState.Activated;
                if(!(e is OperationCanceledException))
                    ErrorState = ErrorState.InstrumentBusy;
                throw;
            }
            // Clears any Repeat request, result and error left from a previous run before the new
            // execution starts.
            _asyncRequest = AsyncRequest.None;
            Result = ExecutorResult.NotSet;
            ErrorState = ErrorState.NoError;
            _semaphore = new SemaphoreSlim(0);
            try
            {
                using (_subTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {
                    _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
                    _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);
                    await _adjustment.Execute(_subTaskCancellationToken.Token);

                    Result = _adjustment.Result;
                    // Either branch leaves State at ReadyToFinish; a Failed result with error type
                    // Failed goes through NewStateHandler, while a Failed result with a TimeOut
                    // error sets State directly.
                    if (Result == ExecutorResult.Successful || Result == ExecutorResult.Warning ||
                        Result == ExecutorResult.Aborted ||
                        (Result == ExecutorResult.Failed && _adjustment.ErrorType() == EErrorType.Failed))
                    {
                        NewStateHandler(FactoryZeroAdjustmentState.ReadyToFinish);
                    }
                    else
                    {
                        State = FactoryZeroAdjustmentState.ReadyToFinish;
                    }

                    // Blocks here until Finish, Reset, Repeat or OnDeactivate releases the
                    // semaphore, or until the sub-task token is cancelled.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }
            }
            catch (OperationCanceledException)
            {             
                // Outer cancellation ends the run as Aborted and Finished, so a record is written
                // below; cancelling only the sub-task, as Reset does, counts as Failed and keeps
                // Reset's State.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Aborted;
                    State = FactoryZeroAdjustmentState.Finished;
                }
                else
                {
                    Result = ExecutorResult.Failed;
                }
            }
            catch (Exception)
            {
                // Other errors are rethrown; without outer cancellation they return the activity
                // to Activated with the instrument marked busy.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Aborted;
                    State = FactoryZeroAdjustmentState.Finished;
                }
                else
                {
                    Result = ExecutorResult.NotSet;
                    State = FactoryZeroAdjustmentState.Activated;
                    ErrorState = ErrorState.InstrumentBusy;
                }
                throw;
            }
            finally
            {
                // Nulling both fields makes any later Finish, Reset or Repeat call skip Release
                // and Cancel.
                _semaphore?.Dispose();
                _semaphore = null;
                _subTaskCancellationToken = null;
            }

            // Finished comes from Finish or from outer cancellation, and it writes a record and
            // then completes; a Repeat request writes a record but stays Activated; Reset and
            // OnDeactivate write nothing.
            if (State == FactoryZeroAdjustmentState.Finished)
            {
                await CreateRecord(cancellationToken);
                RaiseCompleted();
            }
            else if (_asyncRequest == AsyncRequest.Repeat)
            {
                await CreateRecord(cancellationToken);
            }

        }

        /// <summary>
        /// Releasing lets a waiting RunAsync return; unless State is already Finished or a Repeat
        /// is pending, no record is written.
        /// </summary>
        protected override void OnDeactivate()
        {
            _semaphore?.Release();
            _adjustment.PropertyChanged -= _adjustment_PropertyChanged;
            RaiseCompleted();
        }
        #endregion

        #region Virtual

        /// <summary>
        /// State must become Finished before the release, because RunAsync checks it on waking;
        /// unsubscribing stops later adjustment State changes from overwriting Finished.
        /// </summary>
        public virtual void Finish()
        {
            if (State != FactoryZeroAdjustmentState.ReadyToFinish)
                throw new InvalidOperationException();
            State = FactoryZeroAdjustmentState.Finished;
            _semaphore?.Release();
            _adjustment.PropertyChanged -= _adjustment_PropertyChanged;
        }

        /// <summary>
        /// Cancels the adjustment only while it is still executing; in every case this moves back
        /// to Activated and releases, so RunAsync returns without a record.
        /// </summary>
        public virtual void Reset()
        {
            if(State != FactoryZeroAdjustmentState.ReadyToFinish)
                _subTaskCancellationToken?.Cancel();
            State = FactoryZeroAdjustmentState.Activated;
            _semaphore?.Release();
        }

        /// <summary>
        /// Ignored unless a result is waiting; the flag is set before the release so that RunAsync
        /// sees it and records this attempt.
        /// </summary>
        public virtual void Repeat()
        {
            if (State != FactoryZeroAdjustmentState.ReadyToFinish)
                return;
            _asyncRequest = AsyncRequest.Repeat;
            State = FactoryZeroAdjustmentState.Activated;
            _semaphore?.Release();
        }
        #endregion
        #endregion


        private void _adjustment_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "State")
            {
                NewStateHandler(_adjustment.State);
            }
        }
        

        #region Virtual special methods
        protected void NewStateHandler(FactoryZeroAdjustmentState adjustmentState)
        {
            State = adjustmentState;
        }

        /// <summary>
        /// Parts go in this order: start balance status, start adjustment status, end balance
        /// status, end adjustment status, then the overall result; only Successful yields Yes, so
        /// Warning or Aborted records No.
        /// </summary>
        protected virtual async System.Threading.Tasks.Task CreateRecord(CancellationToken cancellationToken)
        {
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(_startCondition);
            _recordService.AppendPart(_startAdjustmentCondition);

            _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(_balance, cancellationToken));
            _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, cancellationToken));

            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title { Key = "Balance:OverallResultsTitle" });
            formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:Successful", Value = Result == ExecutorResult.Successful ? "Balance:Yes" : "Balance:No" });
            _recordService.AppendPart(formattedResult);

            _recordService.FinishRecord(null);
        }

        #endregion
    }
}
