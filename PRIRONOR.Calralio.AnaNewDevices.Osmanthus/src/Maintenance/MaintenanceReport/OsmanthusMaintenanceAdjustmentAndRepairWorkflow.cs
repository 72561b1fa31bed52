/*
 * Provides the adjustment-and-repair chapter by delegating to the injected chapter factory: the
 * parameterless overload builds a new chapter, the other rebuilds it from a dictionary of finished
 * results.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class OsmanthusMaintenanceAdjustmentAndRepairWorkflow : OsmanthusMaintenanceBaseWorkflow, IOsmanthusMaintenanceAdjustmentAndRepairWorkflow
    {
        public OsmanthusMaintenanceAdjustmentAndRepairWorkflow(IOsmanthusMaintenanceTestChapterFactory testChapterFactory) : base(testChapterFactory)
        {
        }
        protected override Chapter CreateChapter()
        {
            // The explicit cast means the injected factory must also implement
            // IOsmanthusTestChapterBaseFactory, or an InvalidCastException is thrown.
            return ((IOsmanthusTestChapterBaseFactory)TestChapterFactory).CreateAdjustmentAndRepairChapter();
        }

        protected override Chapter CreateChapter(System.Collections.Generic.Dictionary<object, ExecutorResult> finishedResults)
        {
            return TestChapterFactory.CreateAdjustmentAndRepairChapter(finishedResults);
        }
    }
}
