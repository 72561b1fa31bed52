/*
 * Runs a device service session as a polled state machine. After activation leaves the state
 * Ready, RunAsync calls RunStateMachine about once a second. The session enters service, waits
 * until the device reports that reports are available, and copies each report file into
 * OutputPath. It then sends service events for the reports and leaves service. Core connection
 * changes arrive through CoreStateChanged, and a timeout waits for the core to disconnect before
 * marking NotConnected. Finish either completes at once or leaves a request that the next
 * state-machine pass consumes, and the run loop ends when the state reaches Finished.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Ana.Test
{
    /// <summary>
    /// Holds the technician name and report names for binding, and raises a change notification
    /// only when a value differs.
    /// </summary>
    public class ServiceActivityData : ObservableObject
    {
        #region ServiceTechnicianName
        private string _serviceTechnicianName;
        public string ServiceTechnicianName
        {
            get { return _serviceTechnicianName; }
            set
            {
                if (value != _serviceTechnicianName)
                {
                    _serviceTechnicianName = value;
                    RaisePropertyChanged("ServiceTechnicianName");
                }
            }
        }
        #endregion

        #region  Reports
        private string[] _reports;
        public string[] Reports
        {
            get { return _reports; }
            set
            {
                // This compares array references, so assigning the same array with changed
                // contents raises no notification.
                if (value != _reports)
                {
                    _reports = value;
                    RaisePropertyChanged("Reports");
                }
            }
        }
        #endregion
    }

    public class ServiceActivity : StartableActivity
    {
        private readonly ICore _core;
        /// <summary>
        /// Carries a Finish request from Finish to the run loop, which acts on it in its own pass.
        /// </summary>
        private enum AsyncRequest
        {
            None,
            Finish
        }
        private AsyncRequest _asyncRequest;

        private readonly AnaUsbDevice _device;
        private readonly IDsmSession _dsmSession;
        private readonly ReportServiceEvents _reportServiceEvents;

        private static readonly ILogger Logger = new Logger();
        private Logger logger = new Logger();

        public override string Name
        {
            get { return Properties.AnaText.MTService; }
        }

        /// <summary>
        /// Filled in OnInitializeAsync from the device parameter "ExportOutputPath"; it stays empty
        /// when the parameter cannot be read.
        /// </summary>
        public string OutputPath { get; set; }

        #region ServiceState
        private ServiceState _serviceState;
        public ServiceState ServiceState
        {
            get { return _serviceState; }
            private set
            {
                if (value != _serviceState)
                {
                    _serviceState = value;
                    RaisePropertyChanged("ServiceState");
                }
            }
        }
        #endregion

        #region HasUnsavedData
        public override bool HasUnsavedData
        {
            // True in every state except None and Ready, including Finished and Inactive.
            get { return ServiceState != ServiceState.None && ServiceState != ServiceState.Ready; }
        }
        #endregion

        public bool IsConnected
        {
            get { return _core.CoreState == CoreState.Connected; }
        }

        #region Data
        private readonly ServiceActivityData _data = new ServiceActivityData();
        public ServiceActivityData Data
        {
            get { return _data; }
        }
        #endregion

        public ServiceActivity(AnaUsbDevice device, IDsmSession dsmSession, ICore core, ReportServiceEvents reportServiceEvents)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (dsmSession == null)
            {
                throw new ArgumentNullException("dsmSession");
            }
            if (reportServiceEvents == null)
            {
                throw new ArgumentNullException("reportServiceEvents");
            }

            _core = core;
            _device = device;
            _dsmSession = dsmSession;
            _reportServiceEvents = reportServiceEvents;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            const string lable = "ExportOutputPath";
            var file = string.Empty;
            // If Context or DeviceInfo is null, OutputPath becomes the empty string.
            _core.Context?.DeviceInfo?.TryReadParameter(lable, out file);
            OutputPath = file;

            await base.OnInitializeAsync(cancellationToken);
        }


        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Subscribing here and unsubscribing in OnDeactivate keeps one handler per activation;
            // subscribing twice would run CheckCoreState twice per change.
            _core.CoreStateChanged += _core_CoreStateChanged;

            Data.ServiceTechnicianName = _dsmSession.User.FirstName + " " + _dsmSession.User.LastName;
            // Ready is the state RunStateMachine starts from.
            ServiceState = ServiceState.Ready;

            return Task.FromResult(0);
        }

        protected override void OnDeactivate()
        {
            ServiceState = ServiceState.Inactive;
            _core.CoreStateChanged -= _core_CoreStateChanged;
        }

        /// <summary>
        /// In Disconnected the activity completes immediately. In ReadyToFinish or NotConnected the
        /// request is left for the run loop, and in any other state, such as ServiceInProgress,
        /// this throws InvalidOperationException.
        /// </summary>
        public void Finish()
        {
            switch (ServiceState)
            {
                case ServiceState.Disconnected:
                    ServiceState = ServiceState.Finished;
                    RaiseCompleted();
                    break;

                case ServiceState.ReadyToFinish:
                case ServiceState.NotConnected:
                    _asyncRequest = AsyncRequest.Finish;
                    break;

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The raiser of the event cannot await an async void handler, so exceptions are caught and
        /// logged here instead of escaping.
        /// </summary>
        private async void _core_CoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await CheckCoreState();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private async Task CheckCoreState()
        {
            await Task.Delay(50);

            RaisePropertyChanged("IsConnected");

            // A disconnect moves the session to Disconnected only while a device step is still
            // pending. RunStateMachine has no case for Disconnected, so passes do nothing until
            // Finish completes the activity.
            if (!IsConnected
                && ServiceState != ServiceState.Ready
                && ServiceState != ServiceState.NotConnected
                && ServiceState != ServiceState.ReportsReceived
                && ServiceState != ServiceState.ReadyToFinish)
            {
                ServiceState = ServiceState.Disconnected;
            }
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            if (!IsConnected)
            {
                throw new ConnectionRequiredException();
            }

            do
            {
                try
                {
                    await RunStateMachine(cancellationToken);
                }
                catch (TimeoutException timeoutException)
                {
                    logger.Error(timeoutException.Message);
                    while (_core.CoreState == CoreState.Connected)
                    {
                        await Task.Delay(300, cancellationToken);
                    }
                    if(ServiceState!= ServiceState.Disconnected)
                        ServiceState = ServiceState.NotConnected;
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    Logger.Error(invalidOperationException);
                }
                catch (Exception exception)
                {
                    Logger.Error(exception);
                    throw;
                }

                // This pause sets the polling rate; cancellation throws out of the loop here or in
                // the 300 ms wait.
                await Task.Delay(1000, cancellationToken);

            } while (ServiceState != ServiceState.Finished);
        }

        protected async Task RunStateMachine(CancellationToken cancellationToken)
        {
            // The request is consumed by this pass whether or not the current state acts on it.
            var asyncReq = _asyncRequest;
            _asyncRequest = AsyncRequest.None;

            switch (ServiceState)
            {
                case ServiceState.Ready:
                    // If EnterServiceAsync throws, the state stays AwaitingService, which has no
                    // case below, so later passes do nothing.
                    ServiceState = ServiceState.AwaitingService;

                    await _device.EnterServiceAsync(cancellationToken, Data.ServiceTechnicianName);
                    
                    ServiceState = ServiceState.ReadyForService;
                    break;

                case ServiceState.ReadyForService:
                    // Any device state other than READY_FOR_SERVICE is taken to mean service has
                    // started.
                    var state = await _device.GetServiceStateAsync(cancellationToken);
                    if (state != Lance.Platform.Services.ServiceState.READY_FOR_SERVICE)
                    {
                        ServiceState = ServiceState.ServiceInProgress;
                    }
                    break;

                case ServiceState.ServiceInProgress:
                    state = await _device.GetServiceStateAsync(cancellationToken);
                    if (state == Lance.Platform.Services.ServiceState.REPORTS_AVAILABLE)
                    {
                        ServiceState = ServiceState.AwaitingReports;
                    }
                    break;

                case ServiceState.AwaitingReports:
                   
                    var reports = await _device.GetListOfReportsAsync(cancellationToken);
                    // With no reports, copying and service events are skipped and the device
                    // leaves service on the next pass.
                    if ((reports == null) || (reports.Length < 1))
                    {
                        ServiceState = ServiceState.LeaveService;
                        return;
                    }


                    logger.Info("Reports Length:" + reports.Length);

                    var fullpath = await _device.GetPropertyAsync(cancellationToken, "applicationfolder.lars");
                    // Only an empty string is replaced by the default folder; a null result is
                    // not.
                    if (fullpath == string.Empty)
                        fullpath = @"/SD Card/application/lars/";
                    if (!Directory.Exists(OutputPath))
                    {
                        Directory.CreateDirectory(OutputPath);
                        logger.Info("CreateDirecotry:" + OutputPath);
                    }
                    foreach (string report in reports)
                    {
                        var targetPath = System.IO.Path.Combine(OutputPath, report);
                        // Names that resolve outside the output folder, such as "../x.pdf", are
                        // skipped before anything is written.
                        if (!IsWithinFolder(OutputPath, targetPath))
                        {
                            logger.Error("Report name is not a file name in the output folder: " + report);
                            continue;
                        }

                        // Combining the default folder with "a.pdf" gives "/SD
                        // Card/application/lars/a.pdf".
                        var path = System.IO.Path.Combine(fullpath, report);

                        var buffer = await _device.GetFileAsync(cancellationToken, path);
                        // FileMode.Create overwrites an existing file of the same name.
                        using (var fsSource = new FileStream(targetPath, FileMode.Create))
                        {
                            // Write the buffer.
                            fsSource.Write(buffer, 0, buffer.Length);
                        }
                    }

                    // The list still includes skipped names; SendServiceEvents checks each of them
                    // again, and CreateServiceEvent skips those outside the folder or missing.
                    Data.Reports = reports;
                    ServiceState = ServiceState.SendServiceEvents;
                    break;

                case ServiceState.SendServiceEvents:
                    await _reportServiceEvents.SendServiceEvents(cancellationToken, Data.Reports, OutputPath);

                    ServiceState = ServiceState.LeaveService;
                    break;

                case ServiceState.LeaveService:
                    // The device leaves service before it is closed, and only then is finishing
                    // allowed.
                    await _device.LeaveServiceAsync(cancellationToken);
                    await _device.CloseAsync(cancellationToken);

                    ServiceState = ServiceState.ReadyToFinish;
                    break;

                case ServiceState.ReadyToFinish:
                case ServiceState.NotConnected:
                    // Without a pending Finish request these states just idle on each pass.
                    if (asyncReq == AsyncRequest.Finish)
                    {
                        ServiceState = ServiceState.Finished;
                        RaiseCompleted();
                    }
                    break;
            }
        }

        /// <summary>
        /// Same containment rule as in ReportServiceEvents: absolute paths, a trailing separator on
        /// the folder, the current directory for an empty folder, and case ignored.
        /// </summary>
        private static bool IsWithinFolder(string folder, string candidate)
        {
            var baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += System.IO.Path.DirectorySeparatorChar;
            }
            var candidateFull = System.IO.Path.GetFullPath(candidate);
            return candidateFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

    }
}
