/*
 * Represents an open RS-232 link to one identified instrument, using a one-slot SemaphoreSlim as
 * the open flag: the connection counts as open while the semaphore exists. CloseAsync takes the
 * slot, disconnects the shared driver object, then discards the semaphore. Setting IsOpen to false
 * discards the semaphore without disconnecting and raises ConnectionFailed. Once the semaphore is
 * null, closing, disposing or marking failed again does nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using jalraRio;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector
{
    public class JalraRioRs232Connection : IConnection, IDisposable
    {
        #region Class Member Veriables

        private static readonly ILogger Logger = new Logger();

        #endregion Class Member Veriables

        private readonly CJalraRio _jalraRio;

        /// <summary>
        /// Only deviceIdentification is checked; the driver object is stored as given.
        /// </summary>
        public JalraRioRs232Connection(DeviceIdentification deviceIdentification,CJalraRio jalraRio)
        {
            if (deviceIdentification == null)
            {
                throw new ArgumentNullException("deviceIdentification");
            }
            DeviceIdentification = deviceIdentification;


            
            _jalraRio = jalraRio;
            
        }

        public void Dispose()
        {
            _semaphore?.Dispose();
            _semaphore = null;
        }

        public event EventHandler ConnectionFailed;

        public async Task CloseAsync(CancellationToken cancellationToken)
        {
            if (_semaphore == null)
            {
                return;
            }
            // Waits for any other holder of the single slot so the disconnect cannot overlap it; a
            // cancellation throws here before anything is released or disposed.
            await _semaphore.WaitAsync(cancellationToken);
             
            try
            {
                _jalraRio.disconnect();
            }
            catch (Exception e)
            {
                // A failed disconnect is only logged, and the finally block still leaves the
                // connection closed.
                Logger.Error(e);
            }
            finally
            {
                _semaphore?.Release();
                _semaphore?.Dispose();
                _semaphore = null;
            }
        }

        public bool IsOpen {
            get { return _semaphore != null; }
            set
            {
                if (value)
                {
                    // The link cannot be reopened through this property; only false is accepted.
                    throw new InvalidOperationException();
                }
                if (_semaphore == null)
                {
                    return;
                }
                _semaphore.Dispose();
                _semaphore = null;


                // The delegate is copied so a handler removed on another thread between the check
                // and the call cannot lead to a null call; exceptions from handlers are logged,
                // not thrown.
                var handler = ConnectionFailed;
                if (handler != null)
                {
                    try
                    {
                        handler(this, EventArgs.Empty);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception);
                    }
                }
            }
        }

        public DeviceIdentification DeviceIdentification { get; }
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    }
}
