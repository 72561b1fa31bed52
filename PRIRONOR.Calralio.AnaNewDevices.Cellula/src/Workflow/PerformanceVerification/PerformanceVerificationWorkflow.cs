/*
 * Defines the performance verification workflow: its instruction, two documents offered as media
 * instructions, and four chapters added in the order they run. The chapter titles are shared with
 * the report creator, which builds bin section IDs from them.
 */
using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.Chapter;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.PerformanceVerification
{
    /// <summary>
    /// The performance verification: preparation, the test with the PVK test slides, the report
    /// (the PV certificate) and the closing steps, in this order.
    /// </summary>
    public class PerformanceVerificationWorkflow : WorkflowBasePro
    {
        public PerformanceVerificationWorkflow(string workflowName, IActivityFactory activityFactory, IMediaManager mediaManager)
            : base(workflowName, activityFactory, mediaManager)
        {
            _workflowInstruction = new Instruction(CellulaText.PerformanceVerificationWorkflowInstruction);

            // This is the document key that TestWithSlidesActivityViewModel checks and opens for
            // its link.
            AddMediaInstruction(CellulaText.PerformanceVerificationWorkInstructionDocTitle, "PerformanceVerificationWorkInstructionNumber", true);
            AddMediaInstruction(CellulaText.ServiceManualDocTitle, "ServiceManualDocumentNumber", true);

            AddChapter(new StdPreparationChapter(CellulaText.Preparation, activityFactory, this, CellulaText.Preparation));

            // The title TestWithPvkTestSlides also builds the bin section IDs that
            // PerformanceVerificationReportCreator looks up for its summary and slide tests, so
            // the two must stay the same.
            AddChapter(new SingleActivityChapter(
                CellulaText.TestWithPvkTestSlides, activityFactory, this, typeof(TestWithSlidesActivity),
                CellulaText.TestWithPvkTestSlides, true));

            // Comes after the test chapter and before the closing steps, so the certificate is
            // built from results that are already recorded.
            AddChapter(new StdCreateReportChapter(CellulaText.CreatePVKCertificate, activityFactory, this, CellulaText.CreatePVKCertificate));

            AddChapter(new CellulaClosingStepChapter(
                WorkflowBaseText.ClosingSteps, activityFactory, this, WorkflowBaseText.ClosingSteps));
        }
    }
}
