/*
 * Overview of a family's maintenance workflow: the executable, core and DSM service go to the base
 * activity, while the media manager and balance are only stored here for derived activities.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Balance.Workflow.Maintenance
{
    /// <summary>
    /// The overview of a family's maintenance workflow.
    /// </summary>
    public class MaintenanceActivity : MaintenanceBaseActivity
    {
        public MaintenanceActivity(MaintenanceBaseExecutable workflow, ICore core, IDsmService dsmService, IMediaManager mediaManager, IBalance balance)
            : base(workflow, core, dsmService)
        {
            // Set only in the constructor and never passed to the base activity.
            MediaManager = mediaManager;
            Balance = balance;
        }

        protected IMediaManager MediaManager { get; }

        protected IBalance Balance { get; }
    }
}
