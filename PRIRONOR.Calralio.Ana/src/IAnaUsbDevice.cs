using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Lance.Platform.Services;

namespace PRIRONOR.Calralio.Ana
{
    /// <summary>
    /// An instrument on the LARS connection, as its home screen shows it: model, serial number and the
    /// instrument info, read anew by <see cref="UpdateContentAsync"/>.
    /// </summary>
    public interface IAnaUsbDevice : IDevice
    {
        string BalanceModel { get; }

        string SerialNumber { get; }

        InstrumentInfo InstrumentInfo { get; }

        Task UpdateContentAsync(CancellationToken cancellationToken);
    }
}
