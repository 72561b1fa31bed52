/*
 * Sets up an as-found workflow whose chapters are built by the base class from the given
 * IMcTestChapterFactory. After each test completes, the override below decides whether the run may
 * finish.
 */
using System.Linq;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc
{
    public class McAsFoundTestWorkflow : AsFoundTestBaseWorkflow, IMcAsFoundTestWorkflow
    {
        public override string Name => PRIRONOR.Calralio.Balance.Properties.Text.AsFoundTestMCWorkflowTitle;

        public McAsFoundTestWorkflow(IMcTestChapterFactory testChapterFactory) : base(testChapterFactory)
        { }

        /// <summary>
        /// Any non-certificate mandatory test with a real result, Good or Bad, allows finishing.
        /// </summary>
        protected override void TestCompletedAdditionalTasks()
        {
            // Only the first chapter is checked, and First() throws if no chapter exists. The
            // exact type comparison means a subclass of CertificateWorkflowItem counts as a test.
            // This override only ever sets CanFinish to true.
            if (Chapters.First().Items.Any(test => test.GetType() != typeof(CertificateWorkflowItem) && test.IsMandatory && test.Result != ExecutorResult.NotPerformed && test.Result != ExecutorResult.NotStarted && test.Result != ExecutorResult.Aborted))
                CanFinish = true;
        }
    }
}
