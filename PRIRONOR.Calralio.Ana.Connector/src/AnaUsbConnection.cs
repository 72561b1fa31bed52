using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Lance.Platform.Services;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Ana.Connector
{
    /// <summary>
    /// Represents the communication port to a LARS.
    /// </summary>
    public class AnaUsbConnection : IConnection, IDisposable
    {
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Required to ensure that only one command is send to the device and that the send and receive operations doesn't
        /// mix up.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Initializes a new instance of the <see cref="AnaUsbConnection" /> class.
        /// </summary>
        public AnaUsbConnection(DeviceIdentification deviceIdentification, LarsComClient larsComClient)
        {
            // The heartbeat started below uses both dependencies, so they are checked before it
            // begins.
            if (deviceIdentification == null)
            {
                throw new ArgumentNullException(nameof(deviceIdentification));
            }

            if (larsComClient == null)
            {
                throw new ArgumentNullException(nameof(larsComClient));
            }

            DeviceIdentification = deviceIdentification;
            LarsComClient = larsComClient;

            // Send a command to the device to keep the connection alive
            Task.Run(new Action(HeartbeatTask));
        }

        /// <summary>
        /// Occurs when [connection failed].
        /// </summary>
        public event EventHandler ConnectionFailed;

        public void Dispose()
        {
            _semaphore?.Dispose();
            _semaphore = null;
        }

        private LarsComClient LarsComClient { get; }

        /// <summary>
        /// Gets the instrument information, like the model name and serial number.
        /// </summary>
        /// <remarks>
        /// Only the model name and serial number can be derived from the ANA, other information like software version cannot
        /// be derived.
        /// </remarks>
        public DeviceIdentification DeviceIdentification { get; }

        /// <summary>
        /// Closes the connection to the device;
        /// </summary>
        public async Task CloseAsync(CancellationToken cancellationToken)
        {
            // Close does nothing on a connection that is already closed or disposed.
            if (_semaphore != null)
            {
                var semaphore = _semaphore;
                await semaphore.WaitAsync(cancellationToken);
                try
                {
                    //Close the connection to the device.
                    try
                    {
                        // A failed closeSession is only logged, so stop still runs and the port is
                        // released.
                        await Task.Run(() => LarsComClient.closeSession(), cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }

                    await Task.Run(() =>
                    {
                        LarsComClient.stop();
                    }, cancellationToken);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
                finally
                {
                    semaphore.Release();
                    // This runs after Release because the setter clears the semaphore. Closing
                    // therefore raises ConnectionFailed as well.
                    IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is open.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </value>
        public bool IsOpen
        {
            // A null semaphore is the closed state, so open and closed share one field, and
            // Dispose also makes the connection report itself closed.
            get => _semaphore != null;

            // Only the transition to closed is allowed. It nulls the semaphore, without disposing
            // it so that the calls still waiting on it take it in turn and end, and raises
            // ConnectionFailed once; any later call returns early because the semaphore is
            // already null.
            private set
            {
                if (value)
                {
                    throw new InvalidOperationException();
                }

                if (_semaphore == null)
                {
                    return;
                }

                _semaphore = null;

                // Call the callback
                var handler = ConnectionFailed;
                if (handler != null)
                {
                    try
                    {
                        // An exception thrown by a subscriber is logged and not rethrown, so it
                        // cannot escape into the heartbeat loop or CloseAsync.
                        handler(this, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on its own thread for the life of the connection. Every 5 s it takes the semaphore
        /// and asks for the service state. The first failure marks the connection closed, and the
        /// loop ends; it also ends once the connection is closed or disposed.
        /// </summary>
        private void HeartbeatTask()
        {
            var connected = true;
            try
            {
                while (connected)
                {
                    Thread.Sleep(5000);
                    // The semaphore is null-checked because it may have been cleared by
                    // CloseAsync, Dispose or a failed poll. With no semaphore the connection is
                    // closed, so the loop ends without polling.
                    var semaphore = _semaphore;
                    if (semaphore == null)
                    {
                        break;
                    }
                    semaphore.Wait();
                    try
                    {
                        try
                        {
                            var serviceState = LarsComClient.getServiceState();
                            Logger.Debug("ServiceState: " + serviceState);
                        }
                        catch (Exception ex)
                        {
                            connected = false;
                            IsOpen = false;
                            Logger.Error(ex);
                        }
                    }
                    finally
                    {
                        // The lock is held for 200 ms after each poll, so the next command is not
                        // sent immediately after the device answers.
                        Thread.Sleep(200);
                        // If Dispose disposed the semaphore while held, this can throw
                        // ObjectDisposedException. The outer catch handles that by marking the
                        // connection closed.
                        semaphore.Release();
                    }
                }
            }
            catch (Exception e)
            {
                IsOpen = false;
                Logger.Error(e);
            }

            Logger.Debug("HeartbeatTask ends.");
        }

        /// <summary>
        /// Gets the model name of the instrument.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The model name of the instrument.</returns>
        public async Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            // On a closed connection the semaphore is null, so calling this throws
            // NullReferenceException.
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                // The call to the device is synchronous on the caller's thread; Task.FromResult
                // only wraps the result that is already there.
                return await Task.FromResult(LarsComClient.getInstrumentInfo().instrumentType);

            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Gets the serial number of the instrument.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The serial number of the instrument.</returns>
        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                // This assumes at least one module. An empty module list throws here, whereas
                // FindDeviceAsync treats it as a null serial number.
                return await Task.Run(() => LarsComClient.getInstrumentInfo().modules[0].moduleSerialNumber, cancellationToken);

            }
            finally
            {
                semaphore.Release();
            }
        }


        public async Task<bool> EnterServiceAsync(CancellationToken cancellationToken, string userName)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => LarsComClient.enterService(userName), cancellationToken);
            }
            finally
            {
                semaphore.Release();
            }
        }


        public async Task<bool> LeaveServiceAsync(CancellationToken cancellationToken)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => LarsComClient.leaveService(), cancellationToken);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task<ServiceState> GetServiceStateAsync(CancellationToken cancellationToken)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => LarsComClient.getServiceState(), cancellationToken);
            }
            finally
            {
                // The same 200 ms hold as the heartbeat applies after a service state query,
                // keeping queries spaced apart on the device.
                Thread.Sleep(200);
                semaphore.Release();
            }
        }

        public async Task<string[]> GetListOfReportsAsync(CancellationToken cancellationToken)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => LarsComClient.getListOfReports(), cancellationToken);
            }
            finally
            {
                semaphore.Release();
            }
        }


        public async Task<string> GetPropertyAsync(CancellationToken cancellationToken, string path)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => LarsComClient.getProperty(path), cancellationToken);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task<byte[]> GetFileAsync(CancellationToken cancellationToken, string fileName)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => LarsComClient.getFile(fileName), cancellationToken);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task<InstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken)
        {
            var semaphore = _semaphore;
            await semaphore.WaitAsync(cancellationToken);
            try
            {
                return await Task.Run(() => LarsComClient.getInstrumentInfo(), cancellationToken);
            }
            finally
            {
                semaphore.Release();
            }
        }

    }
}
