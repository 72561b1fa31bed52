/*
 * Keeps the balance data on the home screen in step with the core connection. Activation
 * subscribes to core state changes and refreshes BalanceState while connected, and deactivation
 * unsubscribes. A disconnect sets a flag, so the next Connected state triggers another refresh.
 * The first successful refresh writes a connect record, once per instance. The closing handler
 * registered on the core context refreshes and writes a disconnect record if the core is still
 * connected.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
namespace PRIRONOR.Calralio.Balance.Home
{
    public class HomeActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly BalanceState _balanceState;
        private readonly ICore _core;
        /// <summary>
        /// Set on each Disconnected state and cleared only after a successful refresh, so a failed
        /// refresh is tried again on the next Connected change.
        /// </summary>
        private bool _requiresUpdateWhenReconnected;
        private bool _isUpdated;
        private bool _connectRecordCreated;

        public override string Name => Properties.Text.HomeTitle;

        public BalanceState BalanceState
        {
            get { return this._balanceState; }
        }

        public bool IsConnected
        {
            get { return this._core.CoreState == CoreState.Connected; }
        }

        public bool IsUpdated
        {
            get { return this._isUpdated; }
            protected set { this._isUpdated = value; this.RaisePropertyChanged("IsUpdated"); }
        }

        public HomeActivity(ICore core, BalanceState balanceState)
        {
            this._core = core;
            this._balanceState = balanceState;

            // Assigning this replaces any closing handler the core context held before.
            this._core.Context.ClosingHandler = this.ClosingHandler;
        }

        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            if (this._core.CoreState == CoreState.Connected)
            {
                await this.BalanceState.UpdateState(cancellationToken);
                this.BalanceState.CreateRecord("Base:Disconnect");
            }
        }

        /// <summary>
        /// An async void event handler has no awaiting caller, so exceptions are caught and logged
        /// here.
        /// </summary>
        private async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await this.CheckCoreState();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private async Task CheckCoreState()
        {
            if (this._core.CoreState == CoreState.Disconnected)
            {
                this._requiresUpdateWhenReconnected = true;
            }
            else if (this._core.CoreState == CoreState.Connected && this._requiresUpdateWhenReconnected)
            {
                try
                {
                    await this.UpdateContent(this.CancellationTokenSource.Token);
                    this._requiresUpdateWhenReconnected = false;
                }
                catch (Exception exception)
                {
                    this.IsUpdated = false;
                    Logger.Error("Updating content threw an exception", exception);
                }
            }
            // Raised in every branch so bindings read IsConnected again, even when no refresh ran.
            this.RaisePropertyChanged(nameof(this.IsConnected));
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            this._core.CoreStateChanged += this._core_CoreStateChanged;

            try
            {
                await this.CheckCoreState();
                if (this._core.CoreState != CoreState.Disconnected)
                {
                    // This refresh runs even when CheckCoreState has just refreshed after a
                    // reconnect, so content can be updated twice in one activation.
                    await this.UpdateContent(cancellationToken);
                }
                else
                {
                    // Handles activation while disconnected after an earlier successful connect.
                    // It marks the data stale and writes a disconnect record. Because IsUpdated
                    // becomes false, a later activation while still disconnected writes no second
                    // record.
                    if (this._connectRecordCreated && this.IsUpdated)
                    {
                        this.IsUpdated = false;
                        this.BalanceState.CreateRecord("Base:Disconnect");
                    }
                }
            }
            catch (Exception exception)
            {
                this.IsUpdated = false;
                Logger.Error("Updating content threw an exception", exception);
            }
        }

        protected override void OnDeactivate()
        {
            this._core.CoreStateChanged -= this._core_CoreStateChanged;
        }

        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            Logger.Debug("Starting home activity content update");
            await this.BalanceState.UpdateState(cancellationToken);
            // IsUpdated is set only after UpdateState succeeds. If that call throws, the flag
            // keeps its previous value.
            this.IsUpdated = true;
            this.RaiseAllPropertiesChanged();
            if (!this._connectRecordCreated)
            {
                this.BalanceState.CreateRecord("Base:Connect");
                this._connectRecordCreated = true;
            }
        }
    }
}
