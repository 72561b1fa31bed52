/*
 * Runs five device test routines, each by sending one status command through the SICS client
 * passed in at construction. Each public method builds a new StatusCommand with a fixed command
 * string and a 300000 ms (five-minute) timeout. It then returns the task from executing that
 * command, so completion, cancellation and any command exception all reach the caller through that
 * task.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest
{
    public class TerminalTest : ISharedExtension
    {
        /// <summary>
        /// This client is shared by every command built here and is never replaced after
        /// construction.
        /// </summary>
        private readonly ISicsClient _sicsClient;

        public TerminalTest(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public Task RunBacklightTestAsync(CancellationToken cancellationToken)
        {
            // A fresh command object is made on each call, so repeated calls share only the
            // client, not command state.
            SicsCommand cmd = new StatusCommand(_sicsClient, "XU0016")
            {
                TimeoutMs = 300000
            };
            // Nothing is awaited here; exceptions such as syntax or command-failed errors surface
            // when the caller awaits the returned task.
            return cmd.ExecuteAsync(cancellationToken, true, false);
        }

        public Task RunScreenTestAsync(CancellationToken cancellationToken)
        {
            SicsCommand cmd = new StatusCommand(_sicsClient, "XU0015")
            {
                TimeoutMs = 300000
            };
            return cmd.ExecuteAsync(cancellationToken, true, false);
        }

        public Task RunBuzzerTestAsync(CancellationToken cancellationToken)
        {
            SicsCommand cmd = new StatusCommand(_sicsClient, "XU0017")
            {
                TimeoutMs = 300000
            };
            return cmd.ExecuteAsync(cancellationToken, true, false);

        }

        public Task RunMassStorageDeviceAsync(CancellationToken cancellationToken)
        {
            SicsCommand cmd = new StatusCommand(_sicsClient, "XU1007")
            {
                TimeoutMs = 300000
            };
            return cmd.ExecuteAsync(cancellationToken, true, false);

        }

        public Task RunTouchAdjustmentAsync(CancellationToken cancellationToken)
        {
            SicsCommand cmd = new StatusCommand(_sicsClient, "XU0001")
            {
                TimeoutMs = 300000
            };
            return cmd.ExecuteAsync(cancellationToken, true, false);

        }
    }
}
