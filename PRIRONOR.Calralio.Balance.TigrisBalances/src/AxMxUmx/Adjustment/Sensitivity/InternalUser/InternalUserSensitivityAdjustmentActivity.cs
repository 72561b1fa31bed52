/*
 * Runs an internal-user sensitivity adjustment for this balance family. RunAsync clears the
 * per-run fields, makes sure the adjustment's mode is set and captures the start status. It
 * executes the adjustment, formats its percentage result and then waits on a zero-count semaphore
 * until Reset releases it or cancellation arrives. Reset cancels an unfinished run through the
 * sub-token and releases the wait. Records are created only for cancelled runs or when an
 * end-execution request was noted.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser
{
    public class InternalUserSensitivityAdjustmentActivity : Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivity
    {
        public InternalUserSensitivityAdjustmentActivity(IBalance balance, PRIRONOR.Calralio.Balance.IBalanceModeManager balanceModeManager, InternalUserSensitivityAdjustment userSensitivityAdjustment, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core) : 
            base(balance, balanceModeManager, userSensitivityAdjustment, testSpecificationProvider, recordService, core)
        {
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // Clearing these before the mode check means a failed check still leaves fresh result
            // fields, unlike the internal-service activity, which clears them only after its
            // switch.
            _asyncRequest = AsyncRequest.NoRequest;
            Result = ExecutorResult.Success;
            ResultString = string.Empty;
            ErrorState = ErrorState.NoError;
            StepLogs.Clear();
            State = SensitivityAdjustmentState.DataCollectionProceeding;

            try
            {
                // EnsureModeAsync is called on the adjustment itself, not through a
                // SwitchBalanceMode override.
                await Adjustment.EnsureModeAsync(cancellationToken);
            }
            catch (Exception e)
            {
                // The failure returns the activity to NotStarted and rethrows. Cancellation keeps
                // ErrorState at NoError, and any other exception sets UnknownError.
                State = SensitivityAdjustmentState.NotStarted;
                if (!(e is OperationCanceledException))
                {
                    ErrorState = ErrorState.UnknownError;
                }
                throw;
            }

            // Created only after the mode check succeeds, so an early throw leaves no semaphore
            // for Reset to release.
            _semaphore = new SemaphoreSlim(0);

            try
            {
                // The caller's token cancels this source. Reset may cancel it alone, which the
                // OperationCanceledException handler detects by checking the caller's token.
                using (_subTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {
                    _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
                    _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);

                    // An early return skips execution and record creation; the finally block still
                    // runs.
                    if (_subTaskCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    await Adjustment.Execute(_subTaskCancellationToken.Token);

                    if (!String.IsNullOrWhiteSpace(Adjustment.ResultString))
                    {
                        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                        // Swaps the dot for the current culture's separator; "0.05" becomes "0,05
                        // %" where the separator is a comma.
                        ResultString = Adjustment.ResultString.Replace(".", decimalSeparator) + " %";
                    }

                    Result = Adjustment.Result;

                    // Terminated, timeout, cancelled and end-key errors are routed through
                    // NewStateHandler. All other results set Completed directly.
                    if (Result == ExecutorResult.Terminated || Result == ExecutorResult.Timeout || Result == ExecutorResult.Cancelled || (Result == ExecutorResult.Error && Adjustment.ErrorType() == EErrorType.EndKeyPressed))
                    {
                        NewStateHandler(SensitivityAdjustmentState.Completed);
                    }
                    else
                    {
                        State = SensitivityAdjustmentState.Completed;
                    }

                    // Holds the run open in its completed state until Reset releases the semaphore
                    // or the sub-token is cancelled.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // Caller cancellation yields Cancelled. A cancellation triggered only by Reset
                // sets Result to Error and keeps the NotStarted state Reset assigned.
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
                // Exceptions are classified by the caller's token and then rethrown, so no record
                // is created for them.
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
                // Nulling after disposal lets Reset's null-conditional Release skip a finished
                // run.
                _semaphore?.Dispose();
                _semaphore = null;
            }

            // Cancelled runs are recorded and signal completion; an end-execution request only
            // creates a record.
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
            // Completed runs need only the release below. A Cancel that throws, such as on an
            // already disposed source, is logged at debug level and swallowed.
            if (State != SensitivityAdjustmentState.Completed)
            {
                try
                {
                    _subTaskCancellationToken?.Cancel();
                }
                catch (Exception e)
                {
                    new Logging.Logger().Debug(e.Message);
                }
            }
            State = SensitivityAdjustmentState.NotStarted;
            // Wakes the pending WaitAsync so RunAsync can leave its using block.
            _semaphore?.Release();
            LastState = State;
        }
    }
}
