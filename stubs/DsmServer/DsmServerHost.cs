// Stands in for the DSM server: hosts the ARM service of a store on this machine over WCF (basic HTTP).
using System;
using System.ServiceModel;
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
            _host.Open();
        }

        public void Dispose()
        {
            _host.Close();
        }
    }
}
