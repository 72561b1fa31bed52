using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Connector
{
    /// <summary>
    /// Represents a serial interface tap listener that receives 'tap' events.
    /// </summary>
    public interface ISerialInterfaceTapListener
    {
        /// <summary>
        /// Only the first length bytes of buffer are valid; the buffer can be larger.
        /// </summary>
        void OnReceive(byte[] buffer, int length);
        /// <summary>
        /// Only the first length bytes of buffer were sent.
        /// </summary>
        void OnTransmit(byte[] buffer, int length);
    }
}
