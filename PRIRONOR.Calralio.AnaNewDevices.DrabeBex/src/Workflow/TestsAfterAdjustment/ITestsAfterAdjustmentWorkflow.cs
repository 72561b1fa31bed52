namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Workflow;

    /// <summary>
    /// Describes the Workflow TestsAfterAdjustment Interface
    /// </summary>
    public interface ITestsAfterAdjustmentWorkflow : IWorkflow
    {
        /// <summary>
        /// Initializes the <see cref="TestsAfterAdjustmentWorkflow"/>.
        /// </summary>
        /// <param name="result">The execution result of the predecessor.</param>
        /// <returns>A task that completes when the workflow is initialized.</returns>
        Task InitializeAsync(Dictionary<object, ExecutorResult> result);
    }
}
