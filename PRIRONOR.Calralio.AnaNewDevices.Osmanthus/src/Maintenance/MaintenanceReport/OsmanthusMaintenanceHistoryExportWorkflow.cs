/*
 * Provides the history-export chapter, with both CreateChapter overloads delegating to the
 * injected chapter factory; the second passes the finished results along so the chapter is built
 * with them.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class OsmanthusMaintenanceHistoryExportWorkflow : OsmanthusMaintenanceBaseWorkflow, IOsmanthusMaintenanceHistoryExportWorkflow
    {
        public OsmanthusMaintenanceHistoryExportWorkflow(IOsmanthusMaintenanceTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }
        protected override Chapter CreateChapter()
        {
            return TestChapterFactory.CreateHistoryExportChapter();
        }

        protected override Chapter CreateChapter(System.Collections.Generic.Dictionary<object, ExecutorResult> finishedResults)
        {
            return TestChapterFactory.CreateHistoryExportChapter(finishedResults);
        }
    }
}
