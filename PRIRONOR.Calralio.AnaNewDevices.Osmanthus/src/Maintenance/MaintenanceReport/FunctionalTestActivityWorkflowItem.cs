/*
 * Adds no behaviour of its own: the constructor only forwards the activity factory, activity type,
 * owning chapter and section id to the base functional-test item.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class FunctionalTestActivityWorkflowItem : FunctionalTestBaseActivityWorkflowItem
    {
        public FunctionalTestActivityWorkflowItem(IActivityFactory activityFactory, System.Type activityType, Chapter chapter, FunctionalTestSection id) : base(activityFactory, activityType, chapter, id)
        {
        }
    }
}
