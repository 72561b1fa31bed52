using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// The client that the device's classes get: it sends through the processor of the core's
    /// present SICS connection, so it follows reconnects.
    /// </summary>
    public class SicsClient : ISicsProcessor, ISharedExtension
    {
        private readonly ICore _core;

        public SicsClient(ICore core)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
        }

        public Task ExecuteAsync(SicsCommand command, ExecutionOptions options, CancellationToken cancellationToken)
        {
            return Processor.ExecuteAsync(command, options, cancellationToken);
        }

        public Task UnlockCommandSet(CancellationToken cancellationToken, CommandSet commandSet)
        {
            return Processor.UnlockCommandSet(cancellationToken, commandSet);
        }

        public Task SendEmbeddedLineAsync(SicsCommand command, string line)
        {
            return Processor.SendEmbeddedLineAsync(command, line);
        }

        /// <exception cref="ConnectionRequiredException">The core has no SICS connection.</exception>
        private SicsProcessor Processor
        {
            get
            {
                var connection = _core.Connection as SicsConnection;
                if (connection == null)
                {
                    throw new ConnectionRequiredException();
                }

                return connection.SicsProcessor;
            }
        }
    }
}
