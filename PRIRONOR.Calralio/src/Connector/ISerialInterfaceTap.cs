using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Connector
{
    /// <summary>
    /// Implemented by objects which want to be managed by <see cref="ISerialInterfaceTapService"/>.
    /// </summary>
    public interface ISerialInterfaceTap : ISerialInterface
    {
        /// <summary>
        /// Attaches a listener that will receive tap events.
        /// </summary>
        /// <param name="listener"></param>
        void AttachListener(ISerialInterfaceTapListener listener);

        /// <summary>
        /// Detaches a listener that no longer should receive tap events.
        /// </summary>
        /// <param name="listener"></param>
        void DetachListener(ISerialInterfaceTapListener listener);
    }
}
