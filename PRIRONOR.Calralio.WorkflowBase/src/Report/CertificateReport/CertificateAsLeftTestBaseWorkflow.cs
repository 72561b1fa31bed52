/*
 * Uses the same finish rule as the as-found variant and leaves initialization to the base
 * workflow. Once any mandatory test in the first chapter that is not a CertificateWorkflowItem is
 * Failed or NotPerformed, finishing is allowed.
 */
using System.Linq;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public abstract class CertificateAsLeftTestBaseWorkflow : AsFoundTestBaseWorkflow, ICertificateAsLeftTestBaseWorkflow
    {
        #region Constructor

        public CertificateAsLeftTestBaseWorkflow(ICertificateTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }

        #endregion

        #region Override methods

        protected override void TestCompletedAdditionalTasks()
        {
            // CanFinish is only ever set to true here and is never reset.
            if (Chapters.First().Items.Any(test => (test.GetType() != typeof(CertificateWorkflowItem) && test.IsMandatory && (test.Result == ExecutorResult.Failed || test.Result == ExecutorResult.NotPerformed))))
            {
                CanFinish = true;
            }
        }
        #endregion
    }
}
