/*
 * Drives a sensitivity adjustment that uses the conventional reference weight on a balance
 * switched to service mode. RunAsync switches the mode and records the balance and adjustment
 * status at start. It then executes the adjustment under a private cancellation source that is
 * linked to the caller's token, turns the result into a localized percentage text and a state, and
 * waits on a zero-count semaphore. Reset is the counterpart: it cancels an unfinished run through
 * the private source, releases the semaphore so RunAsync can leave, and returns state and settings
 * to defaults. A record is written when the run ends canceled or with a Finish request.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService
{
    /// <summary>
    /// External service sensitivity adjustment activity.
    /// </summary>
    public class ExternalServiceSensitivityAdjustmentActivity : ExternalSensitivityAdjustmentActivityBase
    {
        /// <summary>
        /// Same object as the adjustment handed to the base class, kept with the type that supplies
        /// Execute, Result, ResultString and ErrorType to RunAsync.
        /// </summary>
        private readonly ISensitivityAdjustmentBase _adjustment;

        public override string Name => Text.ExternalServiceSensitivityAdjustment;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalServiceSensitivityAdjustmentActivity"/> class.
        /// </summary>
        /// <param name="balance">The balance.</param>
        /// <param name="adjustment">The adjustment.</param>
        /// <param name="balanceModeManager">Manager for balance mode.</param>
        /// <param name="testSpecificationProvider">The test specification provider.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="core">Application core.</param>
        /// <exception cref="ArgumentNullException"><paramref name="adjustment"/> is null.</exception>
        public ExternalServiceSensitivityAdjustmentActivity(IBalance balance, ExternalServiceSensitivityAdjustment adjustment, IBalanceModeManager balanceModeManager, ITestSpecificationProvider testSpecificationProvider, IRecordService recordService, ICore core) :
            base(balance, adjustment, balanceModeManager, testSpecificationProvider, recordService, core)
        {
            // The base constructor has already received this argument, so this check guards only
            // the field that RunAsync uses.
            _adjustment = adjustment ?? throw new ArgumentNullException(nameof(adjustment));
        }

        /// <summary>
        /// The actual run method, which is executed async.
        /// 1. switch balance mode if necessary
        /// 2. retrieve start conditions
        /// 3. run balance internal adjust command or test subroutine
        /// 4. set result and state
        /// </summary>
        /// <param name="cancellationToken">A <see cref="System.Threading.CancellationToken" /> which can be used to cancel the async method for example by user interaction.</param>
        /// <returns></returns>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // The callback passed below overwrites this with SwitchingToServiceDone or
            // SwitchingToServiceFailed once the mode manager reports back.
            State = SensitivityAdjustmentState.SwitchingToService;

            try
            {
                await ((IBalanceModeManager)BalanceModeManager).EnsureModeAsync(
                    _core,
                    BalanceMode.Service,
                    OnSwitchedToServiceMode,
                    cancellationToken);


                State = SensitivityAdjustmentState.WaitingOperatorTest;
            }
            catch (Exception ex)
            {
                // Any failure of the mode switch ends the run here: a cancellation stops it
                // without marking a connector error, every other exception is flagged as
                // ConnectorError, and both are rethrown.
                State = SensitivityAdjustmentState.Stopped;
                if (!(ex is OperationCanceledException))
                {
                    ErrorState = ErrorState.ConnectorError;
                }
                throw;
            }

            // The reference weight comes from the conventional weight setting, consistent with
            // UsingConventional returning true.
            Adjustment.ReferenceWeight = Settings.ConventionalWeight;

            // Clear the outcome of any earlier run; the semaphore starts at zero, so the later
            // WaitAsync blocks until Reset releases it or the private token is canceled.
            _asyncRequest = AsyncRequest.InitialRun;
            Result = ExecutorResult.Undefined;
            ResultString = string.Empty;
            ErrorState = ErrorState.Undefined;
            StepLogs.Clear();
            _semaphore = new SemaphoreSlim(0);

            try
            {
                // The private source lets Reset cancel the adjustment without touching the
                // caller's token, which is how the catch below tells a reset from a user cancel.
                using (_subTaskCancellationToken = new CancellationTokenSource())
                // If the canceled event of the Activity lcb is raised,
                // cancel the private Cancellation token from the actual sensitivity adjustment
                using (cancellationToken.Register(_subTaskCancellationToken.Cancel))
                {
                    _startCondition = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, cancellationToken);
                    _startAdjustmentCondition = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, cancellationToken);
                    // If cancellation arrived while the start statuses were read, leave without
                    // executing; the finally block still disposes the semaphore, and no record is
                    // written.
                    if (_subTaskCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    await _adjustment.Execute(_subTaskCancellationToken.Token);
                    // Replace the dot in the adjustment's result text with the current culture's
                    // decimal separator and append a percent sign, e.g. "0.05" becomes "0,05 %"
                    // under a culture that uses a comma.
                    if (!string.IsNullOrWhiteSpace(_adjustment.ResultString))
                    {
                        var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        ResultString = _adjustment.ResultString.Replace(".", decimalSeparator) + " %";
                    }

                    Result = _adjustment.Result;

                    // Passed, Failed, Canceled, and an Error whose type is
                    // Mt_Simu_Num_Persons_Fail go through NewStateHandler; any other result, such
                    // as Undefined or a different Error, sets Completed directly.
                    if (Result == ExecutorResult.Passed ||
                        Result == ExecutorResult.Failed ||
                        Result == ExecutorResult.Canceled ||
                        Result == ExecutorResult.Error && _adjustment.ErrorType() == EErrorType.Mt_Simu_Num_Persons_Fail)
                    {
                        NewStateHandler(SensitivityAdjustmentState.Completed);
                    }
                    else
                    {
                        State = SensitivityAdjustmentState.Completed;
                    }

                    // Hold the run open after completion until Reset releases the semaphore or the
                    // private token is canceled, which throws OperationCanceledException.
                    await _semaphore.WaitAsync(_subTaskCancellationToken.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // A canceled caller token means a user cancel; otherwise only the private source
                // was canceled, for example by Reset, so the result becomes Error and the
                // exception is not rethrown.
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
                // Other exceptions get the same user-cancel check, otherwise they return the
                // activity to Idle with a connector error; in both cases they are rethrown, so no
                // record is written below.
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
                // Nulled so that a later Reset finds no semaphore to release.
                _semaphore?.Dispose();
                _semaphore = null;
            }

            // Only a canceled run raises Completed here; a Finish request found after the wait
            // only writes the record.
            if (State == SensitivityAdjustmentState.Canceled)
            {
                await CreateRecord(cancellationToken);
                RaiseCompleted();
            }
            else if (_asyncRequest == AsyncRequest.Finish)
            {
                await CreateRecord(cancellationToken);
            } 
        }

        /// <summary>
        /// Is called when activity is initialized.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="System.Threading.CancellationToken" /> which can be used to cancel the async method for example by user interaction.</param>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Base initialization runs first; then the definition unit is read from the balance,
            // and any exception from that read falls back to Unit.G.
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                Settings.SetDefinitionUnit(await Balance.GetDefinitionUnitAsync(cancellationToken));
            }
            catch
            {
                // Fallback PRIRONOR.Calralio.Balance.Weighing.Unit.G should never happen.
                Settings.SetDefinitionUnit(Unit.G);
            }
        }

        /// <summary>
        /// Cancels the run and sets the adjustment back to initial state.
        /// </summary>
        public override void Reset()
        {
            // Nothing is running in Idle, so only pending issues and settings are cleared.
            if (State == SensitivityAdjustmentState.Idle)
            {
                _pendingIssueProvider.ClearIssues();
                Settings.ResetToDefaults();
                return;
            }
            if (State != SensitivityAdjustmentState.Completed)
            {
                // A run that has not completed is canceled through the private source; Cancel on a
                // source that RunAsync has already disposed throws ObjectDisposedException, which
                // is only logged.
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

            // Wakes RunAsync from its WaitAsync after completion; when RunAsync has already left,
            // the field is null and nothing happens.
            _semaphore?.Release();

            if (State == SensitivityAdjustmentState.Stopped)
            {
                State = SensitivityAdjustmentState.Idle;
                Settings.ResetToDefaults();
            }

            LastState = State;
        }

        public override bool UsingConventional => true;

        /// <summary>
        /// Callback for EnsureModeAsync that maps Success to SwitchingToServiceDone and any other
        /// manager state to SwitchingToServiceFailed.
        /// </summary>
        private void OnSwitchedToServiceMode(BalanceModeManagerState state)
        {
            State = state == BalanceModeManagerState.Success
                ? SensitivityAdjustmentState.SwitchingToServiceDone
                : SensitivityAdjustmentState.SwitchingToServiceFailed;
        }
    }
}
