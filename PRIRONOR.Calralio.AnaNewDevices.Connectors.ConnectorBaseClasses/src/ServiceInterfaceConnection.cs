/*
 * Wraps a ServiceInterface device in an asynchronous connection and serializes most device calls
 * through a single-slot semaphore, so only one call runs at a time. Each operation method waits on
 * the semaphore, runs the blocking device call on a thread-pool task, and releases the semaphore
 * in a finally block. The semaphore also serves as the open flag: CloseAsync, Dispose and the
 * IsOpen setter dispose it and set it to null, after which IsOpen reports false. A device
 * PropertyChanged handler disconnects the core when the device drops its link while the core still
 * counts as connected. ExecuteMethodAsync keeps the method it starts so that CancelAsync and
 * CleanUpAsync can act on it later.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using ServiceInterface;
using ServiceDiscovery;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.ConnectorBaseClasses
{
    public class ServiceInterfaceConnection : IConnection, IDisposable
    {
        /// <summary>
        /// Static, so one logger is shared by every connection instance.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private readonly ICore _core;
        private readonly ServiceInterface.IDevice _device;
        private readonly ServiceDiscovery.ServiceDiscovery _serviceDiscovery;
        /// <summary>
        /// Initial and maximum count of 1 make it a mutual-exclusion lock; a null value means the
        /// connection is closed, which is what IsOpen reports.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set by ExecuteMethodAsync, used by CancelAsync and CleanUpAsync, and cleared only by
        /// CleanUpAsync.
        /// </summary>
        private IMethod _method;
        /// <summary>
        /// Only drops the lock, which makes IsOpen false; it neither unhooks the PropertyChanged
        /// handler nor disconnects the device, unlike CloseAsync.
        /// </summary>
        public void Dispose()
        {
            _semaphore?.Dispose();
            _semaphore = null;
        }
        /// <summary>
        /// Raised only by the IsOpen setter, when an open connection is switched to closed.
        /// </summary>
        public event EventHandler ConnectionFailed;
        public DeviceIdentification DeviceIdentification { get; }
        /// <summary>
        /// Reads the device's token on each access rather than keeping a copy, so it reflects the
        /// latest OpenSession or CloseSession.
        /// </summary>
        public byte[] SessionId => _device.SessionToken;
        /// <summary>
        /// Only deviceIdentification and device are checked for null; core and serviceDiscovery are
        /// stored as given. The handler attached here is removed only in CloseAsync.
        /// </summary>
        public ServiceInterfaceConnection(DeviceIdentification deviceIdentification, ServiceInterface.IDevice device, ICore core, ServiceDiscovery.ServiceDiscovery serviceDiscovery = null)
        {
            if (deviceIdentification == null)
            {
                throw new ArgumentNullException(nameof(deviceIdentification));
            }
            if(device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            DeviceIdentification = deviceIdentification;
            _device = device;
            _core = core;
            _serviceDiscovery = serviceDiscovery;

            _device.PropertyChanged += _device_PropertyChanged;
        }

        /// <summary>
        /// Reacts to the "IsConnected" property alone and ignores all other names. The
        /// DisconnectAsync task is not awaited, and the handler does not take the semaphore.
        /// </summary>
        private void _device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsConnected":
                    if (!_device.IsConnected && _core.CoreState == CoreState.Connected)
                    {
                        _core.DisconnectAsync(CancellationToken.None);
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the connection is already closed or the device is neither connected
        /// nor enabled; in that case the semaphore stays and IsOpen remains true. If the wait is
        /// cancelled, the exception leaves before the try block, so the lock is neither released
        /// nor disposed.
        /// </summary>
        public async Task CloseAsync(CancellationToken cancellationToken)
        {
            if (_semaphore != null && _device != null)
            {
                if (_device.IsConnected || _device.IsEnabled)
                {
                    await _semaphore.WaitAsync(cancellationToken);
                    try
                    {
                        // The inner catch logs failures of leaving service or closing the session,
                        // so the finally block still disconnects the device and stops advertising.
                        try
                        {
                            await Task.Run(() => _device?.LeaveService(), cancellationToken);
                            // An empty token means no session is open, so CloseSession is skipped.
                            if (_device?.SessionToken.Length > 0)
                            {
                                await Task.Run(() => _device?.CloseSession(), cancellationToken);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                        finally
                        {
                            if (_device != null)
                            {
                                // Unhooked before Disconnect, so the IsConnected change caused by
                                // this deliberate close does not drive the core into
                                // DisconnectAsync.
                                _device.PropertyChanged -= _device_PropertyChanged;
                                await Task.Run(() => _device?.Disconnect(), cancellationToken);
                            }
                            if (_serviceDiscovery != null && _serviceDiscovery.IsAdvertise)
                            {
                                // Advertising is stopped only when discovery was supplied and is
                                // currently advertising.
                                await Task.Run(() => _serviceDiscovery.Stop(), cancellationToken);
                                Logger.Debug("Advertise service stopped!");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                    finally
                    {
                        // The release comes before the dispose, and setting the field to null
                        // makes IsOpen false. After this the operation methods, which call
                        // _semaphore.WaitAsync directly, need a new connection.
                        _semaphore?.Release();
                        _semaphore?.Dispose();
                        _semaphore = null;
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the other methods, this calls GetInstrumentInfo synchronously on the caller's
        /// thread while holding the lock, and Task.FromResult only wraps the finished value.
        /// </summary>
        public async Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.FromResult(_device.GetInstrumentInfo().Name);
            }
            finally
            {
                // The null-conditional release tolerates IsOpen being set to false while the call
                // was running, since the setter nulls the field.
                _semaphore?.Release();
            }
        }
        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                // Takes the serial number of the first module only; First throws
                // InvalidOperationException when ModuleInfos is empty. The token passed to
                // Task.Run only stops a task that has not started yet, so it does not interrupt a
                // running device call.
                return await Task.Run(() => _device.GetInstrumentInfo().ModuleInfos.First().SerialNumber,
                    cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task EnterServiceAsync(CancellationToken cancellationToken, string userName)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                await Task.Run(() => _device.EnterService(userName), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task LeaveServiceAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                await Task.Run(() => _device.LeaveService(), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task<IInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => _device.GetInstrumentInfo(), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        /// <summary>
        /// Exceptions from the device update reach the caller after the lock is released.
        /// </summary>
        public async Task StartSoftwareUpdate(CancellationToken cancellationToken, string filename)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                await Task.Run(() => _device.StartSoftwareUpdate(filename), cancellationToken);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task<byte[]> OpenSessionAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                // The token is read after OpenSession returns and before the lock is released, so
                // no other call can change it between the two steps.
                await Task.Run(() => _device.OpenSession(), cancellationToken);
                return _device.SessionToken;
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task CloseSessionAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                await Task.Run(() => _device.CloseSession(), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task<IMethod> ExecuteMethodAsync(CancellationToken cancellationToken, string method, string comment)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                // Stored in _method so a later CancelAsync or CleanUpAsync acts on this method; a
                // second call replaces the previous one.
                _method = await Task.Run(() => _device.ExecuteMethod(method, comment), cancellationToken);
                return _method;
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        /// <summary>
        /// A no-op when no method has been started or CleanUpAsync has already cleared it.
        /// </summary>
        public async Task CancelAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                if (_method != null)
                {
                    await Task.Run(() => _method.Cancel(), cancellationToken);
                }
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task CleanUpAsync(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                if (_method != null)
                {
                    await Task.Run(() => _method.Cleanup(), cancellationToken);
                }
            }
            finally
            {
                // Cleared in finally, so even a failed Cleanup leaves no method for a later
                // CancelAsync or CleanUpAsync.
                _method = null;
                _semaphore?.Release();
            }
        }
        public async Task<System.Collections.Generic.IEnumerable<string>> GetListOfProperties(CancellationToken cancellationToken)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => _device.GetListOfProperties(), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task<object> GetProperty(CancellationToken cancellationToken, string path)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => _device.GetProperty(path), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
        public async Task SetProperty(CancellationToken cancellationToken, string path, object value)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                // No token is passed to Task.Run here, so cancellation only affects the wait for
                // the lock.
                await Task.Run(() => _device.SetProperty(path, value));
            }
            finally
            {
                _semaphore?.Release();
            }
        }

        public async Task<System.Collections.Generic.IEnumerable<string>> GetListOfFiles(CancellationToken cancellationToken,
            ServiceInterface.DeviceFileSystem fileSystem)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => _device.GetListOfFiles(fileSystem), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }

        public async Task PushFile(CancellationToken cancellationToken, ServiceInterface.DeviceFileSystem fileSystem, string fileName,
            string localPath)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                await Task.Run(() => _device.PushFile(fileSystem, fileName, localPath), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }

        public async Task PullFile(CancellationToken cancellationToken, ServiceInterface.DeviceFileSystem fileSystem, string fileName,
            string localPath)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                await Task.Run(() => _device.PullFile(fileSystem, fileName, localPath), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }

        /// <summary>
        /// The getter is true until the semaphore is disposed. The setter only accepts false, and
        /// true throws InvalidOperationException. Setting false on an open connection drops the
        /// lock and raises ConnectionFailed once; setting it on a closed connection does nothing.
        /// It does not disconnect the device.
        /// </summary>
        public bool IsOpen {
            get { return _semaphore != null; }
            set
            {
                if (value) throw new InvalidOperationException();
                if(_semaphore != null)
                {
                    _semaphore.Dispose();
                    _semaphore = null;
                    // Copying the delegate to a local means a subscriber removed between the null
                    // check and the call cannot make the call fail.
                    var handler = ConnectionFailed;
                    if (handler != null)
                    {
                        // Exceptions from subscribers are logged and do not reach whoever set
                        // IsOpen.
                        try { handler(this, EventArgs.Empty); }
                        catch (Exception e) { Logger.Error(e); }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same lock, run and release pattern as the other file operations, with the
        /// token only affecting the wait and the start of the task.
        /// </summary>
        public async Task DeleteFile(CancellationToken cancellationToken, DeviceFileSystem fileSystem, string fileName)
        {
            await _semaphore.WaitAsync(cancellationToken);
            try
            {
                await Task.Run(() => _device.DeleteFile(fileSystem, fileName), cancellationToken);
            }
            finally
            {
                _semaphore?.Release();
            }
        }
    }
}
