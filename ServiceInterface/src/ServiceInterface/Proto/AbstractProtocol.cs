namespace ServiceInterface.Proto
{
    using System;
    using System.Collections.Generic;

    using Evteto;

    /// <summary>
    /// Timeouts are in milliseconds and are passed to Process as its read timeout.
    /// </summary>
    public class ProtocolConfiguration
    {
        public int ReadTimeOut_ShortCall { get; set; } = 2000;

        public int ReadTimeOut_LongCall { get; set; } = 20000;
    }

    public abstract class AbstractProtocol
        : ObservableObject,
          IDisposable
    {
        /// <summary>
        /// Establishes a communication channel with the device.
        /// This function is supposed to be called in a worker thread.
        /// </summary>       
        public abstract void Startup();

        /// <summary>
        /// Closes an existing communication channel with the device.
        /// This function is supposed to be called in a worker thread.
        /// </summary>  
        public abstract void Shutdown();

        /// <summary>
        /// Gets the current connection state of a protocol instance
        /// </summary>       
        public abstract EConnectionState ConnectionState { get; }
                      
        /// <summary>
        /// Raises the notification event, or queues the notification when no handler is registered.
        /// </summary>
        /// <param name="notification">
        /// The notification received from the device.
        /// </param>
        public void InvokeNotification(MNotification notification)
        {
            // This is the nested NotificationEventArgs carrying the raw MNotification. Inside this
            // class it hides the namespace-level type with Type and Text.
            var args = new NotificationEventArgs
            {
                Notification = notification
            };

            // The handler is read once into a local so the null check and the call use the same
            // delegate.
            var eventHandler = NotificationReceived;
            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
            else
            {
                // With no subscriber yet, notifications are kept until ProcessPendingNotification;
                // the queue has no size limit.
                _pendingNotifications.Add(args);
            }
        }

        /// <summary>
        /// Delivers the queued notifications to the registered handlers and clears the queue.
        /// </summary>
        public void ProcessPendingNotification()
        {
            // The queue is a plain list with no lock, so this must not run concurrently with
            // InvokeNotification. Queued items go to every current subscriber.
            var eventHandler = NotificationReceived;

            foreach (var e in _pendingNotifications)
            {
                if (eventHandler != null)
                {
                    eventHandler(this, e);
                }
            }

            // The queue is cleared even when no handler exists, so those notifications are
            // dropped.
            _pendingNotifications.Clear();
        }

        public void InvokeConnectionClosed(Exception e)
        {
            var args = new ConnectionClosedEventArgs()
            {
                Exception = e
            };

            ConnectionClosed?.Invoke(this, args);            
        }

        public void InvokeDownloadEvent(string filename, DownloadState state, long size)
        {
            var args = new DownloadEventArgs()
            {
                Filename = filename,
                State = state,
                Size = size
            };

            DownloadEventHandler?.Invoke(this, args);
        }

        /// <summary>
        /// Sends the specified request and waits for a response from the device.
        /// </summary>
        /// <param name="request">
        /// The request to be sent to the device.
        /// </param>
        /// <param name="readTimeout">
        /// The timout value (in milli seconds) how long a response from the device may take.
        /// </param>
        /// <returns>
        /// The response received from the device.
        /// </returns>

        public abstract MResponse Process(MRequest request, int readTimeout);

        public event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;

        public event EventHandler<NotificationEventArgs> NotificationReceived;

        public event EventHandler<DownloadEventArgs> DownloadEventHandler;             

        /// <summary>
        /// Read on every call, so later changes to the configuration object passed in take effect.
        /// </summary>
        public int ReadTimeOut_ShortCall => _configuration.ReadTimeOut_ShortCall;

        public int ReadTimeOut_LongCall => _configuration.ReadTimeOut_LongCall;

        public AbstractProtocol(ProtocolConfiguration configuration)
        {
            // A null configuration keeps the default timeouts.
            if (configuration != null)
            {
                _configuration = configuration;
            }
        }

        public enum EConnectionState
        {
            /// <summary>
            /// The protocol is not yet enabled for communication with the device.
            /// </summary>
            kDisabled,

            /// <summary>
            /// The protocol is enabled for communiation with the device.
            /// </summary>
            kEnabled,

            /// <summary>
            /// The protocol is connected with the device and ready to exchange data.
            /// </summary>
            kConnected
        }

        public class ConnectionClosedEventArgs : EventArgs
        {
            public Exception Exception { get; internal set; }
        }

        public class NotificationEventArgs : EventArgs
        {
            public MNotification Notification { get; internal set; }
        }

        public abstract void Dispose();

        /// <summary>
        ///  The current protocol configuration (timeout values).
        /// </summary>       
        private ProtocolConfiguration _configuration = new ProtocolConfiguration();

        /// <summary>
        ///  The list of unprocessed notifications.
        /// </summary>       
        private readonly IList<NotificationEventArgs> _pendingNotifications = new List<NotificationEventArgs>();
    }
}
