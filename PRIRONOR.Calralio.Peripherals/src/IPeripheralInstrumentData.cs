/*
 * Declares cancellable asynchronous device queries for the instrument type, software version and
 * Tdnr, plus setting the serial number and restarting.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Peripherals
{
    public interface IPeripheralInstrumentData : IDevice
    {
        Task<string> GetInstrumentType(CancellationToken cancellationToken);

        Task<string> GetSwVersion(CancellationToken cancellationToken);

        Task<string> GetTdnr(CancellationToken cancellationToken);

        Task SetSerialNumberAsync(string serialNumber, CancellationToken cancellationToken);

        Task RestartAsync(CancellationToken cancellationToken);
    }
}
