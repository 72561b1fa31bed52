/*
 * Drives one internal-service sensitivity adjustment run for this balance family. RunAsync
 * switches the balance mode, reads the built-in weight count and resets the per-run fields. It
 * captures the balance and adjustment status at start, runs the held adjustment and copies its
 * result and percentage text. It then parks on a zero-count semaphore until Reset releases it or
 * cancellation arrives. Reset is the other half of that handshake: it cancels an unfinished run
 * and releases the waiting run. A record is written only for a cancelled run or when an
 * end-execution request was noted during the run.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService
{
    public class InternalServiceSensitivityAdjustmentActivity : Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService.InternalServiceSensitivityAdjustmentActivity
    {
        /// <summary>
        /// Holds the same object the base receives, typed as ISensitivityAdjustmentBase so RunAsync
        /// can call Execute, ResultString, Result and ErrorType on it directly.
        /// </summary>
        private readonly ISensitivityAdjustmentBase _adjustment;

        public InternalServiceSensitivityAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, InternalServiceSensitivityAdjustment serviceSensitivityAdjustment, IRecordService recordService, IBuiltInWeights builtInWeights, ICore core) : base(balance, balanceModeManager, serviceSensitivityAdjustment, recordService, builtInWeights, core)
        {
            // Rejects null here because a null adjustment would otherwise surface only later, when
            // RunAsync calls Execute.
            if (serviceSensitivityAdjustment == null)
            {
                throw new ArgumentNullException(nameof(serviceSensitivityAdjustment));
            }
            _adjustment = serviceSensitivityAdjustment;
        }

        protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            await base.SwitchBalanceMode(cancellationToken);
            // The state changes only after the base switch has completed; if the switch throws,
            // RunAsync's handler sets NotStarted instead.
            State = SensitivityAdjustmentState.AdjustmentExecutionProceeding;
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // Shown while the mode switch and the weight count run, before the adjustment itself
            // starts.
            State = SensitivityAdjustmentState.DataCollectionProceeding;

            try
            {
                await SwitchBalanceMode(cancellationToken);
            }
            catch (Exception e)
            {
                // A failed switch returns the activity to NotStarted and rethrows. Cancellation
                // leaves ErrorState as it was, because the per-run fields are only cleared further
                // down, while any other failure marks UnknownError.
                State = SensitivityAdjustmentState.NotStarted;
                if (!(e is OperationCanceledException))
                {
                    ErrorState = ErrorState.UnknownError;
                }
                throw;
            }

            // Runs before the result fields are cleared, so a failure here propagates without
            // touching Result, State or ErrorState.
            await GetNumberOfBuiltInWeights(cancellationToken);
            _asyncRequest = AsyncRequest.NoRequest;
            Result = ExecutorResult.Success;
            ResultString = string.Empty;
            ErrorState = ErrorState.NoError;
            StepLogs.Clear();
            // Count zero means the wait below blocks until Reset calls Release or the sub-token is
            // cancelled.
            _semaphore = new SemaphoreSlim(0);

            try
            {
                // Registering Cancel links the caller's token to this source. Reset can also
                // cancel the source alone, and the catch below uses the caller's token to tell
                // those two cases apart.
                using (_subTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {
                    _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
                    _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);

                    // Returning here skips the record step at the end, while the finally block
                    // still disposes the semaphore.
                    if (_subTaskCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    await _adjustment.Execute(_subTaskCancellationToken.Token);

                    if (!String.IsNullOrWhiteSpace(_adjustment.ResultString))
                    {
                        // Adjustment results use a dot; for example, "0.05" becomes "0,05 %" under
                        // a culture whose separator is a comma.
                        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                        ResultString = _adjustment.ResultString.Replace(".", decimalSeparator) + " %";
                    }

                    Result = _adjustment.Result;

                    // Terminated, timeout, cancelled and end-key errors go through NewStateHandler
                    // instead of a direct assignment. Every other result, including other errors,
                    // sets Completed directly.
                    if (Result == ExecutorResult.Terminated || Result == ExecutorResult.Timeout || Result == ExecutorResult.Cancelled || (Result == ExecutorResult.Error && _adjustment.ErrorType() == EErrorType.EndKeyPressed))
                    {
                        NewStateHandler(SensitivityAdjustmentState.Completed);
                    }
                    else
                    {
                        State = SensitivityAdjustmentState.Completed;
                    }

                    // Keeps the run open after completion until Reset releases the semaphore or
                    // the sub-token is cancelled.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // Only a cancellation from the caller counts as Cancelled. A sub-token cancelled
                // by Reset alone sets Result to Error and leaves State as Reset set it.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Cancelled;
                    State = SensitivityAdjustmentState.Cancelled;
                }
                else
                {
                    Result = ExecutorResult.Error;
                }
            }
            catch (Exception)
            {
                // State is set before the rethrow, so the record step below never runs for these
                // failures.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Cancelled;
                    State = SensitivityAdjustmentState.Cancelled;
                }
                else
                {
                    Result = ExecutorResult.Error;
                    State = SensitivityAdjustmentState.Error;
                    ErrorState = ErrorState.UnknownError;
                }

                throw;
            }
            finally
            {
                // The field is nulled after disposal so a later Reset's Release has nothing to act
                // on.
                if (_semaphore != null)
                {
                    _semaphore.Dispose();
                    _semaphore = null;
                }
            }

            // A cancelled run gets a record and a completion event. An end-execution request gets
            // a record only, and any other outcome writes nothing.
            if (State == SensitivityAdjustmentState.Cancelled)
            {
                await CreateRecord(cancellationToken);

                RaiseCompleted();
            }
            else if (_asyncRequest == AsyncRequest.EndExecution)
            {
                await CreateRecord(cancellationToken);
            }
        }

        public override void Reset()
        {
            // A completed run is not cancelled; Release alone ends its wait normally. Once the
            // run's using block has disposed the source, Cancel throws ObjectDisposedException,
            // which is logged here instead of propagated.
            if (State != SensitivityAdjustmentState.Completed)
            {
                try
                {
                    _subTaskCancellationToken?.Cancel();
                }
                catch (Exception e)
                {
                    var logger = new Logging.Logger();
                    logger.Error(e);
                }
            }
            State = SensitivityAdjustmentState.NotStarted;
            // The null check covers calls made while no run holds a semaphore.
            _semaphore?.Release();
            LastState = State;
        }
    }
}
