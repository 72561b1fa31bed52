/*
 * Builds the as-found test chapter by delegating to the injected chapter factory, which is reached
 * through a different interface in each overload.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class OsmanthusMaintenanceAsFoundTestWorkflow : OsmanthusMaintenanceBaseWorkflow, IOsmanthusMaintenanceAsFoundTestWorkflow
    {
        public OsmanthusMaintenanceAsFoundTestWorkflow(IOsmanthusMaintenanceTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }
        protected override Chapter CreateChapter()
        {
            // Requires the factory to implement IWorkflowTestChapterBaseFactory and asks for the
            // AsFound chapter type.
            return ((IWorkflowTestChapterBaseFactory)TestChapterFactory).CreateTestChapter(TestChapterType.AsFound);
        }

        protected override Chapter CreateChapter(System.Collections.Generic.Dictionary<object, ExecutorResult> finishedResults)
        {
            // Rebuilds from finished results through ICertificateTestChapterFactory instead;
            // either cast throws InvalidCastException if the factory lacks that interface.
            return ((ICertificateTestChapterFactory)TestChapterFactory).CreateTestChapter(finishedResults);
        }
    }
}
