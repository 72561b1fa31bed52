using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Block7 setting implementation for XP Intelligent Controls 1700 System.
    /// </summary>
    public interface IXp1700Command
    {
        /// <summary>
        /// Setting for the Intelligent Control 1700 cable.
        /// </summary>
        int Block7Setting { get; }

        /// <summary>
        /// I30 70 10 11 :
        /// Gets the value for Block7, asynchronously.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<int> GetXp1700Setting(CancellationToken cancellationToken);

        /// <summary>
        /// I30 7 10 52 :
        /// Gets the Block 7 setting from the balance.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        Task GetXp1700SettingBlock7(CancellationToken cancellationToken);
    }
}
