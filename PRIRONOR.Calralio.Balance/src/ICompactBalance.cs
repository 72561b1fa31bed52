using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Interface for Compact balances (MC, MS)
    /// </summary>
    public interface ICompactBalance : IBalance
    {
        /// <summary>
        /// Sets the balance serial number
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        /// <param name="cancellationToken">cancellationToken</param>
        Task SetBalanceSerialNumberAsync(string serialNumber, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the model designation
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the model designation</returns>
        Task<string> GetModelDesignationAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the software version
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the software version</returns>
        Task<string> GetSoftwareVersionAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the TDNR
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the TDNR</returns>
        Task<Tdnr> GetTdnrAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the software version of the bridge (the weigh module's PRIRONOR-Sics)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the bridge software version</returns>
        Task<string> GetBridgeSoftwareVersionAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the CSA correction factor
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the CSA correction factor</returns>
        Task<decimal?> GetCsaCorrectionFactorAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the hardware identification number
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the hardware identification number</returns>
        Task<string> GetHardwareIdentificationNumberAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Saves the min weigh parameters.
        /// </summary>
        /// <param name="firstString">The first string (max 20 chars).</param>
        /// <param name="secondString">The second string (max 30 chars).</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SaveMinWeighParametersAsync(string firstString, string secondString, CancellationToken cancellationToken);

        /// <summary>
        /// Saves the min weigh settings.
        /// </summary>
        /// <param name="smallestNetWeight">The smallest net weight.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task SaveMinWeighSettingsAsync(decimal smallestNetWeight, CancellationToken cancellationToken);
    }
}
