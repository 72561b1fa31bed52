/*
 * Runs a password reset as a series of states. Activation switches the analyzer to service mode,
 * ResetPassword flags the reset as done and passed, and Finish writes a record and completes.
 * During activation the state is SwitchingMode, or AwaitingApprovedModeSwitch while the mode
 * manager reports a state other than Success, and it ends at Ready. A connection failure there
 * sets Initial and throws ConnectionRequiredException, and any other failure leaves Error.
 * ResetPassword requires Ready with the administrator selected. Finish accepts Ready or
 * ReadyToFinish, and it writes a record only when the reset was flagged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.PasswordReset
{
    /// <summary>
    /// Resetting the administrator password of a moisture analyzer. The analyzer is switched to service mode; the
    /// password itself is reset by the analyzer, in its service menu with the service password the technician
    /// enters there (MoistureAnalyzerText.PasswordResetInstruction): this activity knows no password and sends none.
    /// Once the technician has selected the administrator password and confirmed its reset, the reset is recorded.
    /// </summary>
    public class PasswordResetActivity : BaseActivity
    {
        private readonly IBalanceModeManager _modeManager;
        private readonly IRecordService _recordService;
        private PasswordResetState _state;

        public PasswordResetActivity(IBalanceModeManager modeManager, IRecordService recordService)
        {
            _modeManager = modeManager ?? throw new ArgumentNullException(nameof(modeManager));
            _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
        }

        public override string Name => Text.PasswordResetTitle;

        /// <summary>
        /// Settings is created once per activity, and ResetPassword changes it in place.
        /// </summary>
        public PasswordResetSettings Settings { get; } = new PasswordResetSettings();

        public PasswordResetState State
        {
            get => _state;
            private set
            {
                // Assigning the current state raises nothing, so the callback repeating
                // SwitchingMode causes no extra notifications.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        /// <summary>
        /// True only between a flagged reset and Finish. After ResetPassword, ResetAdminStatus is
        /// true and State is ReadyToFinish, so this gives true. Finish then sets Finished, which
        /// turns it false.
        /// </summary>
        public override bool HasUnsavedData => Settings.ResetAdminStatus && State != PasswordResetState.Finished;

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                State = PasswordResetState.SwitchingMode;
                // The callback shows Success as SwitchingMode and any other reported state as
                // AwaitingApprovedModeSwitch, and it can move back and forth until the await ends.
                await _modeManager.EnsureModeAsync(BalanceMode.Service,
                    state => State = state == BalanceModeManagerState.Success ? PasswordResetState.SwitchingMode : PasswordResetState.AwaitingApprovedModeSwitch,
                    cancellationToken);
                // Reached only when EnsureModeAsync returns without an exception.
                State = PasswordResetState.Ready;
            }
            catch (ConnectorException)
            {
                State = PasswordResetState.Initial;
                throw new ConnectionRequiredException();
            }
            catch (OperationCanceledException)
            {
                // Cancellation leaves the last callback state in place and skips the base
                // activation.
                throw;
            }
            catch (Exception)
            {
                // The exception is swallowed, so activation still continues to the base call with
                // the state at Error.
                State = PasswordResetState.Error;
            }

            // Runs after Ready or Error, but not after a connection failure or cancellation.
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// The technician has reset the selected administrator password at the analyzer.
        /// </summary>
        public Task ResetPassword()
        {
            if (State != PasswordResetState.Ready || !Settings.IsAdminSelected)
            {
                throw new InvalidOperationException();
            }

            // Resetting is replaced within this same synchronous call, so it shows only as a
            // passing notification. No command is sent to the analyzer, and the returned task is
            // already complete.
            State = PasswordResetState.Resetting;
            Settings.ResetAdminStatus = true;
            // Raised so that bindings to the Settings object as a whole also refresh.
            RaisePropertyChanged(nameof(Settings));
            Result = ExecutorResult.Passed;
            State = PasswordResetState.ReadyToFinish;
            return Task.FromResult(0);
        }

        public void Finish()
        {
            if (State != PasswordResetState.Ready && State != PasswordResetState.ReadyToFinish)
            {
                throw new InvalidOperationException();
            }

            // Finishing from Ready without a reset writes no record and leaves Result unchanged,
            // but it still completes.
            if (Settings.ResetAdminStatus)
            {
                // The record is identified by this class's full type name.
                _recordService.StartRecord(GetType().FullName);
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title { Key = "Balance:PasswordResetTitle" });
                formattedResult.AppendParameter(new TranslatableParameter { Key = "Balance:AdministratorPassword", Value = "Balance:PasswordProtectionIsCleared" });
                _recordService.AppendPart(formattedResult);
                _recordService.FinishRecord();
            }

            // Finished makes HasUnsavedData false before completion is raised.
            State = PasswordResetState.Finished;
            RaiseCompleted();
        }
    }
}
