using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Ana.pHMeter
{
    /// <summary>
    /// The pH meter's identity and service dates as its home screen and inspection read and write them:
    /// the properties hold what <see cref="UpdateContentAsync"/> read last.
    /// </summary>
    public interface IpHMeterDevice
    {
        string BalanceModel { get; }

        string SerialNumber { get; }

        string ClusterID { get; }

        DateTime? LastServiceDate { get; }

        DateTime? NextServiceDate { get; }

        pHMeterInstrumentInfo InstrumentInfo { get; }

        Task UpdateContentAsync(CancellationToken cancellationToken);

        Task<string> GetSerialNumberAsync(CancellationToken cancellationToken);

        Task SetSerialNumberAsync(string serialNumber, CancellationToken cancellationToken);

        Task<DateTime?> GetNextServiceAsync(CancellationToken cancellationToken);

        Task SetLastServiceDate(DateTime date, CancellationToken cancellationToken);

        Task SetNextServiceDate(DateTime date, CancellationToken cancellationToken);
    }
}
