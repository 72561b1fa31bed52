/*
 * Runs a sensitivity adjustment started from the external user flow. The adjustment itself
 * switches the balance to service mode; then the start statuses are recorded and the adjustment
 * executes under a private cancellation source linked to the caller's token. Its result is
 * published as a culture-formatted percentage with a matching state, and the run waits on a
 * zero-count semaphore that Reset releases. Reset cancels an unfinished run, wakes the wait and
 * returns the activity to Idle with default settings. A record is created when the run ends
 * canceled or with a Finish request.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustmentActivity : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivity
    {
        public ExternalUserSensitivityAdjustmentActivity(IBalance balance, IExtUserSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core) : base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = SensitivityAdjustmentState.SwitchingToService;
            // Connector exceptions and all other exceptions from the mode switch are logged and
            // rethrown, so nothing below runs after a failed switch.
            try
            {
                await Adjustment.EnsureModeAsync(cancellationToken);
            }
            catch (ConnectorException ex)
            {
                new Logger().Debug(ex);
                // Only when the switch had already reported SwitchingToServiceDone is the activity
                // reset to Idle with a connector error; otherwise State stays as it was.
                if (State == SensitivityAdjustmentState.SwitchingToServiceDone)
                {
                    State = SensitivityAdjustmentState.Idle;
                    ErrorState = ErrorState.ConnectorError;
                }
                throw;
            }
            catch (Exception ex)
            {
                new Logger().Debug(ex);
                // Other failures stop the run; a cancellation leaves ErrorState untouched, while
                // anything else marks a connector error.
                State = SensitivityAdjustmentState.Stopped;
                if (!(ex is OperationCanceledException))
                {
                    ErrorState = ErrorState.ConnectorError;
                }
                throw;
            }


            // The conventional weight setting becomes the adjustment's reference weight.
            Adjustment.ReferenceWeight = Settings.ConventionalWeight;

            _asyncRequest = AsyncRequest.InitialRun;
            Result = ExecutorResult.Undefined;
            ResultString = string.Empty;
            ErrorState = ErrorState.Undefined;
            StepLogs.Clear();
            // Reset the previous outcome; a semaphore with a zero count makes the wait after
            // completion block until Reset calls Release.
            _semaphore = new SemaphoreSlim(0);

            try
            {
                // Reset cancels only this private source, while the registration forwards a caller
                // cancel into it, so the catch below can tell the two apart.
                using (_subTaskCancellationToken = new CancellationTokenSource())
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {
                    _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
                    _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);
                    // Cancellation during the status reads returns early with no result, no record
                    // and no completion event.
                    if (_subTaskCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    await Adjustment.Execute(_subTaskCancellationToken.Token);
                    // Localize the decimal point, e.g. "1.5" becomes "1,5 %" when the current
                    // culture uses a comma.
                    if (!string.IsNullOrWhiteSpace(Adjustment.ResultString))
                    {
                        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        ResultString = Adjustment.ResultString.Replace(".", decimalSeparator) + " %";

                    }

                    Result = Adjustment.Result;

                    // The listed outcomes, including the one error type, go through
                    // NewStateHandler; all other results set Completed directly.
                    if (Result == ExecutorResult.Passed ||
                        Result == ExecutorResult.Failed ||
                        Result == ExecutorResult.Canceled ||
                        Result == ExecutorResult.Error && Adjustment.ErrorType() == EErrorType.Mt_Simu_Num_Persons_Fail)
                    {
                        NewStateHandler(SensitivityAdjustmentState.Completed);
                    }
                    else
                    {
                        State = SensitivityAdjustmentState.Completed;
                    }

                    // Blocks until Reset releases the semaphore or the private token is canceled.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // With the caller token canceled, the run counts as Canceled; a cancel of the
                // private source alone, as Reset does, makes the result Error, and the exception
                // is swallowed.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Canceled;
                    State = SensitivityAdjustmentState.Canceled;
                }
                else
                {
                    Result = ExecutorResult.Error;
                }
            }
            catch (Exception)
            {
                // Non-cancel errors are rethrown after setting Canceled for a caller cancel, or
                // Idle with a connector error otherwise.
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Canceled;
                    State = SensitivityAdjustmentState.Canceled;
                }
                else
                {
                    Result = ExecutorResult.Undefined;
                    State = SensitivityAdjustmentState.Idle;
                    ErrorState = ErrorState.ConnectorError;
                }
                throw;
            }
            finally
            {
                // Cleared so that a later Reset does not release a disposed semaphore.
                _semaphore?.Dispose();
                _semaphore = null;
            }

            // A canceled run writes its record and raises completion; a Finish request found after
            // the wait only writes the record.
            if (State == SensitivityAdjustmentState.Canceled)
            {
                await CreateRecord(cancellationToken);
                RaiseCompleted();
            }
            else if(_asyncRequest == AsyncRequest.Finish)
            {
                await CreateRecord(cancellationToken);
            }
        }

        /// <summary>
        /// Cancels the run and sets the adjustment back to initial state.
        /// </summary>
        public override void Reset()
        {
            // In Idle there is no run to stop, so only issues and settings are cleared.
            if (State == SensitivityAdjustmentState.Idle)
            {
                _pendingIssueProvider.ClearIssues();
                Settings.ResetToDefaults();
                return;
            }
            // Only a run that has not completed is canceled; exceptions from Cancel are logged at
            // debug level and ignored.
            if (State != SensitivityAdjustmentState.Completed)
            {
                try
                {
                    _subTaskCancellationToken?.Cancel();
                }
                catch (Exception ex)
                {
                    new Logging.Logger().Debug(ex.Message);
                }
            }

            State = SensitivityAdjustmentState.Stopped;

            // Release lets a completed run leave its WaitAsync and reach record creation.
            _semaphore?.Release();

            if (State == SensitivityAdjustmentState.Stopped)
            {
                State = SensitivityAdjustmentState.Idle;
                Settings.ResetToDefaults();
            }
        }
    }
}
