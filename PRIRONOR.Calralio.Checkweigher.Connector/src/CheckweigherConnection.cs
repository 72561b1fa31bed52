namespace PRIRONOR.Calralio.Checkweigher
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Communication;
    using DeviceData;
    using Logging;

    /// <summary>
    /// Represents a LAN connection with a Checkweigher.
    /// </summary>
    public class CheckweigherConnection : Connector.IConnection
    {
        private const int Port = 9002;
        private const int EventScanInterval = 100; // Millisecond.

        private readonly ILogger _logger = new Logger();

        private Communication.Engine _engine;
        private string _sessionToken;
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Creates an instance of the connection.
        /// </summary>
        /// <param name="configuration">The configuration object for the connection.</param>
        public CheckweigherConnection(LanConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Gets the configuration object for the connection.
        /// </summary>
        public LanConfiguration Configuration { get; }

        /// <summary>
        /// Device data for the connected device.
        /// </summary>
        public DeviceData.DeviceData DeviceData { get; internal set; }

        /// <inheritdoc />
        public void Dispose()
        {
            _engine?.Dispose();
        }

        // We omit the DeviceResponded event as LAN is always supposed to work, and thus we won't do timeout checking nor timeout message
        /// <summary>
        /// Occurs when device connection failed, e.g. there was an error in communication (IOException, OperationException).
        /// </summary>
        public event EventHandler ConnectionFailed;

        /// <summary>
        /// Gets the device identification.
        /// </summary>
        public Connector.DeviceIdentification DeviceIdentification { get; internal set; }

        /// <summary>
        /// Closes the connection asynchronously.
        /// It must be still possible to call <see cref="Dispose"/> afterwards.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        public async Task CloseAsync(CancellationToken cancellationToken)
        {
            _timer.Tick -= _timer_Tick;
            _timer.Stop();
            try
            {
                await LogoutAsync(cancellationToken);
            }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// Occurs when an event is received from the instrument.
        /// </summary>
        public event EventHandler<EventMessage> Event;

        /// <summary>
        /// Raises the <see cref="ConnectionFailed"/> event.
        /// </summary>
        protected void OnConnectionFailed()
        {
            ConnectionFailed?.Invoke(this, EventArgs.Empty);
        }

        internal void Connect(CancellationToken cancellationToken)
        {
            _engine = new Engine(Configuration.Host, Port);
            _timer.Tick += _timer_Tick;
            _timer.Interval = new TimeSpan(0, 0, 0, 0, EventScanInterval);
            _timer.Start();
        }

        private async void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                _timer.Stop();

                var eventMessage = await _engine.TryReadEventMessageAsync(CancellationToken.None);
                if (eventMessage != null)
                {
                    OnEvent(eventMessage);
                }

                _timer.Start();
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
                OnConnectionFailed();
            }
        }

        private Task<ResponseMessage> ProcessCommandAsync(CommandMessage commandMessage,
            CancellationToken cancellationToken)
        {
            return _engine.ProcessCommandAsync(commandMessage, cancellationToken);
        }

        /// <summary>
        /// Raises the <see cref="Event"/> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnEvent(EventMessage e)
        {
            _logger.Debug($"Received asynchronous event: {e.EventData}");
            Event?.Invoke(this, e);
        }

        /// <summary>
        /// Logs in to the connected device.
        /// </summary>
        /// <param name="user">The user's name</param>
        /// <param name="accessLevel">The client access level.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        public async Task LoginAsync(string user, AccessLevel accessLevel, CancellationToken cancellationToken)
        {
            var cha = Authenticator.CreateRandomRequestCode();
            var resp = Authenticator.CreateResponseCode(cha, DeviceData.SerialNumber, accessLevel);
            var commandMessage = new CommandMessage()
            {
                Command = "LOGIN",
                Token = "",
                Args = new Dictionary<string, string>()
                {
                    {"name", user},
                    {"challengeCode", cha},
                    {"responseCode", resp},
                }
            };

            var response = await ProcessCommandAsync(commandMessage, cancellationToken);
            if (response.ResponseData["loginResult"].ToUpper().Equals("OK"))
            {
                _sessionToken = response.ResponseData["token"];
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Logs out from the connected device.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        public async Task LogoutAsync(CancellationToken cancellationToken)
        {
            _sessionToken = null;
            var commandMessage = new CommandMessage() {Command = "LOGOUT", Token = ""};
            await ProcessCommandAsync(commandMessage, cancellationToken);
        }

        #region commands 
        /// <summary>
        /// Prepares info for device's data in format XML for device.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Info file name.</returns>
        public async Task<string> PrepareDeviceDataFileAsync(CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "PREPARE", Token = "", Args = new Dictionary<string, string>() {{"deviceInfo", "yes"}, {"asFound", "no"}}
            };
            await ProcessCommandAsync(cmd, cancellationToken);
            return Path.Combine("LarsIII", "DeviceInfo.xml");
        }

        /// <summary>
        /// Create "as found" files for LARS.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Info file name.</returns>
        public async Task<string> CreateAsFoundFilesAsync(CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "PREPARE", Token = "", Args = new Dictionary<string, string>() { { "deviceInfo", "no" }, { "asFound", "yes" } }
            };
            var resp = await ProcessCommandAsync(cmd, cancellationToken);
            return resp.ResponseData["asFoundFolder"];
        }

        /// <summary>
        /// Create "as left" files for LARS.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Info file name.</returns>
        public async Task<string> CreateAsLeftFilesAsync(CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "FINALIZE", Token = "", Args = new Dictionary<string, string>() { { "asLeft", "yes" } }
            };
            var resp = await ProcessCommandAsync(cmd, cancellationToken);
            return resp.ResponseData["asLeftFolder"];
        }

        /// <summary>
        /// Registers an order file for offline connection, i.e. there is no device but checks and adjusts.
        /// </summary>
        /// <param name="path">Order file path.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Info file name.</returns>
        public async Task RegisterMiracalOrderAsync(string path, CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "MIRACALORDER",
                Token = _sessionToken,
                Args = new Dictionary<string, string>() {{"orderPath", path}}
            };
            await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Creates and registers a test order file for offline connection, i.e. there is no device but checks and adjusts.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Created order file path.</returns>
        public async Task<string> CreateTestMiracalOrderAsync(
            CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "MIRACALORDERFAKE",
                Token = _sessionToken,
                Args = new Dictionary<string, string>() {{"fakeId", "0"}, {"orderId", "ooo111"} }
            };
            var resp = await ProcessCommandAsync(cmd, cancellationToken);
            return resp.ResponseData["orderPath"];
        }

        /// <summary>
        /// Gets current configuration of the device. 
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Device info file name.</returns>
        public async Task<ResponseMessage> GetDeviceConfigurationAsync(CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "PREPARE",
                Token = "",
                Args = new Dictionary<string, string>() {{"deviceInfo", "yes"}, {"asFound", "no"}}
            };
            return await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Gets the configuration for the app's Miracal Runner.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Response with miracal configuration data.</returns>
        public async Task<ResponseMessage> GetMiracalConfigurationAsync(CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "PREPARE",
                Token = "",
                Args = new Dictionary<string, string>() {{"miracalinfo", "yes"}}
            };
            return await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Gets the current order file path from Checkweigher. 
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Response with the path to the order in ResponseData["opderPath"].</returns>
        public async Task<ResponseMessage> GetMiracalPathAsync(CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage() {Command = "MIRACALPATH", Token = string.Empty};
            return await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Puts the order file to Checkweigher.
        /// </summary>
        /// <param name="path">Path to the order file.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Response with the path to the result in ResponseData["resultPath"] if command succeeded.</returns>
        public async Task<ResponseMessage> SendMiracalOrderAsync(string path, CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "MIRACALORDER", Token = string.Empty, Args = new Dictionary<string, string>(){{"orderPath", path}}
            };
            return await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Gets the resulting file that resides at the path specified.
        /// </summary>
        /// <param name="order">The path to the resulting file.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Response with the path to the resulting file in ResponseData["resultPath"].</returns>
        public async Task<ResponseMessage> GetMiracalResult(string order, CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "MIRACALRESULT", Token = string.Empty, Args = new Dictionary<string, string>(){{"order", order}}
            };
            return await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Confirms miracal result.
        /// </summary>
        /// <param name="resultPath">Path to result.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Response with the path to the <i>.txt</i> resulting file in ResponseData["txtResultFile"].</returns>
        public async Task<ResponseMessage> ConfirmMiracalResultAsync(string resultPath, CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage()
            {
                Command = "MIRACALRESULTCONFIRM",
                Token = string.Empty,
                Args = new Dictionary<string, string>() {{"resultPath", resultPath}}
            };
            return await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Notifies Checkweigher that the app cannot process the current miracal order.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Success if command succeeded.</returns>
        public async Task<ResponseMessage> DiscardMiracalOrderAsync(CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage() {Command = "MIRACALDISCARD", Token = string.Empty};
            return await ProcessCommandAsync(cmd, cancellationToken);
        }

        /// <summary>
        /// Sends a ping to Checkweigher.
        /// </summary>
        /// <param name="timeStamp">Time stamp.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken"/> for canceling work.</param>
        /// <returns>Success if command succeeded.</returns>
        public async Task<ResponseMessage> PingAsync(string timeStamp, CancellationToken cancellationToken)
        {
            var cmd = new CommandMessage() {Command = "PING", Token = string.Empty, Args = new Dictionary<string, string>(){ {"Send", timeStamp}}};
            return await ProcessCommandAsync(cmd, cancellationToken);
        }
        #endregion //commands
    }
}
