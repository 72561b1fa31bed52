using System;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.Configuration
{
    /// <summary>
    /// The overview of the configuration workflow: its chapter with the load cell data and type data steps.
    /// </summary>
    public class LoadDataActivity : WorkflowExecutableActivity
    {
        protected readonly ICore _core;
        private readonly LoadDataExecutable _executable;

        public LoadDataActivity(LoadDataExecutable executable, ICore core)
            : base(executable)
        {
            _executable = executable ?? throw new ArgumentNullException(nameof(executable));
            _core = core ?? throw new ArgumentNullException(nameof(core));
        }

        public override string Name => Text.LoadDataWorkflowTitle;

        public LoadDataState State => _executable.State;
    }
}
