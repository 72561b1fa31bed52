/*
 * Adds StartAsync, which stores the derived RunAsync as CurrentTask using the current token, so
 * CancelAsync can cancel it and wait for it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Activity
{
    public abstract class StartableActivity : BaseActivity
    {
        public async Task StartAsync()
        {
            CurrentTask = RunAsync(CancellationTokenSource.Token);
            await CurrentTask;
        }

        protected abstract Task RunAsync(CancellationToken cancellationToken);


        public override abstract string Name { get; }
    }
}
