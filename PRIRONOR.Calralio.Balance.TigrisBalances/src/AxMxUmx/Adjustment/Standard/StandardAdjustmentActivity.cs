/*
 * Runs a standard adjustment for this balance family. RunAsync resets the run fields and switches
 * the balance mode, then reads the internal weight count into the settings and writes a status
 * start record. It passes the conventional weight to the adjustment, executes it and waits on a
 * zero-count semaphore until released or cancelled. The catch blocks map timeouts, cancellations
 * and other errors to Result and State. Reset marks an automatic-reset request so that a
 * cancellation after it does not overwrite the result. Cancelled runs and end-execution requests
 * end with a record.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using IStandardAdjustment = PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment.IStandardAdjustment;
using AsyncRequest = PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment.AsyncRequest;
using ErrorState = PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment.ErrorState;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Standard
{
    public class StandardAdjustmentActivity : Calralio.Balance.TigrisBalances.Adjustment.Standard.StandardAdjustmentActivity
    {
        public StandardAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager, IStandardAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, IBuiltInWeights builtInWeights, ICore core) : base(balance, balanceModeManager, adjustment, testSpecificationProvider, recordService, builtInWeights, core)
        {
        }

        protected override async Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            await base.SwitchBalanceMode(cancellationToken);
            // Moves the state from ExecutionProceeding to AdjustmentProceeding once the mode is
            // set; the view model shows the same instruction for both.
            State = StandardAdjustmentState.AdjustmentProceeding;
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = StandardAdjustmentState.ExecutionProceeding;
            _asyncRequest = AsyncRequest.NoRequest;
            Result = ExecutorResult.Success;
            ErrorState = ErrorState.NoError;
            StepLogs.Clear();

            try
            {
                await SwitchBalanceMode(cancellationToken);
            }
            catch (Exception)
            {
                // Unlike the sensitivity activities, a failed mode switch reports Error with state
                // Cancelled and raises completion before rethrowing.
                Result = ExecutorResult.Error;
                State = StandardAdjustmentState.Cancelled;
                RaiseCompleted();
                throw;
            }

            // Count zero makes the wait below last until a release or cancellation.
            _semaphore = new SemaphoreSlim(0);

            using (_subTaskCancellationToken = new CancellationTokenSource())
            using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
            {
                try
                {
                    // Uses the sub-token, so the caller's cancellation and a Reset-driven
                    // cancellation both abort the read.
                    var internalWeights = await _builtInWeights.GetNumberOfWeights(_subTaskCancellationToken.Token);

                    _settings.NumberOfInternalWeights = internalWeights;

                    await StatusStartRecord(_subTaskCancellationToken.Token);

                    if (_subTaskCancellationToken.IsCancellationRequested)
                    {
                        // Turns a cancellation seen after the status record into an exception. The
                        // OperationCanceledException handler then sets Cancelled, unless a reset
                        // was requested.
                        throw new OperationCanceledException();
                    }

                    // The adjustment needs the reference weight set from the current settings
                    // before Execute starts.
                    _adjustment.ReferenceWeight = Settings.ConventionalWeight;

                    await _adjustment.Execute(_subTaskCancellationToken.Token);

                    Result = _adjustment.Result;

                    // Every result, the balance's refusal too, completes the run.
                    switch (Result)
                    {
                        case ExecutorResult.Terminated:
                        case ExecutorResult.Timeout:
                        case ExecutorResult.Cancelled:
                        default:
                            NewStateHandler(StandardAdjustmentState.Completed);
                            break;

                        // Success is the only result that assigns Completed directly instead of
                        // going through NewStateHandler.
                        case ExecutorResult.Success:
                            State = StandardAdjustmentState.Completed;
                            break;                        
                    }

                    // Keeps the run open after completion until the semaphore is released or the
                    // sub-token is cancelled.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }
                catch (TimeoutException)
                {
                    // A timeout is recorded as Timeout but uses the Cancelled state, so the run
                    // still gets a record and a completion event.
                    Result = ExecutorResult.Timeout;
                    State = StandardAdjustmentState.Cancelled;
                }
                catch (OperationCanceledException)
                {
                    // When Reset has marked AutomaticReset, a cancellation leaves Result and State
                    // untouched, so no cancellation record is written.
                    if (_asyncRequest != AsyncRequest.AutomaticReset)
                    {
                        Result = ExecutorResult.Cancelled;
                        State = StandardAdjustmentState.Cancelled;
                    }
                }
                catch (Exception)
                {
                    // Errors raised after the sub-token was cancelled count as cancellation and
                    // are swallowed; only genuine errors are rethrown.
                    if (_subTaskCancellationToken.IsCancellationRequested)
                    {
                        Result = ExecutorResult.Cancelled;
                        State = StandardAdjustmentState.Cancelled;
                    }
                    else
                    {
                        Result = ExecutorResult.Error;
                        State = StandardAdjustmentState.Error;
                        ErrorState = ErrorState.UnknownError;
                        throw;
                    }
                }
            }

            if (_semaphore != null)
            {
                _semaphore.Dispose();
                _semaphore = null;
            }

            // Cancelled and timed-out runs get a record and a completion event, while an
            // end-execution request gets a record only.
            if (State == StandardAdjustmentState.Cancelled)
            {
                await CreateRecord(cancellationToken);

                RaiseCompleted();
            }
            else if (_asyncRequest == AsyncRequest.EndExecution)
            {
                await CreateRecord(cancellationToken);
            }

            // Clears any AutomaticReset or EndExecution request so it cannot affect the next run.
            _asyncRequest = AsyncRequest.NoRequest;
        }

        public override void Reset()
        {
            base.Reset();
            // Set after the base reset so the OperationCanceledException handler in RunAsync sees
            // this run was reset rather than cancelled.
            _asyncRequest = AsyncRequest.AutomaticReset;
        }

        public override void Repeat()
        {
            base.Repeat();
            // LastState is captured after the base repeat has finished.
            LastState = State;
        }
    }
}
