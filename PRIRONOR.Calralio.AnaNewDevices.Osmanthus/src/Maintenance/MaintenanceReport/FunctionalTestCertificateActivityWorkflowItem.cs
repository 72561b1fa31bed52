/*
 * A functional-test workflow item whose Result override is a get-only property set once in the
 * constructor, so the item reports whatever ExecutorResult the caller passes in rather than one
 * from the base class.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class FunctionalTestCertificateActivityWorkflowItem : FunctionalTestBaseActivityWorkflowItem
    {
        public override ExecutorResult Result { get; }
        public FunctionalTestCertificateActivityWorkflowItem(IActivityFactory activityFactory, System.Type activityType, Chapter chapter, FunctionalTestSection id, ExecutorResult result) : base(activityFactory, activityType, chapter, id)
        {
            Result = result;
        }
    }
}
