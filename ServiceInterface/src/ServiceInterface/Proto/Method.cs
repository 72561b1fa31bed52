/*
 * Tracks one method run on the device by its numeric handle. Each query or command wraps the
 * handle in an MRequest and sends it through the shared protocol with the long read timeout. It
 * throws InvalidOperationException when the device reports no success and converts device enums to
 * the public ones. State changes also arrive unprompted: the constructor subscribes to protocol
 * notifications, keeps only method-state notifications carrying this handle and re-raises them as
 * StateChanged. After a successful Cleanup that subscription is gone, so no further StateChanged
 * events are raised.
 */
namespace ServiceInterface.Proto
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evteto;

    internal class Method : IMethod
    {
        public Method(AbstractProtocol protocol, uint handle)
        {            
            _protocol = protocol;
            _handle = handle;

            // Once this subscription exists, the protocol has a listener and passes notifications
            // here instead of queuing them. This object then raises StateChanged only to handlers
            // already registered.
            _protocol.NotificationReceived += _protocol_NotificationReceived;
        }

        /// <summary>
        /// Flushes notifications the protocol queued while it had no listener, for example before
        /// this object was constructed. They go to every protocol listener, and this instance
        /// passes on only those matching its handle.
        /// </summary>
        public void RegisterEventHandler(EventHandler<MethodStateEventArgs> handler)
        {
            StateChanged += handler;

            _protocol.ProcessPendingNotification();
        }


        public void DeregisterEventHandler(EventHandler<MethodStateEventArgs> handler)
        {
            StateChanged -= handler;
        }


        private event EventHandler<MethodStateEventArgs> StateChanged;


        /// <summary>
        /// Notifications of other payload kinds or other handles are ignored, so several Method
        /// instances can share one protocol. An unknown state value makes ConvertMethodState throw
        /// here, inside the protocol's notification dispatch.
        /// </summary>
        private void _protocol_NotificationReceived(object sender, AbstractProtocol.NotificationEventArgs e)
        {
            if (e.Notification.PayloadCase == MNotification.PayloadOneofCase.Methodstate
                && e.Notification.Methodstate.Handle == _handle)
            {
                _log.Debug("e.Notification.Methodstate.State " + e.Notification.Methodstate.State);
                StateChanged?.Invoke(
                    this,
                    new MethodStateEventArgs
                    {
                        State = ConvertMethodState(e.Notification.Methodstate.State)
                    });
            }
        }


        public MethodState GetState()
        {
            _log.Debug("GetState");

            var request = new MRequest()
            {
                Getmethodstaterequest = new MGetMethodStateRequest()
                {
                    Handle = _handle
                }
            };


            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            var methodState = response.Getmethodstateresponse;

            if (!methodState.Success)
            {
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
            }

            return ConvertMethodState(methodState.State);
        }
        
        /// <summary>
        /// Maps each of the four known device states one to one; any other value throws
        /// ArgumentOutOfRangeException rather than returning a default.
        /// </summary>
        private MethodState ConvertMethodState(EMethodState methodState)
        {
            switch (methodState)
            {
                case EMethodState.KNull:
                    return MethodState.Null;

                case EMethodState.KEnabled:
                    return MethodState.Enabled;

                case EMethodState.KRunning:
                    return MethodState.Running;

                case EMethodState.KDone:
                    return MethodState.Done;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        public MethodError GetError()
        {
            _log.Debug("GetError");

            var request = new MRequest()
            {
                Getmethoderrorequest = new MGetMethodErrorRequest()
                {
                    Handle = _handle
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            var methodError = response.Getmethoderrorresponse;

            if (!methodError.Success)
            {
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
            }

            return ConvertMethodError(methodError.Error);
        }

        /// <summary>
        /// Only KNoError and KAborded are mapped; any other device error code throws
        /// ArgumentOutOfRangeException instead of being reported.
        /// </summary>
        private MethodError ConvertMethodError(EMethodError methodErrro)
        {
            switch (methodErrro)
            {
                case EMethodError.KNoError:
                    return MethodError.NoError;
                case EMethodError.KAborded:
                    return MethodError.Aborded;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public string GetProgress()
        {
            _log.Debug("GetProgress");

            var request = new MRequest()
            {
                Getmethodprogressrequest = new MGetMethodProgressRequest()
                {
                    Handle = _handle
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            var methodProgress = response.Getmethodprogressresponse;

            if (!methodProgress.Success)
            {
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
            }

            return methodProgress.Message;
        }

        public void Cancel()
        {
            _log.Debug("Cancel");

            var request = new MRequest()
            {
                Cancelmethodrequest = new MCancelMethodRequest()
                {
                    Handle = _handle
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            var methodCancel = response.Cancelmethodresponse;

            if (!methodCancel.Success)
            {
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
            }
        }

        public IEnumerable<IMethodResult> GetResults()
        {
            _log.Debug("GetResults");

            var request = new MRequest()
            {
                Getmethodresultsrequest = new MGetMethodResultsRequest() { Handle = _handle }
            };
                
            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            var methodResults = response.Getmethodresultsresponse;

            if (!methodResults.Success)
            {
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
            }

            // Each returned string becomes a MethodResult holding it as FileName. ToList builds
            // the list now, so enumerating it later does not re-read the response.
            return methodResults.Results.Select(result => new MethodResult(result)).ToList();
        }

        public void Cleanup()
        {
            _log.Debug("Cleanup");

            var request = new MRequest()
            {
                Cleanupmethodrequest = new MCleanupMethodRequest()
                {
                    Handle = _handle
                }
            };

            var response = _protocol.Process(request, _protocol.ReadTimeOut_LongCall);

            var methodCleanup  = response.Cleanupmethodresponse;

            if (!methodCleanup.Success)
            {
                throw new InvalidOperationException(Properties.Text.OperationFailedOnDevice);
            }


            // Detached only after the device confirms cleanup. When Success is false, the
            // exception leaves the subscription in place, and state notifications for this handle
            // keep being raised.
            _protocol.NotificationReceived -= _protocol_NotificationReceived;
        }

        private readonly AbstractProtocol _protocol;
        private readonly uint _handle;
        /// <summary>
        /// Evaluated during construction, where GetCurrentMethod is the constructor, so
        /// DeclaringType is Method. The logger is fetched once per instance from whatever provider
        /// LogManager holds at that moment.
        /// </summary>
        private readonly ILogger _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
