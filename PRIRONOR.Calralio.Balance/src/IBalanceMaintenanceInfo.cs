using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Gets balance maintenance date information from balance
    /// </summary>
    public interface IBalanceMaintenanceInfo
    {

        /// <summary>
        /// Gets the date of the last service
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task<DateTime?> GetLastServiceDate(CancellationToken cancellationToken);

        /// <summary>
        /// Set the date of the last service
        /// </summary>
        /// <param name="date">Date to set</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task SetLastServiceDate(DateTime date, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the date of the next planned service
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task<DateTime?> GetNextServiceDate(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the date of the next planned service
        /// </summary>
        /// <param name="date">Date to set</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task SetNextServiceDate(DateTime date, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the next planned battery change
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task<DateTime?> GetNextBatteryChangeDate(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the next planned battery change
        /// </summary>
        /// <param name="date">Date to set</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task SetNextBatteryChangeDate(DateTime date, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the name of the service technician
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task<string> GetServiceTechnicianName(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the name of the service technician
        /// </summary>
        /// <param name="name">Name of the technician</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task SetServiceTechnicianName(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the service address of the service company
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task<string[]> GetServiceProviderAddress(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the service address of the service company
        /// </summary>
        /// <param name="address">Array of strings holding the address</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns></returns>
        Task SetServiceProviderAddress(string[] address, CancellationToken cancellationToken);
    }
}
