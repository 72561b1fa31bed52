/*
 * Starts the balance terminal's built-in tests over SICS, one method per test, each sending one
 * status command and returning its task, so the caller sees completion, cancellation or the
 * command's exception.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{
    /// <summary>
    /// Used by TerminalTestActivity, which picks the method from a TestItem's type.
    /// </summary>
    public class TerminalTest : ISharedExtension
    {
        private readonly ISicsClient _sicsClient;

        public TerminalTest(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// The test methods differ only in the command name; 300000 ms gives each test up to five
        /// minutes.
        /// </summary>
        public Task RunBrightnessTestAsync(CancellationToken cancellationToken)
        {
            var command = new StatusCommand(_sicsClient, "XU0016");
            command.TimeoutMs = 300000;
            // The task is returned unawaited, so failures surface where the caller awaits it.
            return command.ExecuteAsync(cancellationToken);
        }

        public Task RunTouchAndDisplayTestAsync(CancellationToken cancellationToken)
        {
            var command = new StatusCommand(_sicsClient, "XU0015");
            command.TimeoutMs = 300000;
            return command.ExecuteAsync(cancellationToken);
        }

        public Task RunSoundTestAsync(CancellationToken cancellationToken)
        {
            var command = new StatusCommand(_sicsClient, "XU0017");
            command.TimeoutMs = 300000;
            return command.ExecuteAsync(cancellationToken);
        }

        public Task RunKeyLedTestAsync(CancellationToken cancellationToken)
        {
            var command = new StatusCommand(_sicsClient, "XU0019");
            command.TimeoutMs = 300000;
            return command.ExecuteAsync(cancellationToken);
        }

        public Task RunStatusLightTestAsync(CancellationToken cancellationToken)
        {
            var command = new StatusCommand(_sicsClient, "XU0014");
            command.TimeoutMs = 300000;
            return command.ExecuteAsync(cancellationToken);
        }
    }
}
