/*
 * Builds the preparation chapter of the maintenance flow: a preparation activity followed by a
 * data export activity, both turned into chapter items by the base factory's GetWorkflowItem. The
 * chapter comes in two forms, a fresh one for a new run and a rebuilt one for resuming from stored
 * results, with the same title and item order.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.DataExport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Preparation;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public class PreparationTestChapterFactory : AquariusBaseTestChapterFactory, IPreparationTestChapterFactory
    {
        public PreparationTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
        }

        /// <summary>
        /// The testChapterType argument is not read, so every chapter type yields the same two
        /// items.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var chapter = new AquariusMaintenanceChapter();
            chapter.Name = AquariusText.PreparationTitle;
            chapter.AddItem(GetWorkflowItem(typeof(PreparationActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(DataExportActivity), chapter));

            return chapter;
        }

        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // The finishedResults argument is not read; this form differs from the fresh one only
            // by turning off list filtering and by passing OK as the result to ignore for each
            // item.
            var chapter = new AquariusMaintenanceChapter
            {
                IsFilteredList = false,
                Name = AquariusText.PreparationTitle
            };
            chapter.AddItem(GetWorkflowItem(typeof(PreparationActivity), chapter, resultToBeIgnored: ExecutorResult.OK));
            chapter.AddItem(GetWorkflowItem(typeof(DataExportActivity), chapter, resultToBeIgnored: ExecutorResult.OK));

            return chapter;
        }
    }
}
