/*
 * Home activity that follows the core's connection state. While the activity is active it listens
 * to CoreStateChanged. On every state change, and on activation, it refreshes EasyScanState if the
 * core is connected and then raises IsConnected. The first content update writes a "Base:Connect"
 * record. The closing handler assigned to the core context writes a "Base:Disconnect" record after
 * a final state update, but only while the core is connected.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex
{
    public class HomeActivity : BaseActivity
    {
        private readonly EasyScanState _easyScanState;
        private readonly ICore _core;
        /// <summary>
        /// Set by the first content update, so the connect record is written once per instance and
        /// not again on later reconnects or reactivations.
        /// </summary>
        private bool _connectRecordCreated = false;
        public override string Name { get { return ""; } }

        public EasyScanState EasyScanState
        {
            get { return _easyScanState; }
        }

        public bool IsConnected
        {
            get { return _core.CoreState == CoreState.Connected; }
        }
        public HomeActivity(ICore core, EasyScanState easyScanState)
        {
            _core = core;
            _easyScanState = easyScanState;
            _core.Context.ClosingHandler = ClosingHandler;
        }

        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            if (_core.CoreState == CoreState.Connected)
            {
                await _easyScanState.UpdateState(cancellationToken);
                _easyScanState.CreateRecord("Base:Disconnect");
            }
        }

        /// <summary>
        /// This is an async void event handler, so nothing awaits it; its exceptions must be caught
        /// and logged here.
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
            if (_core.CoreState == CoreState.Connected)
            {
                try
                {
                    // Event-driven refreshes have no caller token, so this uses the activity's own
                    // token source.
                    await UpdateContent(CancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    Logger.Error("Updating content threw an exception", ex);
                }
            }

            RaisePropertyChanged("IsConnected");
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _core.CoreStateChanged += _core_CoreStateChanged;
            try
            {
                await CheckCoreState();

                // When the core is connected, CheckCoreState has already run one update, so this
                // is a second one. In any other state except NoDeviceFound, this is the only
                // update.
                if (_core.CoreState != CoreState.NoDeviceFound)
                    await UpdateContent(cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Error("Updating content threw an exception", ex);
            }
        }

        protected override void OnDeactivate()
        {
            // Unsubscribing here stops core state changes from refreshing the activity while it is
            // inactive.
            _core.CoreStateChanged -= _core_CoreStateChanged;
        }

        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            Logger.Debug("Starting home activity content update");
            await _easyScanState.UpdateState(cancellationToken);

            RaiseAllPropertiesChanged();
            // The connect record is written only after UpdateState succeeds; if UpdateState
            // throws, no record is written and the flag stays false.
            if (!_connectRecordCreated)
            {
                _easyScanState.CreateRecord("Base:Connect");
                _connectRecordCreated = true;
            }
        }

        private static readonly ILogger Logger = new Logger();
    }
}
