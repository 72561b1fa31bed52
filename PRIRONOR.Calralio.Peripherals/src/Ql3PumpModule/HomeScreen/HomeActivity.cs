/*
 * Refreshes the pump module state and raises property changes for binding, both when the activity
 * is activated and whenever the core reports a state change. It subscribes to CoreStateChanged on
 * activation and unsubscribes on deactivation. It also installs a closing handler that refreshes
 * the state and writes a "Base:Disconnect" record, but only while the core is Active. The first
 * successful content update of each instance writes one "Base:Connect" record.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.HomeScreen
{
    public class HomeActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();
        private readonly Ql3PumpModuleState _ql3PumpModuleState;
        private readonly ICore _core;
        private bool _connectRecordCreated;

        public override string Name => "";

        public Ql3PumpModuleState Ql3PumpModuleState => _ql3PumpModuleState;

        public bool IsConnected => _core.CoreState == CoreState.Active;

        public HomeActivity(ICore core, Ql3PumpModuleState ql3PumpModuleState)
        {
            _core = core;
            _ql3PumpModuleState = ql3PumpModuleState;
            // This assigns the handler rather than adding it, so it replaces any closing handler
            // already set on the context.
            _core.Context.ClosingHandler = ClosingHandler;
        }

        private async Task ClosingHandler(CancellationToken cancellationToken)
        {
            if (_core.CoreState == CoreState.Active)
            {
                await _ql3PumpModuleState.UpdateState(cancellationToken);
                _ql3PumpModuleState.CreateRecord("Base:Disconnect");
            }
        }

        /// <summary>
        /// This is an async void event handler, so the catch keeps exceptions from escaping to the
        /// caller of the event.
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
            if (_core.CoreState == CoreState.Active)
            {
                try
                {
                    // Uses the activity's own token source, because the event gives no token.
                    await UpdateContent(CancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    Logger.Error("Updating content threw an exception", ex);
                }
            }

            // Raised even when the core is not Active, so bindings also pick up disconnects.
            RaisePropertyChanged(nameof(IsConnected));
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _core.CoreStateChanged += _core_CoreStateChanged;
            try
            {
               // When the core is Active, CheckCoreState updates the content, and then the check
               // below updates it a second time.
               await CheckCoreState();
                if (_core.CoreState != CoreState.Error)
                {
                    await UpdateContent(cancellationToken);
                }
               
            }
            catch (Exception ex)
            {
                Logger.Error("Updating content threw an exception", ex);
            }
        }

        protected override void OnDeactivate()
        {
            _core.CoreStateChanged -= _core_CoreStateChanged;
        }

        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            Logger.Debug("Starting home activity content update");

            await _ql3PumpModuleState.UpdateState(cancellationToken);

            RaiseAllPropertiesChanged();

            // If UpdateState throws, this is skipped, so the Connect record is written after the
            // first update that succeeds.
            if (!_connectRecordCreated)
            {
                _ql3PumpModuleState.CreateRecord("Base:Connect");
                _connectRecordCreated = true;
            }
        }
    }
}
