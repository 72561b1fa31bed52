/*
 * Drives the home screen. On activation it subscribes to core state changes, refreshes the balance
 * state and its Tdnr, and writes a Base:Connect record after the first successful update. Each
 * change to Online repeats the refresh through CheckCoreState and raises IsConnected. The closing
 * handler registered on the core context writes a Base:Disconnect record while the core is Online.
 * IsUpdated gates the state refresh, and a failure resets it to false so the next update retries.
 */
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.HomeScreen
{
    public class HomeActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly AxMxUmxBalanceState _axMxUmxBalanceState;
        private readonly ICore _core;

        public override string Name
        {
            get { return ""; }
        }

        public AxMxUmxBalanceState AxMxUmxBalanceState
        {
            get { return _axMxUmxBalanceState; }
        }

        /// <summary>
        /// True only for Online, so OnlineOnCalibrationInterrupt counts as not connected.
        /// </summary>
        public bool IsConnected
        {
            get { return _core.CoreState == CoreState.Online; }
        }

        private bool _isUpdated;
        public bool IsUpdated
        {
            get { return _isUpdated; }
            protected set {
                _isUpdated = value;
                RaisePropertyChanged(nameof(IsUpdated));
            }
        }

        /// <summary>
        /// Ensures at most one Connect record for each instance of this activity.
        /// </summary>
        private bool _connectRecordCreated;

        public HomeActivity(ICore core, AxMxUmxBalanceState axMxUmxBalanceState)
        {
            _core = core;
            _axMxUmxBalanceState = axMxUmxBalanceState;
        
            // The assignment replaces any handler already set on the context.
            _core.Context.ClosingHandler = ClosingHandler;
        }

        /// <summary>
        /// Refreshes the state before writing the Disconnect record, so the record reflects current
        /// values.
        /// </summary>
        private async Task ClosingHandler(System.Threading.CancellationToken cancellationToken)
        {
            if (_core.CoreState == CoreState.Online)
            {
                await _axMxUmxBalanceState.UpdateState(cancellationToken);
                _axMxUmxBalanceState.CreateRecord("Base:Disconnect");
            }
        }

        /// <summary>
        /// Catches everything, because an async void handler cannot hand its failure back to
        /// whoever raised the event.
        /// </summary>
        private async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await CheckCoreState();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private async Task CheckCoreState()
        {
            if (_core.CoreState == CoreState.Online)
            {
                try
                {
                    // Uses the activity's own token source, since an event handler has no caller
                    // token.
                    await UpdateContent(CancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    IsUpdated = false;
                    Logger.Error("Updating content threw an exception", ex);
                }
            }

            // Raised whatever the new state is, so the binding also sees disconnects.
            RaisePropertyChanged(nameof(IsConnected));
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Paired with the removal in OnDeactivate, so each activation adds exactly one
            // subscription.
            _core.CoreStateChanged += _core_CoreStateChanged;

            try
            {
                await CheckCoreState();

                // When the core is Online, CheckCoreState has already updated; this second call
                // then skips UpdateState and Tdnr but still raises property changes. When offline,
                // this is the only update attempted.
                if (_core.CoreState != CoreState.OnlineOnCalibrationInterrupt)
                {
                    await UpdateContent(cancellationToken);
                }
            }
            catch (Exception ex)
            {
                IsUpdated = false;
                Logger.Error("Updating content threw an exception", ex);
            }
        }

        protected override void OnDeactivate()
        {
            _core.CoreStateChanged -= _core_CoreStateChanged;
        }

        public async Task UpdateContent(System.Threading.CancellationToken cancellationToken)
        {
            Logger.Debug("Starting home activity content update");

            // Skipped after one successful run; a failure leaves IsUpdated false, so the next call
            // tries again.
            if (!IsUpdated)
            {
                await _axMxUmxBalanceState.UpdateState(cancellationToken);
            }

            if (!TdnrIsUpdated)
            {
                _axMxUmxBalanceState.UpdateTdnr();
                TdnrIsUpdated = true;
            }

            // Reached only if UpdateState did not throw; otherwise the exception propagates and no
            // Connect record is written.
            IsUpdated = true;
            RaiseAllPropertiesChanged();

            if (!_connectRecordCreated && TdnrIsUpdated)
            {
                _axMxUmxBalanceState.CreateRecord("Base:Connect");
                _connectRecordCreated = true;
            }
        }

        /// <summary>
        /// Backed by the balance state object, so the flag is shared with any other code holding
        /// the same instance.
        /// </summary>
        public bool TdnrIsUpdated
        {
            get { return _axMxUmxBalanceState.TdnrIsUpdated; }
            private set { _axMxUmxBalanceState.TdnrIsUpdated = value; }
        }
    }
}
