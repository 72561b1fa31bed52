using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DirectConnect.v2;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    /// <summary>
    /// Serves the connected instrument to MiraCal through the program's DirectConnect host: on start the
    /// instrument is switched on and into its mode, the device's service is handed to the host and the state
    /// machine runs (verifying the instrument against DSM) until the session is ended, the device is lost or
    /// the activity is cancelled; the service is then taken off the host again.
    /// </summary>
    public abstract class DirectConnectMiraCalActivity : StartableActivity
    {
        protected readonly IDirectConnectServerV2 _server;
        protected readonly IArmService _armService;
        protected readonly ICore _core;
        protected readonly IEventNotifier _eventNotifier;
        protected readonly IRecordService _recordService;

        /// <summary>
        /// The device's service, made by InitializeService on every start.
        /// </summary>
        protected DirectConnectService _service;

        protected VerifyStatus _measurementUnitStatus = VerifyStatus.None;
        private VerifyStatus _serialNumberStatus = VerifyStatus.None;
        private VerifyStatus _instrumentTypeStatus = VerifyStatus.None;
        private VerifyStatus _levelStatus = VerifyStatus.None;
        private VerifyStatus _readabilityStatus = VerifyStatus.None;
        private DirectConnectMiraCalState _state = DirectConnectMiraCalState.Idle;
        private string _serialNumberDsm;
        private string _serialNumberBal;
        private string _modelDsm;
        private string _modelBal;
        private volatile bool _endRequested;

        protected DirectConnectMiraCalActivity(IDirectConnectServerV2 server, IArmService armService, ICore core, IEventNotifier eventNotifier, IRecordService recordService)
        {
            _server = server ?? throw new ArgumentNullException(nameof(server));
            _armService = armService;
            _core = core ?? throw new ArgumentNullException(nameof(core));
            _eventNotifier = eventNotifier;
            _recordService = recordService;
        }

        public override string Name => Text.DirectConnect;

        public DirectConnectMiraCalState State
        {
            get => _state;
            protected set => Set(ref _state, value, nameof(State));
        }

        public VerifyStatus SerialNumberStatus { get => _serialNumberStatus; protected set => Set(ref _serialNumberStatus, value, nameof(SerialNumberStatus)); }
        public VerifyStatus InstrumentTypeStatus { get => _instrumentTypeStatus; protected set => Set(ref _instrumentTypeStatus, value, nameof(InstrumentTypeStatus)); }
        public VerifyStatus LevelStatus { get => _levelStatus; protected set => Set(ref _levelStatus, value, nameof(LevelStatus)); }
        public VerifyStatus MeasurementUnitStatus { get => _measurementUnitStatus; protected set => Set(ref _measurementUnitStatus, value, nameof(MeasurementUnitStatus)); }
        public VerifyStatus ReadabilityStatus { get => _readabilityStatus; protected set => Set(ref _readabilityStatus, value, nameof(ReadabilityStatus)); }

        public string SerialNumberDSM { get => _serialNumberDsm; protected set => Set(ref _serialNumberDsm, value, nameof(SerialNumberDSM)); }
        public string SerialNumberBal { get => _serialNumberBal; protected set => Set(ref _serialNumberBal, value, nameof(SerialNumberBal)); }
        public string ModelDsm { get => _modelDsm; protected set => Set(ref _modelDsm, value, nameof(ModelDsm)); }
        public string ModelBal { get => _modelBal; protected set => Set(ref _modelBal, value, nameof(ModelBal)); }

        /// <summary>
        /// True while the service is answering a MiraCal request.
        /// </summary>
        public bool RequestInProgress => _service?.RequestInProgress == true;

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            State = DirectConnectMiraCalState.Idle;
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Starts the DirectConnect session; it runs until <see cref="Finish"/>, a lost device or a cancel.
        /// </summary>
        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            _endRequested = false;
            await SwitchBalanceOn(cancellationToken);
            if (!await SwitchBalanceMode(cancellationToken))
            {
                return;
            }

            InitializeService(cancellationToken);
            _server.StartService(_service);
            State = DirectConnectMiraCalState.Connected;
            try
            {
                while (!_endRequested)
                {
                    await RunStateMachine(cancellationToken);
                    await Task.Delay(200, cancellationToken);
                }
            }
            finally
            {
                _server.StopService(_service);
                _service.PropertyChanged -= _service_PropertyChanged;
            }

            State = DirectConnectMiraCalState.Idle;
            RaiseCompleted();
        }

        /// <summary>
        /// Ends the running session: the service leaves the host and the activity completes.
        /// </summary>
        public void Finish()
        {
            _endRequested = true;
        }

        /// <summary>
        /// The device is gone: the session ends as on <see cref="Finish"/>.
        /// </summary>
        protected void Disconnected()
        {
            _endRequested = true;
        }

        protected override Task OnCancelAsync()
        {
            State = DirectConnectMiraCalState.Cancelled;
            return base.OnCancelAsync();
        }

        /// <summary>
        /// Passes the service's changes (e.g. RequestInProgress) on to the activity's listeners.
        /// </summary>
        protected void _service_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Makes <see cref="_service"/> for the connected device and subscribes <see cref="_service_PropertyChanged"/>.
        /// </summary>
        protected abstract void InitializeService(CancellationToken cancellationToken);

        /// <summary>
        /// Verifies the instrument against DSM and sets the statuses and the State.
        /// </summary>
        protected abstract Task Validation(CancellationToken cancellationToken);

        /// <summary>
        /// Brings the instrument into the mode MiraCal measures in; false keeps the session from starting.
        /// </summary>
        protected abstract Task<bool> SwitchBalanceMode(CancellationToken cancellationToken);

        protected abstract Task SwitchBalanceOn(CancellationToken cancellationToken);

        /// <summary>
        /// One pass of the session, run every 200 ms while the service is on the host.
        /// </summary>
        protected abstract Task RunStateMachine(CancellationToken cancellationToken);

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                RaisePropertyChanged(propertyName);
            }
        }
    }
}
