// Stands in for the DSM server: hosts the ARM service of a store on this machine over WCF (basic HTTP).
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace DsmServer
{
    public sealed class DsmServerHost : IDisposable
    {
        private readonly ServiceHost _host;

        public DsmServerHost(DsmStore store, Uri address)
        {
            _host = new ServiceHost(new ArmService(store), address);
            _host.AddServiceEndpoint(typeof(IArmService), new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, "");
            _host.Description.Behaviors.Add(new DroppedResponses());
            _host.Open();
        }

        public void Dispose()
        {
            _host.Close();
        }

        /// <summary>
        /// A reply whose HTTP response is already gone (its client aborted, the host closing) is dropped: Mono's
        /// dispatcher would otherwise try the reply once more on its listener thread and end the process.
        /// </summary>
        private sealed class DroppedResponses : IServiceBehavior, IErrorHandler
        {
            public bool HandleError(Exception error) => error is ObjectDisposedException;

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
            }

            public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
            {
            }

            public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
            {
                foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                {
                    dispatcher.ErrorHandlers.Add(this);
                }
            }

            public void Validate(ServiceDescription description, ServiceHostBase host)
            {
            }
        }
    }
}
