/*
 * Runs the SICS C3 command as a status command with a five-minute timeout and records the outcome
 * in Result: Done after it completes, Error when it throws, with the exception passed on to the
 * caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class InternalStandardAdjustment : IInternalStandardAdjustment, IUniqueExtension
    {
        public ExecutorResult Result { get; private set; }

        private readonly ISicsClient _sicsClient;

        public InternalStandardAdjustment(ISicsClient sicsClient)
        {
            _sicsClient = sicsClient;
        }

        public async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                var cmd = new StatusCommand(_sicsClient, "C3");
                cmd.TimeoutMs = 300000; // 5 min

                await cmd.ExecuteAsync(cancellationToken, true);
                Result = ExecutorResult.Done;
            }
            catch (Exception)
            {
                Result = ExecutorResult.Error;
                // Rethrowing keeps cancellation and device errors visible to the caller after
                // Result is set.
                throw;
            }
        }
    }
}
