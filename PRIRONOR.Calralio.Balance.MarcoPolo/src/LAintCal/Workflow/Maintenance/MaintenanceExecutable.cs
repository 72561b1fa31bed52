/*
 * Sets up the maintenance executable for these balances: the base receives the record service,
 * activity factory and four sub-workflows, and the constructor then builds the dashboard activity
 * around this executable.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LAintCal.Workflow.Maintenance {
    /// <summary>
    /// The service-data workflow parameter uses the narrower ServiceData.IServiceDataWorkflow
    /// interface, so only workflows that implement it can be injected here.
    /// </summary>
    public class MaintenanceExecutable : MaintenanceBaseExecutable {

        /// <summary>
        /// Core, dsmService, mediaManager and balance go only to the dashboard activity, not to the
        /// base executable.
        /// </summary>
        public MaintenanceExecutable(IRecordService recordService, IActivityFactory activityFactory, ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow, IAsFoundTestWorkflow asFoundTestWorkflow, IAsLeftTestWorkflow asLeftTestWorkflow, ServiceData.IServiceDataWorkflow serviceDataWorkflow, ICore core, IDsmService dsmService, IMediaManager mediaManager, IBalance balance, bool hasCreateRecordActivity = false)
            : base(recordService, activityFactory, cleaningAndInspectionWorkflow, asFoundTestWorkflow, asLeftTestWorkflow, serviceDataWorkflow, hasCreateRecordActivity) {
            // This runs after the base constructor has finished, so the dashboard receives an
            // executable whose base setup is already complete.
            DashBoard = new Calralio.Balance.Workflow.Maintenance.MaintenanceActivity(this, core, dsmService, mediaManager, balance);
        }
    }
}
