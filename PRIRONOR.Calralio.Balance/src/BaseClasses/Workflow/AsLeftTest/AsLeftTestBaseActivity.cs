using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest
{
    /// <summary>
    /// Base class for AsLeftTestActivities. Allows the executable to be accesed through the activities and vice versa.
    /// </summary>
    public abstract class AsLeftTestBaseActivity : WorkflowExecutableActivity
    {
        /// <summary>
        /// The same executable passed to the base, so State always reflects the workflow this
        /// activity runs in.
        /// </summary>
        private readonly AsLeftTestBaseExecutable _executable;

        /// <summary>
        /// Creates a new an instance of <see cref="AsLeftTestBaseActivity"/>.
        /// </summary>
        protected AsLeftTestBaseActivity(AsLeftTestBaseExecutable executable)
            : base(executable)
        {
            _executable = executable;
        }

        /// <summary>
        /// Gets the state of the execuatable.
        /// </summary>
        public AsLeftTestState State => _executable.State;
    }
}
