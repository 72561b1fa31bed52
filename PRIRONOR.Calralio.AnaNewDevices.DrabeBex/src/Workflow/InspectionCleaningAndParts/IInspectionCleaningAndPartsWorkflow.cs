namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.InspectionCleaningAndParts
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Workflow;

    /// <summary>
    /// Describes the Workflow Inspection Cleaning And Parts Interface
    /// </summary>
    public interface IInspectionCleaningAndPartsWorkflow : IWorkflow
    {
        /// <summary>
        /// Initializes the <see cref="InspectionCleaningAndPartsWorkflow"/>.
        /// </summary>
        /// <param name="result">The execution result of the predecessor.</param>
        /// <returns>A task that completes when the workflow is initialized.</returns>
        Task InitializeAsync(Dictionary<object, ExecutorResult> result);
    }
}
