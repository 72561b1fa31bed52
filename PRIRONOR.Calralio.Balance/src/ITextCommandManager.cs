using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Interface for the Text commands
    /// </summary>
    public interface ITextCommandManager
    {
        /// <summary>
        /// Loads the command list.
        /// </summary>
        /// <param name="commandList">The command list.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The number of executable SICS commands given as input. Delta to the List given as input is the waste.</returns>
        Task<int> LoadCommandListAsync(List<string> commandList, CancellationToken cancellationToken);

        /// <summary>
        /// Loads the single command.
        /// </summary>
        /// <param name="singleCommand">The single command.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task.</returns>
        Task LoadSingleCommandAsync(string singleCommand, CancellationToken cancellationToken);
    }
}
