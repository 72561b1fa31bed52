/*
 * Activity that reads the balance's service menu lock, lets it be changed, and writes it back.
 * Activation switches the balance on, then either reads the lock at once or, for an approved model
 * in user mode, waits in AwaitingApprovedModeSwitch until OnActivatedAsync has switched to service
 * mode and read it. Finish ensures service mode, writes the chosen lock, records it through the
 * record service and restarts the balance. State changes are published through PropertyChanged for
 * the view model.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Activity;

    using Connector;

    using Localization;

    using PRIRONOR.Calralio.Record;

    public class ServiceMenuLockActivity : BaseActivity
    {
        private readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Lock value as last read from the balance; HasUnsavedData compares the editable
        /// ServiceMenuLock against it.
        /// </summary>
        private ServiceMenuLock _currentServiceMenuLock;

        public override string Name => Balance.Properties.Text.ServiceMenuLockTitle;

        /// <summary>
        /// Plain auto-property: setting it raises no PropertyChanged, so changes are announced
        /// explicitly where needed.
        /// </summary>
        public ServiceMenuLock ServiceMenuLock { get; set; }

        private ServiceMenuLockState _state;
        public ServiceMenuLockState State
        {
            get
            {
                return this._state;
            }
            set
            {
                if (value != this._state)
                {
                    this._state = value;
                    this.RaisePropertyChanged(nameof(this.State));
                }
            }
        }

        public ServiceMenuLockActivity(IBalance balance, IBalanceModeManager balanceModeManager, IRecordService recordService)
        {
            this._balance = balance;
            this._balanceModeManager = balanceModeManager;
            this._recordService = recordService;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Failures while switching on are swallowed so activation goes on to query the
            // balance.
            try
            {
                await this._balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                // For an approved model in user mode the read is deferred until OnActivatedAsync
                // has switched to service mode.
                if (await this._balance.IsApprovedModel(cancellationToken) && await this._balance.GetBalanceModeAsync(cancellationToken) == BalanceMode.User)
                {
                    this.State = ServiceMenuLockState.AwaitingApprovedModeSwitch;
                }
                else
                {
                    this.ServiceMenuLock = await this._balance.GetServiceMenuLockAsync(cancellationToken);
                    this._currentServiceMenuLock = this.ServiceMenuLock;
                    this.State = ServiceMenuLockState.Ready;
                }
            }
            catch (ConnectorException)
            {
                // Connector failures during these queries become ConnectionRequiredException;
                // other exceptions propagate unchanged.
                throw new ConnectionRequiredException();
            }

            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            try
            {
                if (this.State == ServiceMenuLockState.AwaitingApprovedModeSwitch)
                {
                    await this._balanceModeManager.EnsureModeAsync(BalanceMode.Service, state =>
                    {
                        // Maps the mode manager's progress: Ready becomes Ready, any other state
                        // becomes SwitchingMode.
                        this.State = state == BalanceModeManagerState.Ready
                            ? ServiceMenuLockState.Ready
                            : ServiceMenuLockState.SwitchingMode;
                    }, cancellationToken);

                    this.ServiceMenuLock = await this._balance.GetServiceMenuLockAsync(cancellationToken);
                    this._currentServiceMenuLock = this.ServiceMenuLock;

                    this.State = ServiceMenuLockState.Ready;

                    // Needed because the ServiceMenuLock setter raises nothing; it lets the view
                    // model refresh the shown lock and selected index.
                    this.RaisePropertyChanged(nameof(this.ServiceMenuLock));
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through unchanged; every other failure is wrapped with the
                // instrument-busy instruction text.
                throw;
            }
            catch (Exception e)
            {
                throw new Exception(Balance.Properties.Text.InstrumentBusyInstruction, e);
            }

            await base.OnActivatedAsync(cancellationToken);
        }

        public async Task Finish()
        {
            try
            {
                // Service mode is ensured again before writing; each step is kept in CurrentTask
                // and uses the activity's own token.
                this.CurrentTask = this._balanceModeManager.EnsureModeAsync(BalanceMode.Service, state =>
                {
                    this.State = state == BalanceModeManagerState.Ready
                        ? ServiceMenuLockState.Ready
                        : ServiceMenuLockState.SwitchingMode;
                }, this.CancellationTokenSource.Token);

                await this.CurrentTask;

                this.State = ServiceMenuLockState.Downloading;

                // The record is opened only after service mode is reached, named by this class's
                // full type name, and closed after the write and its entry succeed.
                this._recordService.StartRecord(this.GetType().FullName);

                this.CurrentTask = this._balance.SetServiceMenuLockAsync(this.ServiceMenuLock, this.CancellationTokenSource.Token);
                await this.CurrentTask;

                var record = new FormattedResult();
                record.AppendTitle(new Title { Key = "Balance:ServiceMenuLockTitle" });
                record.AppendParameter(new TranslatableParameter { Key = "Balance:ServiceMenuLockTitle", Value = EnumToTranslatableKey.GetKey(this.ServiceMenuLock) });
                this._recordService.AppendPart(record);

                this._recordService.FinishRecord();

                await this._balance.RestartAsync(this.CancellationTokenSource.Token, false);
            }
            catch (Exception)
            {
                // Any failure, including cancellation, sets Error so the view model shows a
                // warning, then rethrows; Result and completion are set only on success.
                this.State = ServiceMenuLockState.Error;
                throw;
            }

            this.Result = ExecutorResult.Completed;
            this.RaiseCompleted();
        }

        public override bool HasUnsavedData => this._currentServiceMenuLock != this.ServiceMenuLock;
    }
}
