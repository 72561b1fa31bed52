/*
 * Wraps a LoadDataExecutable as a workflow activity and refuses to initialize unless the core is
 * connected.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Workflow;
using System;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.LoadData
{
    public class LoadDataActivity : WorkflowExecutableActivity
    {
        private readonly ICore _core;

        /// <summary>
        /// Exposed so the view model can read CanFinish from the executable.
        /// </summary>
        public LoadDataExecutable LoadDataExecutable { get; }

        public LoadDataActivity(LoadDataExecutable executable, ICore core)
            : base(executable)
        {
            LoadDataExecutable = executable;
            _core = core;
        }

        protected override async Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            // The check runs before base initialization, so the executable is never initialized
            // while disconnected.
            if (_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            await base.OnInitializeAsync(cancellationToken);
        }
    }
}
