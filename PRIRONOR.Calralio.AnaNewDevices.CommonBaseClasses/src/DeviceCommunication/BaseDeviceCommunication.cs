/*
 * Turns device commands into calls on the ServiceInterfaceConnection held by an ICore, and
 * rethrows any failure as CommandFailedException with only the original message. The connection
 * field is re-read from the core before a session opens, after a reconnect and on each connection
 * check, because the core can hand out a new connection object. Most commands first run
 * PerformConnectionCheck, which opens a session and enters service mode when the connection has no
 * session id. The session commands also disconnect the core when it reports a lost connection,
 * while the other commands only rethrow. Device detection is left to subclasses.
 */
using PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses;
using ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication
{
    public abstract class BaseDeviceCommunication : IDeviceCommunication, ISharedExtension
    {
        #region Fields

        /// <summary>
        /// Supplies the connection, the core state and the logged-in user; set once in the
        /// constructor.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Can be null after construction, because the constructor casts with as and does not
        /// check. UpdateConnection replaces it later.
        /// </summary>
        private ServiceInterfaceConnection _connection;

        #endregion

        #region Constructors

        public BaseDeviceCommunication(ICore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            ServiceInterfaceConnection connection = core.Connection as ServiceInterfaceConnection;
            _core = core;

            _connection = connection;
        }

        #endregion

        #region Methods

        public abstract bool IsDeviceDetected();

        #region Connection Management

        /// <summary>
        /// Goes straight to the core and leaves _connection as it is; the next UpdateConnection
        /// picks up whatever the core holds then.
        /// </summary>
        public async Task DisconnectAsync(CancellationToken cancellationToken)
        {
            await _core.DisconnectAsync(cancellationToken);
        }

        /// <summary>
        /// If the new connection is not a ServiceInterfaceConnection, a bare CommandFailedException
        /// escapes.
        /// </summary>
        public async Task ReconnectAsync(CancellationToken cancellationToken)
        {
            await _core.ReconnectAsync(cancellationToken);

            UpdateConnection();
        }

        /// <summary>
        /// Throws instead of keeping a null connection, so later calls can use _connection
        /// directly.
        /// </summary>
        private void UpdateConnection()
        {
            // Need to do this because when a connection is lost we need a new object
            ServiceInterfaceConnection connection = _core.Connection as ServiceInterfaceConnection;

            if (connection == null)
            {
                throw new CommandFailedException();
            }

            _connection = connection;
        }

        #endregion

        #endregion

        #region Interface IDeviceCommunication

        #region Command Handling

        public async Task<string> OpenSession(CancellationToken cancellationToken)
        {
            try
            {
                UpdateConnection();
                byte[] sessionId = await _connection.OpenSessionAsync(cancellationToken);
                if (sessionId != null)
                {
                    // Each byte becomes two upper-case hex digits, so the bytes 0x0A and 0xFF give
                    // "0AFF".
                    return string.Concat(sessionId.Select(b => b.ToString("X2"))).ToString();
                }

                // A null session id counts as failure. The catch below turns it into a new
                // CommandFailedException with the same message.
                throw new CommandFailedException();
            }
            catch (Exception e)
            {
                // The core is disconnected only when it reports ConnectionLost; other failures
                // leave it connected.
                if (_core.CoreState == CoreState.ConnectionLost)
                {
                    await DisconnectAsync(cancellationToken);
                }

                // Only the message is carried over; the original exception and its stack trace are
                // not attached.
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task EnterServiceAsync(CancellationToken cancellationToken, string userName)
        {
            try
            {
                // Uses the current connection as is, with no refresh or session check.
                await _connection.EnterServiceAsync(cancellationToken, userName);
            }
            catch (Exception e)
            {
                if (_core.CoreState == CoreState.ConnectionLost)
                {
                    await DisconnectAsync(cancellationToken);
                }

                throw new CommandFailedException(e.Message);
            }
        }

        public async Task LeaveServiceAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _connection.LeaveServiceAsync(cancellationToken);
            }
            catch (Exception e)
            {
                if (_core.CoreState == CoreState.ConnectionLost)
                {
                    await DisconnectAsync(cancellationToken);
                }

                throw new CommandFailedException(e.Message);
            }
        }

        public async Task<IInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The check can itself open a session, and a failure there is wrapped again here
                // with the same message.
                await PerformConnectionCheck(cancellationToken);
                return await _connection.GetInstrumentInfoAsync(cancellationToken);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task StartSoftwareUpdate(CancellationToken cancellationToken, string filename)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                await _connection.StartSoftwareUpdate(cancellationToken, filename);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task<IMethod> ExecuteMethodAsync(CancellationToken cancellationToken, string method, string comment)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                return await _connection.ExecuteMethodAsync(cancellationToken, method, comment);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task CancelAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Cancel and clean up skip the connection check, so they never open a session and
                // act on the last connection held.
                await _connection.CancelAsync(cancellationToken);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task CleanUpAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _connection.CleanUpAsync(cancellationToken);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task<IEnumerable<string>> GetListOfProperties(CancellationToken cancellationToken)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                return await _connection.GetListOfProperties(cancellationToken);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task<object> GetProperty(CancellationToken cancellationToken, string propertyName)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                return await _connection.GetProperty(cancellationToken, propertyName);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task SetProperty(CancellationToken cancellationToken, string path, object value)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                await _connection.SetProperty(cancellationToken, path, value);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task<IEnumerable<string>> GetListOfFiles(CancellationToken cancellationToken, DeviceFileSystem fileSystem)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                return await _connection.GetListOfFiles(cancellationToken, fileSystem);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task PushFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                await _connection.PushFile(cancellationToken, fileSystem, fileName, localPath);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task PullFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName, string localPath)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                await _connection.PullFile(cancellationToken, fileSystem, fileName, localPath);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task DeleteFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName)
        {
            try
            {
                await PerformConnectionCheck(cancellationToken);
                await _connection.DeleteFile(cancellationToken, fileSystem, fileName);
            }
            catch (Exception e)
            {
                throw new CommandFailedException(e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the connection, then opens a session and enters service mode under the display
        /// name of the core session's user when SessionId is null. The string OpenSession returns
        /// is ignored; the choice rests on SessionId alone. A failed UpdateConnection stops the
        /// check before any session call.
        /// </summary>
        public async Task PerformConnectionCheck(CancellationToken cancellationToken)
        {
            UpdateConnection();

            if (SessionId == null)
            {
                await OpenSession(cancellationToken);
                await EnterServiceAsync(cancellationToken, _core.Session.User.DisplayName);
            }
        }

        /// <summary>
        /// Null when no connection is held or the connection has no session.
        /// </summary>
        public byte[] SessionId
        {
            get
            {
                return _connection?.SessionId;
            }
        }

        #endregion
    }
}
