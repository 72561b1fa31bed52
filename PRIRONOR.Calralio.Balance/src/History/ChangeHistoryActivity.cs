/*
 * Drives the change history screen. Initialization fails unless the core is connected. Start then
 * switches the balance on, makes sure the balance is in service mode and reads the history through
 * the provider. Progress is reported through State, which is updated by mode-switch callbacks and
 * by the provider's Loaded notification. Each awaited step is stored in CurrentTask and shares the
 * base CancellationTokenSource, so cancelling that source stops whichever step is running.
 * CancelLoading cancels through the provider instead.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Balance.Properties;
using Prism.Commands;


namespace PRIRONOR.Calralio.Balance.History
{
    public class ChangeHistoryActivity : HistoryActivity
    {
        private readonly IBalanceModeManager _modeManager;
        protected readonly IChangeHistoryProvider _historyProvider;
        private readonly IBalance _balance;
        private readonly ICore _core;
        private readonly IEventNotifier _eventNotifier;
        private ChangeHistoryState _state;

        public ChangeHistoryActivity(IChangeHistoryProvider historyProvider, IBalanceModeManager modeManager, IBalance balance, ICore core, IEventNotifier eventNotifier)
            : base(historyProvider)
        {
            _historyProvider = historyProvider;
            _modeManager = modeManager;
            _balance = balance;
            _core = core;
            _eventNotifier = eventNotifier;

            // The subscription lasts for the whole lifetime of the activity, and it is the only
            // path that sets State to Ready.
            _historyProvider.PropertyChanged += _historyProvider_PropertyChanged;
        }

        void _historyProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to Loaded that ends as true counts; if Loaded goes back to false,
            // State stays as it is.
            if (e.PropertyName == nameof(IChangeHistoryProvider.Loaded) && _historyProvider.Loaded)
            {
                State = ChangeHistoryState.Ready;
            }
        }

        public override string Name => Text.ChangeHistoryTitle;

        public ChangeHistoryState State
        {
            get { return _state; }
            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        public virtual async Task Start()
        {
            // Switching on is best effort. A connector failure publishes a connection-required
            // event, and any other failure is ignored. In both cases Start goes on to the mode
            // step.
            try
            {
                CurrentTask = _balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
                await CurrentTask;
            }
            catch (ConnectorException)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception)
            {
            }

            try
            {
                // The callback reports SwitchingMode while the switch runs and AwaitingModeSwitch
                // for any other state the mode manager reports.
                CurrentTask = _modeManager.EnsureModeAsync(BalanceMode.Service, state =>
                {
                    State = state == BalanceModeManagerState.SwitchingMode
                        ? ChangeHistoryState.SwitchingMode
                        : ChangeHistoryState.AwaitingModeSwitch;
                }, CancellationTokenSource.Token);

                await CurrentTask;

                State = ChangeHistoryState.Loading;

                // A cancelled read is swallowed, so Start returns normally. A cancellation during
                // the mode step is rethrown instead.
                try
                {
                    CurrentTask = _historyProvider.ReadHistoryAsync(CancellationTokenSource.Token);
                    await CurrentTask;
                }
                catch (OperationCanceledException)
                {
                }
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new Exception(Text.InstrumentBusyInstruction, exception);
            }
        }

        public void CancelLoading()
        {
            _historyProvider.CancelLoading();
        }
    }
}
