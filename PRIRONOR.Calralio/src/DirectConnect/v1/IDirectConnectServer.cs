/*
 * Declares a server contract to start or stop a supplied service and to send a fault.
 */
using Microsoft.Win32;
using System.Management;
using Prism.Interactivity.InteractionRequest;
using System.ServiceModel;

namespace PRIRONOR.Calralio.DirectConnect.v1
{
    public interface IDirectConnectServer
    {
        void StartService(IDirectConnectService service);

        void StopService(IDirectConnectService service);

        /// <summary>
        /// Callers may omit the message, which then defaults to an empty string.
        /// </summary>
        void SendFaultException(string message = "");
    }

}
