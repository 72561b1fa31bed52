using System.Collections.ObjectModel;
using PRIRONOR.Calralio.DeviceInfo;

namespace PRIRONOR.Calralio.Connector
{
    /// <summary>
    /// Represents a service which exposes the serial interface taps managed by PRIRONOR.Calralio.
    /// </summary>
    public interface ISerialInterfaceTapService
    {
        /// <summary>
        /// Gets a collection of taps managed by PRIRONOR.Calralio.
        /// </summary>
        ObservableCollection<ISerialInterfaceTap> Taps { get; }

        /// <summary>
        /// Creates a new tap for an input serial interface.
        /// </summary>
        ISerialInterface CreateTappedProxy(ISerialInterface serialInterface);
    }
}
