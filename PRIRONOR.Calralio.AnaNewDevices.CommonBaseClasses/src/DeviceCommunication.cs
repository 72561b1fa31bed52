/*
 * Wraps the core's seven-service USB connection so that device commands, property access and file
 * transfers all pass through one gateway. Before a command runs, the gateway re-reads the
 * connection, opens a session when needed and reports failures as CommandFailedException. Most
 * data commands first call PerformConnectionCheck. That call refreshes _connection from the core
 * and, when no session id exists, opens a session and enters service mode under the current user's
 * display name. Each device command catches any exception, disconnects the core if its state is
 * CommunicationError, and rethrows a CommandFailedException built from the original message.
 * IsDeviceDetected instead scans USB for the vendor and product ids read once from the device's
 * connector info.
 */
using PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector;
using PRIRONOR.Calralio.DeviceInfo;
using ServiceInterface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses
{
    public class DeviceCommunication : IDeviceCommunication, ISharedExtension
    {
        private readonly ICore _core;
        /// <summary>
        /// Hex strings taken from the connector info's VID and PID parameters; they stay null when
        /// the constructor's lookup fails, because that exception is swallowed.
        /// </summary>
        private readonly string _vid;
        private readonly string _pid;
        /// <summary>
        /// Cached cast of the core's connection, replaced by UpdateConnection. Commands that skip
        /// PerformConnectionCheck use whatever object was cached last, which can be null if the
        /// core's connection was of another type.
        /// </summary>
        private SevenServiceUsbConnection _connection;

        public DeviceCommunication(ICore core)
        {
            // The `as` cast yields null rather than throwing when the connection is not a
            // SevenServiceUsbConnection, so construction still succeeds without a usable
            // connection.
            var connection = core.Connection as SevenServiceUsbConnection;
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            _core = core;
            _connection = connection;
            try
            {
                // First throws when no connector info has the SevenServiceUsbConnector type name;
                // the empty catch then leaves both ids null.
                var connectorInfo = _core.Context.DeviceInfo.ConnectorInfos.First(x => x.Type == typeof(SevenServiceUsbConnector).FullName);
                _vid = connectorInfo.GetParameter("VID");
                _pid = connectorInfo.GetParameter("PID");
            }
            catch
            {
            }
        }

        public async Task DisconnectAsync(CancellationToken cancellationToken) => await _core.DisconnectAsync(cancellationToken);

        /// <summary>
        /// Reconnects through the core, then re-reads the core's connection so that _connection
        /// follows the object the core holds afterwards. If that object is not a
        /// SevenServiceUsbConnection, the call ends in CommandFailedException.
        /// </summary>
        public async Task ReconnectAsync(CancellationToken cancellationToken)
        {
            await _core.ReconnectAsync(cancellationToken);
            UpdateConnection();
        }

        /// <summary>
        /// A null or wrongly typed connection raises a CommandFailedException with no message and
        /// leaves the previous _connection in place.
        /// </summary>
        private void UpdateConnection()
        {
            var connection = _core.Connection as SevenServiceUsbConnection;
            if (connection == null)
            {
                throw new CommandFailedException();
            }
            _connection = connection;
        }

        /// <summary>
        /// Returns the session data as uppercase hex, two digits per byte; for example, bytes 0x01,
        /// 0xAB give "01AB". A null result counts as a failure.
        /// </summary>
        public async Task<string> OpenSession(CancellationToken cancellationToken)
        {
            try
            {
                UpdateConnection();
                var data = await _connection.OpenSessionAsync(cancellationToken);
                if (data != null)
                {
                    return string.Concat(data.Select(b => b.ToString("X2"))).ToString();
                }

                throw new CommandFailedException();
            }
            catch (Exception e)
            {
                // This failure path repeats in every command below. Only the CommunicationError
                // state triggers a disconnect, and the new exception is built from the message
                // alone, so the original type and stack trace are not carried into it.
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task EnterServiceAsync(CancellationToken cancellationToken, string userName)
        {
            try
            {
                // Runs without PerformConnectionCheck and relies on _connection having been set
                // earlier; PerformConnectionCheck calls this directly after opening a session.
                await _connection.EnterServiceAsync(cancellationToken, userName);
            }
            catch (Exception e)
            {
                if (_core.CoreState == CoreState.CommunicationError)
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
                // Like EnterServiceAsync, this uses the cached connection without refreshing it or
                // checking for a session.
                await _connection.LeaveServiceAsync(cancellationToken);
            }
            catch(Exception e)
            {
                if (_core.CoreState == CoreState.CommunicationError)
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
                // Ensures that a session and service login exist before the query. A failure
                // inside the check reaches the catch below and is wrapped a second time.
                await PerformConnectionCheck(cancellationToken);
                return await _connection.GetInstrumentInfoAsync(cancellationToken);
            }
            catch (Exception e)
            {
                if(_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
                throw new CommandFailedException(e.Message);
            }
        }

        public async Task CancelAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Cancel and clean-up skip the connection check, so they never open a new session
                // just to cancel or tidy up.
                await _connection.CancelAsync(cancellationToken);
            }
            catch (Exception e)
            {
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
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
                if (_core.CoreState == CoreState.CommunicationError)
                {
                    await DisconnectAsync(cancellationToken);
                }
                throw new CommandFailedException(e.Message);
            }
        }

        /// <summary>
        /// Null when there is no cached connection or the connection holds no session;
        /// PerformConnectionCheck treats null as the signal to open one.
        /// </summary>
        public byte[] SessionId => _connection?.SessionId;

        public bool IsDeviceDetected()
        {
             var list = new List<Usb.DeviceProperties>();
             // VID and PID are parsed as hexadecimal; for example, "0A2B" becomes 2603. Detection
             // depends only on whether the list passed by ref comes back non-empty.
             Usb.GetUsbDevice(uint.Parse(_vid, NumberStyles.AllowHexSpecifier), uint.Parse(_pid, NumberStyles.AllowHexSpecifier), ref list, true, null);
            if (list.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes the connection and, only when SessionId is null, opens a session and enters
        /// service as the current session user. An existing session id is taken as valid without
        /// contacting the device.
        /// </summary>
        public async Task PerformConnectionCheck(CancellationToken cancellationToken)
        {
            UpdateConnection();
            if (SessionId == null)
            {
                // OpenSession's own failure path already disconnects on CommunicationError and
                // throws CommandFailedException, which the calling command catches and wraps once
                // more.
                await OpenSession(cancellationToken);
                await EnterServiceAsync(cancellationToken, _core.Session.User.DisplayName);
            }
        }
    }
}
