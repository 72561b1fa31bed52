/*
 * Hosts one named-pipe WCF endpoint and forwards each incoming call to whichever implementation is
 * registered through StartService. OpenHost must succeed before StartService accepts an
 * implementation, and only one can be active until StopService is called with that same object.
 * Calls made while nothing is active fault with "1500". Exceptions thrown while a call starts are
 * rethrown as FaultException carrying their message. CloseHost and Dispose abort the host, after
 * which it can be opened again.
 */
using PRIRONOR.Calralio.DirectConnect.v2;
using PRIRONOR.Calralio.Logging;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DirectConnect.v1;

namespace PRIRONOR.Calralio.Core
{
    /// <summary>
    /// One shared instance handles every call, one at a time, on the synchronization context
    /// captured when the host opens.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = true)]
    public class DirectConnectServiceProxyV2 : IDirectConnectServiceV2, IDirectConnectService, IDirectConnectServerV2, IDisposable
    {
        /// <summary>
        /// Null while the host is closed; OpenHost, CloseHost and StartService all test it.
        /// </summary>
        protected ServiceHost _serviceHost = null;
        /// <summary>
        /// The implementation that receives forwarded calls, or null when none is registered.
        /// </summary>
        private IDirectConnectServiceV2 _activeServiceV2;
        #region Configuration
        private const string BaseUri = "net.pipe://localhost/lars/prod/directconnect/v2";
        #endregion

        #region IHost Members

        public void OpenHost()
        {
            if (_serviceHost != null)
            {
                throw new InvalidOperationException("Host is already open");
            }

            try
            {
                // The host is built around this very object, which matches the single-instance
                // behavior above.
                _serviceHost = new ServiceHost(this, new Uri(BaseUri));
                // Streamed transfer lets large messages pass without being buffered whole.
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { TransferMode = TransferMode.Streamed };

                _serviceHost.AddServiceEndpoint(typeof(IDirectConnectServiceV2), binding, BaseUri);
                // Reuses an existing metadata behavior if one is present, then exposes metadata on
                // a separate mex pipe address below the base.
                var smb = _serviceHost.Description.Behaviors.Find<ServiceMetadataBehavior>() ?? new ServiceMetadataBehavior();
                smb.MetadataExporter.PolicyVersion = PolicyVersion.Policy15;
                _serviceHost.Description.Behaviors.Add(smb);
                _serviceHost.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexNamedPipeBinding(), "net.pipe://localhost/lars/prod/directconnect/v2/mex");
                _serviceHost.Open();
            }
            catch (Exception)
            {
                // Clearing the field lets a later OpenHost try again instead of reporting that the
                // host is already open.
                _serviceHost = null;
                throw;
            }
        }

        public void CloseHost()
        {
            if (_serviceHost != null)
            {
                // Abort drops the host at once without waiting for calls in progress. Any error it
                // raises is ignored, and a second call does nothing.
                try { _serviceHost.Abort(); }
                catch { }
                _serviceHost = null;
            }
        }

        public void Dispose()
        {
            CloseHost();
        }
        #endregion

        /// <summary>
        /// Needs an opened host and no active implementation; a second registration throws rather
        /// than replacing the first.
        /// </summary>
        public void StartService(IDirectConnectServiceV2 service)
        {
            if (_serviceHost == null)
            {
                throw new InvalidOperationException("The service failed to start.");
            }
            if (_activeServiceV2 != null)
            {
                throw new InvalidOperationException("Another service is already active on the interface.");
            }
            _activeServiceV2 = service;
        }

        public void StopService(IDirectConnectServiceV2 service)
        {
            // Only the registered object can unregister itself; passing any other instance leaves
            // the current one active.
            if (service == _activeServiceV2) { _activeServiceV2 = null; }
        }

        /// <summary>
        /// Fault text sent when no implementation is active or, in the V2 methods, when the
        /// forwarded call throws InvalidCastException.
        /// </summary>
        protected const string error1500 = "1500";

        /// <summary>
        /// Throws at once, so a caller inside a service operation sends a fault with the given
        /// text, which is empty by default.
        /// </summary>
        public void SendFaultException(string message = "")
        {
            throw new FaultException(message);
        }

        #region IDirectConnectServiceV2 functions

        public Task<ConnectedDeviceObject> GetConnectedDeviceObject()
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    // The cast reaches the v1 contract's method. A failed cast lands in the
                    // general catch and faults with its own message, not "1500".
                    return ((IDirectConnectService)_activeServiceV2).GetConnectedDeviceObject();
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);
        }
        /// <summary>
        /// Forwards through the v1 contract, like GetConnectedDeviceObject.
        /// </summary>
        public Task<IndicationObject> GetIndicationObject()
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    return ((IDirectConnectService)_activeServiceV2).GetIndicationObject();
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);
        }
        /// <summary>
        /// Virtual, so a subclass can change how this one call is forwarded.
        /// </summary>
        public virtual Task<MiracalMessageReply> GetTestLoadConfiguration(MiracalConfigParam configurationObject)
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    // Only exceptions thrown before the task is returned are converted here; a
                    // task that faults later reaches the caller unchanged.
                    return _activeServiceV2.GetTestLoadConfiguration(configurationObject);
                }
                catch (System.InvalidCastException)
                {
                    // An InvalidCastException from the implementation is reported as "1500", the
                    // same as having no active implementation.
                    throw new FaultException(error1500);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
            {
                throw new FaultException(error1500);
            }
        }

        /// <summary>
        /// Same pattern: "1500" when nothing is active or on InvalidCastException, otherwise a
        /// fault carrying the exception message.
        /// </summary>
        public Task<MiracalMessageReply> GetElectricalConfiguration(MiracalConfigParam configuration)
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    return _activeServiceV2.GetElectricalConfiguration(configuration);
                }
                catch (System.InvalidCastException)
                {
                    throw new FaultException(error1500);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);

        }

        public Task<TestOrderMessageReply> SendTestOrder(TestOrderMessage testOrder)
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    return _activeServiceV2.SendTestOrder(testOrder);
                }
                catch (System.InvalidCastException)
                {
                    throw new FaultException(error1500);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);

        }

        public Task<MiracalMessageReply> DiscardTestOrder(SingleStringParam testOrder)
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    return _activeServiceV2.DiscardTestOrder(testOrder);
                }
                catch (System.InvalidCastException)
                {
                    throw new FaultException(error1500);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);

        }

        public Task<MiracalMessageReply> GetTestResults(MiracalTestResultMessageInput inputParam)
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    return _activeServiceV2.GetTestResults(inputParam);
                }
                catch (System.InvalidCastException)
                {
                    throw new FaultException(error1500);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);

        }

        /// <summary>
        /// Faults with "1500" when nothing is registered, so a running host without an active
        /// implementation still fails the ping.
        /// </summary>
        public Task<PingReplyObject> Ping()
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    return _activeServiceV2.Ping();
                }
                catch (System.InvalidCastException)
                {
                    throw new FaultException(error1500);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);
        }

        /// <summary>
        /// The extended test order goes through the same checks and conversions as SendTestOrder.
        /// </summary>
        public Task<TestOrderMessageReply> SendTestOrderEx(TestOrderMessageEx testOrder)
        {
            if (_activeServiceV2 != null)
            {
                try
                {
                    return _activeServiceV2.SendTestOrderEx(testOrder);
                }
                catch (System.InvalidCastException)
                {
                    throw new FaultException(error1500);
                }
                catch (Exception ex)
                {
                    throw new FaultException(ex.Message);
                }
            }
            else
                throw new FaultException(error1500);

        }

        #endregion

    }
}
