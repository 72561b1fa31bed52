using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// The line to a SICS balance that the commands are sent through.
    /// </summary>
    public interface ISicsClient
    {
        /// <summary>
        /// Sends the command's line and hands each answer line to the command until it has
        /// finished.
        /// </summary>
        Task ExecuteAsync(SicsCommand command, ExecutionOptions options, CancellationToken cancellationToken);

        /// <summary>
        /// Unlocks a locked command set of the balance with its unlock command.
        /// </summary>
        Task UnlockCommandSet(CancellationToken cancellationToken, CommandSet commandSet);
    }

    /// <summary>
    /// The processor side of the line, for commands that send more lines while they run.
    /// </summary>
    public interface ISicsProcessor : ISicsClient
    {
        /// <summary>
        /// Sends a line inside the running command, e.g. the "continue" step of an adjustment; a command
        /// that has ended is run again with the line.
        /// </summary>
        Task SendEmbeddedLineAsync(SicsCommand command, string line);
    }
}
