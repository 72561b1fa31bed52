using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Gets and sets information about draft shield doors
    /// </summary>
    public interface IDraftShieldDoors
    {
        /// <summary>
        /// Gets the draft shield door arrangement
        /// </summary>
        DraftShieldDoorArrangement DraftShieldDoorArrangement { get; }

        /// <summary>
        /// Gets the support options of opening doors to a certain width
        /// </summary>
        OpeningWidthOptions OpeningWidthOptions { get; }

        /// <summary>
        /// Gets the state (opened or closed) of a specific door async
        /// </summary>
        /// <param name="door">door to ask</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the door state</returns>
        Task<DraftShieldDoorsState> GetState(DraftShieldDoor door, CancellationToken cancellationToken);

        /// <summary>
        /// Opens a specific door async
        /// </summary>
        /// <param name="door">door to open</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns></returns>
        Task Open(DraftShieldDoor door, CancellationToken cancellationToken);

        /// <summary>
        /// Closes a specific door async
        /// </summary>
        /// <param name="door">door to close</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns></returns>
        Task Close(DraftShieldDoor door, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the currently set opening width percent of the doors async
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>the currenty opening width percent</returns>
        Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken);

        /// <summary>
        /// Sets the opening width percent of the doors async
        /// </summary>
        /// <param name="percent">wanted opening width percent in %</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns></returns>
        Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken);

        /// <summary>
        /// Determines whether the doors can be opened individually
        /// </summary>
        /// <returns>true if door can be opened individually otherwise false.</returns>
        bool CanOpenDoorsIndividually { get; }
    }
}
