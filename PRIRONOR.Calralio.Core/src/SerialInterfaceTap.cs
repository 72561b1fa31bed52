/*
 * Wraps a serial interface and passes open, close, read, write and dispose straight to it. It also
 * reports each read and write to any attached listeners. The listener list is shared between
 * threads and guarded by one lock. Each notification works on a copy of the list, so callbacks run
 * outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Core
{
    public class SerialInterfaceTap : ISerialInterfaceTap
    {
        private static readonly ILogger Logger = new Logger();
        private readonly ISerialInterface _serialInterface;

        public string Name { get { return _serialInterface.Name; } }
        public bool IsOpen { get { return _serialInterface.IsOpen; } }

        private readonly IList<ISerialInterfaceTapListener> _listeners = new List<ISerialInterfaceTapListener>();
        private readonly object _lock = new object();

        public SerialInterfaceTap(ISerialInterface serialInterface)
        {
            if (serialInterface == null) { throw new ArgumentNullException("serialInterface"); }

            _serialInterface = serialInterface;
        }

        public Task Open()
        {
            return _serialInterface.Open();
        }

        public Task Close()
        {
            return _serialInterface.Close();
        }

        /// <summary>
        /// Listeners hear about the read only after it returns, and they get the count the inner
        /// read gave. Bytes beyond that count in the buffer are not new data.
        /// </summary>
        public int Read(byte[] buffer)
        {
            int result = _serialInterface.Read(buffer);

            ISerialInterfaceTapListener[] listenersCopy;
            lock (_lock)
            {
                // Copying under the lock means a listener attached or detached during a callback
                // does not change the loop that is running.
                listenersCopy = _listeners.ToArray();
            }
            foreach (ISerialInterfaceTapListener listener in listenersCopy)
            {
                try
                {
                    listener.OnReceive(buffer, result);
                }
                catch (Exception ex)
                {
                    // A throwing listener is logged and skipped. The other listeners still run,
                    // and the read result is still returned.
                    Logger.Error(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Listeners are told about the whole buffer before the write begins, so they see it even
        /// if the write then fails.
        /// </summary>
        public Task WriteAsync(byte[] buffer, object options)
        {
            ISerialInterfaceTapListener[] listenersCopy;
            lock (_lock)
            {
                listenersCopy = _listeners.ToArray();
            }
            foreach (ISerialInterfaceTapListener listener in listenersCopy)
            {
                try
                {
                    listener.OnTransmit(buffer, buffer.Length);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            return _serialInterface.WriteAsync(buffer, options);
        }

        public void AttachListener(ISerialInterfaceTapListener listener)
        {
            lock (_lock)
            {
                _listeners.Add(listener);
            }
        }

        public void DetachListener(ISerialInterfaceTapListener listener)
        {
            lock (_lock)
            {
                _listeners.Remove(listener);
            }
        }

        /// <summary>
        /// Disposes the wrapped interface; the listener list is left as it is.
        /// </summary>
        public void Dispose()
        {
            _serialInterface.Dispose();
        }
    }
}
