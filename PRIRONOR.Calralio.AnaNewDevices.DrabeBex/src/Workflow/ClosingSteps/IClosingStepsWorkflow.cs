namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.ClosingSteps
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Workflow;

    /// <summary>
    /// Describes the Workflow ClosingSteps Interface
    /// </summary>
    public interface IClosingStepsWorkflow : IWorkflow
    {
        /// <summary>
        /// Initializes the <see cref="ClosingStepsWorkflow"/>.
        /// </summary>
        /// <param name="result">The execution result of the predecessor.</param>
        /// <returns>A task that completes when the workflow is initialized.</returns>
        Task InitializeAsync(Dictionary<object, ExecutorResult> result);
    }
}
