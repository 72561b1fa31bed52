using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow
{
    /// <summary>
    /// LoadDataActivity represents the Activity view for the load data procedure
    /// </summary>
    /// <seealso cref="WorkflowExecutableActivity" />
    public class LoadDataActivity : WorkflowExecutableActivity
    {
        /// <summary>
        /// Read on initialization to require a connected, initialized balance.
        /// </summary>
        private readonly ICore _core;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadDataActivity"/> class.
        /// </summary>
        /// <param name="executable">The executable.</param>
        /// <param name="core">The core.</param>
        public LoadDataActivity(LoadDataExecutable executable, ICore core)
            : base(executable)
        {
            // Kept as the concrete type so the view model can read CanFinish without casting.
            LoadDataExecutable = executable;
            _core = core;
        }

        /// <summary>
        /// Gets the executable.
        /// </summary>
        /// <value>
        /// The executable.
        /// </value>
        public LoadDataExecutable LoadDataExecutable { get; }

        /// <summary>
        /// Called when the view and view model is to be initialized.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <exception cref="ConnectionRequiredException">When the core is not connected</exception>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The connection is checked before base initialization, so nothing in the base runs
            // while the balance is disconnected or uninitialized.
            if (_core.CoreState != CoreState.ConnectedBalanceInitialized)
                throw new ConnectionRequiredException();

            await base.OnInitializeAsync(cancellationToken);
        }
        
    }
}
