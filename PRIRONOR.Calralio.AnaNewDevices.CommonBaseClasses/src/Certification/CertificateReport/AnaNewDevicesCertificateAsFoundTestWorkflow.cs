using System.Linq;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport
{
    /// <seealso cref="PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport.CertificateAsFoundTestBaseWorkflow" />
    public abstract class AnaNewDevicesCertificateAsFoundTestWorkflow : CertificateAsFoundTestBaseWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnaNewDevicesCertificateAsFoundTestWorkflow"/> class.
        /// </summary>
        /// <param name="testChapterFactory">The test chapter factory.</param>
        public AnaNewDevicesCertificateAsFoundTestWorkflow(ICertificateTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {

        }

        /// <summary>
        /// Perform additional tasks after test is Ended.
        /// </summary>
        protected override void TestCompletedAdditionalTasks()
        {
            // Only the first chapter is examined; Chapters must not be empty or First throws.
            var firstChapter = Chapters.First();
            // Every mandatory item must be a non-certificate test with a final Failed or Passed
            // result; a single certificate item keeps this false.
            var allSelectedChaptersTestsPassed = firstChapter.MandatoryItems.All(test => test.GetType() != typeof(CertificateWorkflowItem) && test.IsMandatory && (test.Result == ExecutorResult.Failed || test.Result == ExecutorResult.Passed));
            if (allSelectedChaptersTestsPassed)
            {
                // Only ever set to true here; a false result leaves the previous CanFinish
                // unchanged.
                CanFinish = true;
            }
        }
    }
}
