/*
 * Reads the instrument and publishes its state for the home screen's bindings. Activation
 * subscribes to core state changes and runs UpdateContent. Each successful update fills in the
 * technician's name and sets IsUpdated. The first successful update also writes the connect
 * record. The closing handler set in the constructor writes the disconnect record.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Ana.Home
{
    /// <summary>
    /// The home screen of an instrument on the LARS connection: it reads the instrument when shown and on
    /// refresh, names the service technician, records the connect once and the disconnect when the core
    /// closes the device.
    /// </summary>
    public abstract class HomeActivity : BaseActivity
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ICore _core;

        private readonly IDsmSession _dsmSession;

        private readonly IRecordService _recordService;

        private bool _isUpdated;

        private bool _connectRecordCreated;

        private string _serviceTechnician;

        protected HomeActivity(ICore core, IAnaUsbDevice device, IDsmSession dsmSession, IRecordService recordService)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
            Device = device ?? throw new ArgumentNullException(nameof(device));
            _dsmSession = dsmSession ?? throw new ArgumentNullException(nameof(dsmSession));
            _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
            // Replaces any closing handler already on the core context, so the most recently
            // constructed home activity writes the disconnect record.
            _core.Context.ClosingHandler = ClosingHandler;
        }

        public override string Name => string.Empty;

        public IAnaUsbDevice Device { get; }

        /// <summary>
        /// Computed on each read; _core_CoreStateChanged raises its change notification so bindings
        /// re-read it.
        /// </summary>
        public bool IsConnected => _core.CoreState == CoreState.Connected;

        public bool IsUpdated
        {
            get { return _isUpdated; }
            private set
            {
                _isUpdated = value;
                RaisePropertyChanged(nameof(IsUpdated));
            }
        }

        public string ServiceTechnician
        {
            get { return _serviceTechnician; }
            private set
            {
                _serviceTechnician = value;
                RaisePropertyChanged(nameof(ServiceTechnician));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _core.CoreStateChanged += _core_CoreStateChanged;
            try
            {
                // A failed read is logged and leaves IsUpdated false instead of failing
                // activation.
                await UpdateContent(cancellationToken);
            }
            catch (Exception exception)
            {
                IsUpdated = false;
                Logger.Error("Updating content threw an exception", exception);
            }
        }

        protected override void OnDeactivate()
        {
            // Detaches the handler so a deactivated screen stops raising IsConnected.
            _core.CoreStateChanged -= _core_CoreStateChanged;
        }

        public async Task UpdateContent(CancellationToken cancellationToken)
        {
            // If this throws, ServiceTechnician and IsUpdated keep their previous values and no
            // record is written.
            await Device.UpdateContentAsync(cancellationToken);
            ServiceTechnician = _dsmSession.User.DisplayName;
            IsUpdated = true;
            RaiseAllPropertiesChanged();

            if (!_connectRecordCreated)
            {
                CreateRecord("Base:Connect");
                // Set only after CreateRecord returns, so if CreateRecord throws, the next
                // successful update tries the connect record again.
                _connectRecordCreated = true;
            }
        }

        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsConnected));
        }

        private Task ClosingHandler(CancellationToken cancellationToken)
        {
            // Writes the disconnect record only while still connected; otherwise it just returns a
            // completed task.
            if (_core.CoreState == CoreState.Connected)
            {
                CreateRecord("Base:Disconnect");
            }

            return Task.FromResult(0);
        }

        private void CreateRecord(string taskName)
        {
            var result = new FormattedResult();
            // For example, an instrument with modules A and B gives the rows Ana:Type,
            // Ana:SNRInstrument, Ana:SNRModules=A and an empty key with B. A null InstrumentInfo
            // gives a null type and no module rows.
            result.AppendParameter(new Parameter { Key = "Ana:Type", Value = Device.InstrumentInfo?.instrumentType });
            result.AppendParameter(new Parameter { Key = "Ana:SNRInstrument", Value = Device.SerialNumber });
            var modules = Device.InstrumentInfo?.modules ?? new Lance.Platform.Services.ModuleInfo[0];
            for (int i = 0; i < modules.Length; i++)
            {
                result.AppendParameter(new Parameter { Key = i == 0 ? "Ana:SNRModules" : string.Empty, Value = modules[i].moduleSerialNumber });
            }

            // The record is named after the runtime type, so each derived home activity records
            // under its own name.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(result);
            _recordService.FinishRecord(taskName);
        }
    }
}
