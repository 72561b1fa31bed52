/*
 * Workflow item that creates an activity of the given type for a chapter, passes null as the last
 * base argument, and records which functional test section it belongs to.
 */
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport
{
    public abstract class FunctionalTestBaseActivityWorkflowItem : ActivityWorkflowItem
    {
        public FunctionalTestSection SectionId { get; }

        public FunctionalTestBaseActivityWorkflowItem(IActivityFactory activityFactory, System.Type activityType, Chapter chapter, FunctionalTestSection id) 
            : base( activityFactory, activityType, chapter, null)
        {
            SectionId = id;
        }
    }
}
