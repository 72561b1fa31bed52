/*
 * Defines version two of the direct-connect WCF contract and a server that starts and stops
 * services of it. The contract inherits the version-one operations and adds asynchronous calls for
 * configurations, test orders, test results and ping.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.DirectConnect.v2
{
    /// <summary>
    /// Has no ServiceContract attribute, so WCF does not expose it.
    /// </summary>
    public interface IDirectConnectServerV2
    {
        void StartService(IDirectConnectServiceV2 service);
        void StopService(IDirectConnectServiceV2 service);
        /// <summary>
        /// message defaults to an empty string when omitted.
        /// </summary>
        void SendFaultException(string message = "");
    }

    [ServiceContract]
    public interface IDirectConnectServiceV2 : DirectConnect.v1.IDirectConnectService
    {
        [OperationContract]
        Task<MiracalMessageReply> GetTestLoadConfiguration(MiracalConfigParam configurationObject);

        [OperationContract]
        Task<MiracalMessageReply> GetElectricalConfiguration(MiracalConfigParam configurationObject);

        [OperationContract]
        Task<TestOrderMessageReply> SendTestOrder(TestOrderMessage testOrder);

        [OperationContract]
        Task<MiracalMessageReply> DiscardTestOrder(SingleStringParam stringParam);

        [OperationContract]
        Task<MiracalMessageReply> GetTestResults(MiracalTestResultMessageInput inputParam);

        [OperationContract]
        Task<PingReplyObject> Ping();

        [OperationContract]
        Task<TestOrderMessageReply> SendTestOrderEx(TestOrderMessageEx testOrder);

    }
}
