using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    /// <summary>
    /// IOsmanthusMaintenanceTestChapterFactory
    /// </summary>
    public interface IOsmanthusMaintenanceTestChapterFactory :
        IOsmanthusTestChapterBaseFactory,
        ICertificateTestChapterFactory,
        IWorkflowTestChapterBaseFactory
    {
        /// <summary>
        /// Creates the test chapter as left.
        /// </summary>
        /// <returns>Chapter.</returns>
        Chapter CreateTestChapterAsLeft();

        /// <summary>
        /// Creates the test chapter as left.
        /// </summary>
        /// <param name="finishedResults">The finished results.</param>
        /// <returns>Chapter.</returns>
        Chapter CreateTestChapterAsLeft(Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Create TestChapter after adjustments.
        /// </summary>
        /// <returns></returns>
        Chapter CreateAfterAdjustmentTestChapterAsLeft(IReadOnlyList<IWorkflowItem> testSet);

        /// <summary>
        /// Create a specific Preparation Chapter
        /// </summary>
        /// <param name="preparationActivityType"></param>
        /// <returns></returns>
        Chapter CreatePreparationChapter(System.Type preparationActivityType, bool isFinished = false);

        /// <summary>
        /// Creates the continue or suspend chapter.
        /// </summary>
        /// <param name="isFinished">if set to <c>true</c> [is finished].</param>
        /// <returns>Chapter.</returns>
        Chapter CreateContinueOrSuspendChapter(bool isFinished = false);

        /// <summary>
        /// Creates the continue or suspend as found chapter.
        /// </summary>
        /// <param name="isFinished">if set to <c>true</c> [is finished].</param>
        /// <returns>Chapter.</returns>
        Chapter CreateContinueOrSuspendAsFoundChapter(bool isFinished = false);

        /// <summary>
        /// Create a TestChapter for history export
        /// </summary>
        /// <returns></returns>
        Chapter CreateHistoryExportChapter();

        /// <summary>
        /// Create a TestChapter for history export
        /// </summary>
        /// <param name="finishedResults"></param>
        /// <returns></returns>
        Chapter CreateHistoryExportChapter(Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Create a TestChapter for visual checks
        /// </summary>
        /// <returns></returns>
        Chapter CreateVisualChecksChapter();

        /// <summary>
        /// Create a TestChapter for visual checks
        /// </summary>
        /// <param name="finishedResults"></param>
        /// <returns></returns>
        Chapter CreateVisualChecksChapter(Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Create a TestChapter for cleaning the instrument
        /// </summary>
        /// <returns></returns>
        Chapter CreateCleaningChapter();

        /// <summary>
        /// Create a TestChapter for cleaning the instrument
        /// </summary>
        /// <param name="finishedResults"></param>
        /// <returns></returns>
        Chapter CreateCleaningChapter(Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Create the workflowitem to reset the lamp usage
        /// </summary>
        /// <param name="chapter"></param>
        /// <returns></returns>
        IWorkflowItem CreateResetLampUsageWorkflowItem(Chapter chapter);

        /// <summary>
        /// Create the workflowitem to reset the lamp usage
        /// </summary>
        /// <param name="chapter"></param>
        /// <param name="finishedResults"></param>
        /// <returns></returns>
        IWorkflowItem CreateResetLampUsageWorkflowItem(Chapter chapter, Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Create a TestChapter for functional tests
        /// </summary>
        /// <returns></returns>
        Chapter CreateFunctionalTestsChapter();

        /// <summary>
        /// Create a TestChapter for functional tests
        /// </summary>
        /// <param name="finishedResults"></param>
        /// <returns></returns>
        Chapter CreateFunctionalTestsChapter(Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Creates a Chapter with the standard menu entries for adjustment and repair
        /// </summary>
        /// <param name="finishedResults"></param>
        /// <returns></returns>
        Chapter CreateAdjustmentAndRepairChapter(Dictionary<object, ExecutorResult> finishedResults);

        /// <summary>
        /// Creates a Chapter with the standard menu entries for adjustment
        /// </summary>
        /// <param name="testSet"></param>
        /// <returns></returns>
        Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet);

        /// <summary>
        /// Create service date chapter as left.
        /// </summary>
        /// <returns></returns>
        Chapter CreateServiceDateChapter();
    }
}
