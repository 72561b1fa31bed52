/*
 * Provides the functional-tests chapter through the chapter factory and can rebuild it with an
 * extra reset-lamp-usage item. InitializeResetLampUsageChapter reads Chapters.First(), so it must
 * run after the first chapter has been created.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class OsmanthusMaintenanceFunctionalTestsWorkflow : OsmanthusMaintenanceBaseWorkflow, IOsmanthusMaintenanceFunctionalTestsWorkflow
    {
        public OsmanthusMaintenanceFunctionalTestsWorkflow(IOsmanthusMaintenanceTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }
        protected override Chapter CreateChapter()
        {
            return TestChapterFactory.CreateFunctionalTestsChapter();
        }

        protected override Chapter CreateChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return TestChapterFactory.CreateFunctionalTestsChapter(finishedResults);
        }

        public void InitializeResetLampUsageChapter(Dictionary<object, ExecutorResult> finishedResults = null)
        {
            var functionalTestChapter = new FunctionalTestsChapter { Name = Chapters.First().Name };
            foreach (var item in Chapters.First().Items)
            {
                // Detached here and re-attached below, so items carried over do not get
                // Test_Completed twice.
                item.Completed -= Test_Completed;
                functionalTestChapter.AddItem(item);
            }

            // The original chapter is dropped and the rebuilt one is appended at the end, so with
            // other chapters present it moves from first to last position.
            Chapters.RemoveAt(0);

            // Without results the item is created fresh; with them the factory also gets the
            // results dictionary.
            IWorkflowItem resetLampUsageWorkflowItem = finishedResults == null
                ? TestChapterFactory.CreateResetLampUsageWorkflowItem(functionalTestChapter)
                : TestChapterFactory.CreateResetLampUsageWorkflowItem(functionalTestChapter, finishedResults);

            functionalTestChapter.AddItem(resetLampUsageWorkflowItem);
            foreach (var item in functionalTestChapter.Items)
            {
                item.Completed += Test_Completed;
            }
            Chapters.Add(functionalTestChapter);
        }
    }
}
