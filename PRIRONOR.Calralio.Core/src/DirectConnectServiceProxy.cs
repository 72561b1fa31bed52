/*
 * Hosts this object as a single WCF service on a local named pipe and forwards each
 * IDirectConnectService call to whichever implementation is currently registered. OpenHost must
 * succeed before StartService, which accepts one active service at a time; StopService clears it
 * only for that same instance. Forwarded calls turn exceptions from the active service into
 * FaultException with the original message, and raise FaultException "1500" when no service is
 * registered.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DirectConnect.v1;

namespace PRIRONOR.Calralio.Core
{
    /// <summary>
    /// Passing an existing instance to ServiceHost requires InstanceContextMode.Single, so every
    /// client shares this one object and its _activeService; ConcurrencyMode.Single handles one
    /// call at a time.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single,
                     InstanceContextMode = InstanceContextMode.Single,
                     UseSynchronizationContext = true)]
    public class DirectConnectServiceProxy : IDirectConnectService, IDirectConnectServer, IDisposable
    {
        private const string BaseUri = "net.pipe://localhost/lars/prod/directconnect/v1";
        protected ServiceHost _serviceHost;
        protected IDirectConnectService _activeService;

        /// <summary>
        /// Fault message sent to clients when a call arrives while no service is registered.
        /// </summary>
        protected const string error1500 = "1500";

        public virtual void OpenHost()
        {
            if (_serviceHost != null)
            {
                throw new InvalidOperationException("Host is already open");
            }

            try
            {
                // Hosting `this` means the endpoint's calls land on this proxy's own interface
                // methods.
                _serviceHost = new ServiceHost(this, new[]{ new Uri(BaseUri) });

                var namedPipeBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

                _serviceHost.AddServiceEndpoint(typeof(PRIRONOR.Calralio.DirectConnect.v1.IDirectConnectService), namedPipeBinding, BaseUri);

                // An existing metadata behavior is reused if the host already has one; otherwise a
                // new one is created for the metadata exchange endpoint added below.
                var metadataBehavior = _serviceHost.Description.Behaviors.Find<ServiceMetadataBehavior>() ?? new ServiceMetadataBehavior();

                metadataBehavior.MetadataExporter.PolicyVersion = PolicyVersion.Policy15;

                _serviceHost.Description.Behaviors.Add(metadataBehavior);

                _serviceHost.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexNamedPipeBinding(), $"{BaseUri}/mex");
                _serviceHost.Open();
            }
            
            catch (Exception )
            {
                // Clearing the field after a failed open lets a later OpenHost call try again
                // rather than hit the "already open" check.
                _serviceHost = null;
                throw;
            }
        }

        public void CloseHost()
        {
            if (_serviceHost != null)
            {
                try
                {
                    _serviceHost.Abort(); // The client might have gone away without terminating a socket
                    // so we have to abort rather than close 
                }
                catch
                {
                    // ignored
                }

                // Clearing the field lets OpenHost be called again and makes later StartService
                // calls fail.
                _serviceHost = null;
            }
        }

        public void Dispose()
        {
            CloseHost();
        }

        public void StartService(IDirectConnectService service)
        {
            if (_serviceHost == null)
            {
                throw new InvalidOperationException("The service failed to start.");
            }
            
            if (_activeService != null)
            {
                throw new InvalidOperationException("Another service is already active on the interface.");
            }
            _activeService = service;
        }

        public void StopService(IDirectConnectService service)
        {
            // Comparing references means a stop from a service that is not the active one leaves
            // the active service in place.
            if (service == _activeService)
            {
                _activeService = null;
            }
        }

        public void SendFaultException(string message = "")
        {
            throw new FaultException(message);
        }

        public Task<ConnectedDeviceObject> GetConnectedDeviceObject()
        {
            Task<ConnectedDeviceObject> results;

            if (_activeService != null)
            {
                try
                {
                    // Only exceptions thrown while the call starts are converted here; a task that
                    // faults later reaches the caller unchanged.
                    results = _activeService.GetConnectedDeviceObject();
                }
                catch(Exception e)
                {
                    throw new FaultException(e.Message);
                }
            }
            else
            {
                throw new FaultException(error1500);
            }
            return results;
        }

        public Task<IndicationObject> GetIndicationObject()
        {
            Task<IndicationObject> results;

            if (_activeService != null)
            {
                try
                {
                    results = _activeService.GetIndicationObject();
                }
                catch(Exception e)
                {
                    throw new FaultException(e.Message);
                }
            }
            else
            {
                throw new FaultException(error1500);
            }
            return results;
        }
    }
}
