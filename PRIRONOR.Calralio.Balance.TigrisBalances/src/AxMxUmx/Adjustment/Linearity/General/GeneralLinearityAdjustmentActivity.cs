/*
 * Runs a linearity adjustment. It first puts the balance into weighing mode and reads block 7 of
 * the XP1700 setting to pick the method, then repeats the adjustment in a loop until a request
 * value ends it. Each pass runs Adjustment.Execute under a linked cancellation token and then
 * waits on a semaphore. Reset cancels the current pass, sets _asyncRequest to NewAdjustmentRequest
 * and releases that semaphore. After the loop, AsyncReq decides whether a record is created and
 * whether the activity completes or goes back to Wait.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Adjustment.Linearity;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General
{
    public class GeneralLinearityAdjustmentActivity : PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity
    {
        #region Constructors
        public GeneralLinearityAdjustmentActivity(ILinearityAdjustment adjustment,
            ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights,
               PRIRONOR.Calralio.ICore core,
               IBalanceModeManager balanceModeManager, PRIRONOR.Calralio.Record.IRecordService recordService, IBalance balance, IXp1700Command xp1700Setting,
               IEventNotifier eventNotifier) :
            base(adjustment,
                testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, xp1700Setting, eventNotifier)
        {
        }

        #endregion Constructors

        #region Interface implementation

        #region ILinearityAdjustmentActivity

        #region IActivity

        /// <summary>
        /// Failures during mode setup end the run before the loop starts; only LogicErrorException
        /// marks the activity Completed.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            State = LinearityState.Started;

            try
            {
                // The callback reports mode transitions into State through UpdateModeUiState.
                await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(Core, BalanceMode.Weighing, UpdateModeUiState, cancellationToken);
                await _xp1700Setting.GetXp1700SettingBlock7(cancellationToken);
                // Block 7 values 0, 1 and 2 map to Off, Enhanced and Simplified; any other value
                // falls back to Enhanced.
                switch (_xp1700Setting.Block7Setting)
                {
                    case 0:
                        SelectedMethod = LinearityMethod.Off;
                        break;
                    case 1:
                        SelectedMethod = LinearityMethod.Enhanced;
                        break;
                    case 2:
                        SelectedMethod = LinearityMethod.Simplified;
                        break;
                    default:
                        SelectedMethod = LinearityMethod.Enhanced;
                        break;
                }
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error(ex);
                throw;
            }
            catch (LogicErrorException ex)
            {
                // The activity ends as Completed with an Unknown result and raises Completed
                // before rethrowing, so listeners see the end of the activity.
                Logger.Error(ex);
                Result = ExecutorResult.Unknown;
                State = LinearityState.Completed;
                RaiseCompleted();
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are rethrown with Text.InstrumentBusyInstruction as the message
                // and the original exception as the inner exception.
                Logger.Error(ex);

                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }

            ZeroFailed = false; ////default

            // The count starts at zero, so every WaitAsync blocks until a Release, for example
            // from Reset.
            _semaphore = new SemaphoreSlim(0);

            AsyncReq = AsyncRequest.None;

            await StartStatusRecord(cancellationToken);

            // None, or any value other than the three exit requests, starts another pass.
            while (AsyncReq != AsyncRequest.NewAdjustmentRequest && AsyncReq != AsyncRequest.NewAdjustmentReqAfterSuccessfulLinearity && AsyncReq != AsyncRequest.SuccessfulLinearity)
            {
                AsyncReq = AsyncRequest.None;
                this.Result = ExecutorResult.Unknown;
                Steps.Clear();

                // Cancelling this linked source stops only the current pass; cancelling the outer
                // token also reaches it.
                using (_subTaskCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    // If the outer token is already cancelled, the run returns with no record and
                    // State unchanged.
                    if (_subTaskCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    try
                    {
                        // The handler is added for each pass and removed in finally, so repeated
                        // passes do not stack handlers.
                        Adjustment.PropertyChanged += _adjustment_PropertyChanged;
                        await Adjustment.Execute(SelectedMethod, 
                            _subTaskCancellationToken.Token);

                        if (Steps.Any())
                        {
                            Steps.Last().Timestamp = DateTime.Now;
                        }

                        this.Result = Adjustment.ExecutorResult;
                        State = LinearityState.AdjustmentRequestStop;

                        // Cancelling the linked token here throws OperationCanceledException,
                        // which the catch below handles by looking at Adjustment.ExecutorResult.
                        await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception);

                        if (Adjustment.ExecutorResult == ExecutorResult.Stopped)
                        {
                            // A stopped adjustment with a new-adjustment request leaves the loop;
                            // AsyncReq is then NewAdjustmentRequest, so the final else branch
                            // returns to Wait without a record.
                            if (AsyncReq == AsyncRequest.NewAdjustmentRequest)
                            {
                                State = LinearityState.Wait;
                                break;
                            }

                            this.Result = ExecutorResult.Stopped;
                            State = LinearityState.AdjustmentRequestStop;
                            // This waits on the outer token, so the wait still works after the
                            // linked token of this pass has been cancelled.
                            await _semaphore.WaitAsync(cancellationToken);
                        }
                        else if (Adjustment.ExecutorResult == ExecutorResult.Restarted)
                        {
                            // A Restarted result marks the zero point as failed and waits for the
                            // next request, like the Stopped case.
                            ZeroFailed = true;
                            this.Result = ExecutorResult.Restarted;
                            State = LinearityState.AdjustmentRequestStop;
                            await _semaphore.WaitAsync(cancellationToken);
                        }
                        else
                        {
                            // Any other result clears the pass and rethrows, which ends RunAsync.
                            this.Result = ExecutorResult.Unknown;
                            Steps.Clear();
                            State = LinearityState.Wait;
                            throw;
                        }
                    }
                    finally
                    {
                        Adjustment.PropertyChanged -= _adjustment_PropertyChanged;
                    }
                }

            }

            // After a successful linearity with a new-adjustment request, a record is made and the
            // activity completes; after SuccessfulLinearity alone, a record is made and the
            // activity returns to Wait.
            if (AsyncReq == AsyncRequest.NewAdjustmentReqAfterSuccessfulLinearity)
            {
                await CreateRecord(cancellationToken);
                State = LinearityState.Completed;
                RaiseCompleted();
            }
            else if (AsyncReq == AsyncRequest.SuccessfulLinearity)
            {
                await CreateRecord(cancellationToken);

                Steps.Clear();
                State = LinearityState.Wait;
                this.Result = ExecutorResult.Unknown;
            }
            else
            {
                Steps.Clear();
                State = LinearityState.Wait;
                this.Result = ExecutorResult.Unknown;
            }
        }

        /// <summary>
        /// Does nothing in Wait. Otherwise it cancels the running pass, sets the request value and
        /// releases the semaphore so a pending wait ends.
        /// </summary>
        public override void Reset()
        {
            if (State == LinearityState.Wait)
            {
                return;
            }

            try
            {
                // Cancel on a source that was already disposed throws ObjectDisposedException; it
                // is logged and ignored so the request and release still happen.
                _subTaskCancellationToken?.Cancel();
            }
            catch (Exception exception)
            {
                Logger.Debug(exception.Message);
            }

            _asyncRequest = AsyncRequest.NewAdjustmentRequest;

            // The null check covers a Reset that comes before RunAsync has created the semaphore.
            _semaphore?.Release();
        }

        #endregion

        #endregion


        #endregion Interface implementation

        #region Other methods

        /// <summary>
        /// Transitioning gives the in-progress mode state; any other mode state gives the finished
        /// state.
        /// </summary>
        private void UpdateModeUiState(BalanceModeManagerState state)
        {
            State = state == BalanceModeManagerState.Transitioning
                ? LinearityState.EnsuringBalanceModeToWeighing
                : LinearityState.EnsuringBalanceModeToWeighingFinished;
        }

        #endregion Other methods
    }
}
