/*
 * View model for the maintenance overview that adds nothing to its base beyond requiring a
 * MaintenanceActivity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;

namespace PRIRONOR.Calralio.Balance.Workflow.Maintenance
{
    public class MaintenanceActivityViewModel : MaintenanceBaseActivityViewModel
    {
        public MaintenanceActivityViewModel(MaintenanceActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
        }
    }
}
