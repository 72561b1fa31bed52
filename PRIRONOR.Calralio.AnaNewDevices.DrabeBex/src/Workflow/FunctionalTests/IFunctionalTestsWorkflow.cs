namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTests
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Workflow;

    /// <summary>
    /// Describes the Workflow Functional Tests Interface
    /// </summary>
    public interface IFunctionalTestsWorkflow : IWorkflow
    {
        /// <summary>
        /// Initializes the <see cref="IFunctionalTestsWorkflow"/>.
        /// </summary>
        /// <param name="result">The execution result of the predecessor.</param>
        /// <returns>A task that completes when the workflow is initialized.</returns>
        Task InitializeAsync(Dictionary<object, ExecutorResult> result);
    }
}
