using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Interface for Modular balances 
    /// </summary>
    public interface IModularBalance : IBalance
    {
        #region SerialNumber
        /// <summary>
        /// Sets the bridge serial number asynchronously
        /// </summary>
        /// <param name="serialNumber">bridge serial number</param>
        /// <param name="cancellationToken">cancellationToken</param>
        Task SetBridgeSerialNumberAsync(string serialNumber, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the bridge serial number asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>bridge serial number</returns>
        Task<string> GetBridgeSerialNumberAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the terminal serial number asynchronously
        /// </summary>
        /// <param name="serialNumber">terminal serial number</param>
        /// <param name="cancellationToken">cancellationToken</param>
        Task SetTerminalSerialNumberAsync(string serialNumber, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the terminal serial number asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the terminal serial number</returns>
        Task<string> GetTerminalSerialNumberAsync(CancellationToken cancellationToken);
        #endregion

        #region ModelDesignation
        /// <summary>
        /// Gets the bridge model designation asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the bridge model designation</returns>
        Task<string> GetBridgeModelDesignationAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the terminal model designation asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the terminal model designation</returns>
        Task<string> GetTerminalModelDesignationAsync(CancellationToken cancellationToken);

        #endregion

        #region Software

        /// <summary>
        /// Gets the bridge software version asynchronously of the balance PRIRONOR-SICSWare
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>The version of the PRIRONOR-Sics</returns>
        Task<string> GetBridgeSoftwareVersionAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the terminal software version asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the software version. It returns an empty string ("") if no Terminal exists.</returns>
        Task<string> GetTerminalSoftwareVersionAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the optional software version asynchronously (User-/Service-Menu)
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the optional software version. It returns an empty string ("") if no Terminal exists.</returns>
        Task<string> GetOptionSoftwareVersionAsync(CancellationToken cancellationToken);
        #endregion

        #region TDNR
        /// <summary>
        /// Gets the bridge TDNR asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the bridge TDNR</returns>
        Task<Tdnr> GetBridgeTdnrAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the terminal TDNR asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the terminal TDNR</returns>
        Task<Tdnr> GetTerminalTdnrAsync(CancellationToken cancellationToken);
        #endregion

        #region System Options

        /// <summary>
        /// Gets a value indicating whether this balance has a dosing system asynchronously
        /// </summary>
        /// <value>
        ///   <c>true</c> if this balance has a dosing system; otherwise, <c>false</c>.
        /// </value>
        Task<bool> IsDosingSystem(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether this balance has auto sampler asynchronously
        /// </summary>
        /// <value>
        ///   <c>true</c> if this balance has auto sampler; otherwise, <c>false</c>.
        /// </value>
        Task<bool> HasAutoSampler(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether this balance has door keys asynchronously
        /// </summary>
        /// <value>
        ///   <c>true</c> if this balance has door keys; otherwise, <c>false</c>.
        /// </value>
        Task<bool> HasDoorKeys(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether this balance is only liquid system asynchronously
        /// Whether the balance uses the INJECT mode module
        /// </summary>
        /// <value>
        ///   <c>true</c> if this balance has a liquid system only; otherwise, <c>false</c>.
        /// </value>
        Task<bool> IsOnlyLiquidSystem(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether this balance has ionizer asynchronously
        /// </summary>
        /// <value>
        ///   <c>true</c> if this balance has ionizer; otherwise, <c>false</c>.
        /// </value>
        Task<bool> HasIonizer(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether this balance has top door asynchronously
        /// </summary>
        /// <value>
        ///   <c>true</c> if this balance has top door; otherwise, <c>false</c>.
        /// </value>
        Task<bool> HasTopDoor(CancellationToken cancellationToken);

        /// <summary>
        /// Gets a value indicating whether this balance has multi-channel-component asynchronously
        /// </summary>
        /// <value>
        ///   <c>true</c> if this balance has multi-channel-component; otherwise, <c>false</c>.
        /// </value>
        Task<bool> HasMultiChannelComponent(CancellationToken cancellationToken);
        #endregion

        #region I28 Selectable applications
        /// <summary>
        /// Returns the SelectableApplications asynchronously
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <param name="param">Value of I30 to wanted select applications</param>
        /// <param name="paramFactory">Value of I30 to wanted selectable applications (factory mode)</param>
        /// <returns>SelectableApplications current value and best possible value.</returns>
        Task<Tuple<int, int>> SelectableApplications(CancellationToken cancellationToken, int param = -1, int paramFactory = -1);

        #endregion
    }
}
