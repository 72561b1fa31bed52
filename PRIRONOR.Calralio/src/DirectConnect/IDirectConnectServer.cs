namespace PRIRONOR.Calralio.DirectConnect
{
    /// <summary>
    /// Lets the requesting party start and end a direct connect service
    /// and send faults when such an operation is abnormal.
    /// </summary>
    public interface IDirectConnectServer
    {
        /// <summary>
        /// Takes the versioned v1 service contract, so implementations are bound to that contract
        /// version.
        /// </summary>
        void StartService(DirectConnect.v1.IDirectConnectService service);

        void StopService(DirectConnect.v1.IDirectConnectService service);

        /// <summary>
        /// An omitted message defaults to the empty string, so callers can report a fault without
        /// text.
        /// </summary>
        void SendFaultException(string message = "");
    }
}
