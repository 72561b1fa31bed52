/*
 * Runs a standard adjustment against the conventional weight after first loading the number of
 * built-in weights, then holds the run open until something releases the semaphore. State, Result
 * and ErrorState are reset at the start. They are then set from the adjustment outcome or from the
 * caught exception, and they decide whether a record is written and the activity completes. A
 * linked token source means that cancelling the caller's token also cancels the inner steps.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Properties;
using Prism.Commands;

#nullable disable

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Standard;

public class StandardAdjustmentActivity : Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivity
{
    public bool IsApproved;
    /// <summary>
    /// Kept here because the approval check during activation reads the balance directly.
    /// </summary>
    private readonly IBalance _balance;

    public StandardAdjustmentActivity(IBalance balance, IBalanceModeManager balanceModeManager,
        IStandardAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider,
        IRecordService recordService, IBuiltInWeights builtInWeights, ICore core) :
        base(balance, balanceModeManager, adjustment, testSpecificationProvider,
            recordService, builtInWeights, core)
    {
        _balance = balance;
    }

    protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
    {
        await base.OnActivatedAsync(cancellationToken);
        // Uses the activation token, so the check is cancelled together with activation.
        IsApproved = await _balance.IsApprovedModel(cancellationToken);
    }
    
    protected override async Task RunAsync(CancellationToken cancellationToken)
    {
        State = StandardAdjustmentState.InProgress;
        // Starts at a count of zero, so the wait below blocks until something calls Release on it.
        _semaphore = new SemaphoreSlim(0);
        _asyncRequest = AsyncRequest.None;
        Result = ExecutorResult.Unknown;
        ErrorState = ErrorState.None;
        StepLogs.Clear();

        await SwitchBalanceMode(cancellationToken);

        // Disposing the registration after the block stops later caller cancellations from
        // reaching the disposed source.
        using (_subTaskCancellationToken = new CancellationTokenSource())
        using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
        {
            try
            {
                var numberOfWeights = await _builtInWeights.GetNumberOfWeights(_subTaskCancellationToken.Token);
                // Stored in the settings before the start record is written.
                _settings.NumberOfInternalWeights = numberOfWeights;
                
                await StatusStartRecord(cancellationToken);

                _adjustment.ReferenceWeight = Settings.ConventionalWeight;  // Standard adjustment
                await _adjustment.Execute(_subTaskCancellationToken.Token);
                Result = _adjustment.Result;
                // Aborted, Cancelled and Successful go through NewStateHandler, while Failed and
                // Unknown set the state directly instead.
                switch (Result)
                {
                    case ExecutorResult.Aborted:
                    case ExecutorResult.Cancelled:
                    case ExecutorResult.Successful:
                        NewStateHandler(StandardAdjustmentState.WaitingForManualStatusUpdate);
                        break;
                    case ExecutorResult.Failed:
                    case ExecutorResult.Unknown:
                        State = StandardAdjustmentState.WaitingForManualStatusUpdate;
                        break;
                }
                // Blocks the run here until the semaphore is released or the inner token is
                // cancelled.
                await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
            }
            catch (TimeoutException)
            {
                Result = ExecutorResult.Aborted;
                State = StandardAdjustmentState.Error;
            }
            catch (OperationCanceledException)
            {
                // A cancellation that did not come from the caller's token counts as Failed and
                // leaves State as it was.
                Result = cancellationToken.IsCancellationRequested ? ExecutorResult.Cancelled : ExecutorResult.Failed;
                if (Result == ExecutorResult.Cancelled) State = StandardAdjustmentState.Error;
            }
            catch (Exception)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    Result = ExecutorResult.Cancelled;
                    State = StandardAdjustmentState.Error;
                }
                else
                {
                    // Rethrowing skips the semaphore disposal and the record steps below.
                    Result = ExecutorResult.Unknown;
                    State = StandardAdjustmentState.Unknown;
                    ErrorState = ErrorState.GeneralMethodError;
                    throw;
                }
            }
        }

        // Disposed only after the using block, once no wait is pending.
        _semaphore?.Dispose();
        _semaphore = null;

        // Finished and error runs write the record and complete here. After a relevel request only
        // the record is written, and completion is left to other code.
        if (State == StandardAdjustmentState.Error || State == StandardAdjustmentState.Finished)
        {
            await CreateRecord(cancellationToken);
            RaiseCompleted();
        }
        else if (_asyncRequest == AsyncRequest.RelevelComplete)
        {
            await CreateRecord(cancellationToken);
        }
    }
}
