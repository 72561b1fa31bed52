namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Adjustments
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Workflow;

    /// <summary>
    /// Describes the Workflow Adjustments Interface
    /// </summary>
    public interface IAdjustmentsWorkflow : IWorkflow
    {
        /// <summary>
        /// Initializes the <see cref="AdjustmentsWorkflow"/>.
        /// </summary>
        /// <param name="result">The execution result of the predecessor.</param>
        /// <returns>A task that completes when the workflow is initialized.</returns>
        Task InitializeAsync(Dictionary<object, ExecutorResult> result);
    }
}
