/*
 * Provides the cleaning chapter: both CreateChapter overloads pass straight through to the
 * injected chapter factory, the second handing over a dictionary of finished results so the
 * chapter is built with those outcomes.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class OsmanthusMaintenanceCleaningWorkflow : OsmanthusMaintenanceBaseWorkflow, IOsmanthusMaintenanceCleaningWorkflow
    {
        public OsmanthusMaintenanceCleaningWorkflow(IOsmanthusMaintenanceTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }
        protected override Chapter CreateChapter()
        {
            return TestChapterFactory.CreateCleaningChapter();
        }

        protected override Chapter CreateChapter(System.Collections.Generic.Dictionary<object, ExecutorResult> finishedResults)
        {
            return TestChapterFactory.CreateCleaningChapter(finishedResults);
        }
    }
}
