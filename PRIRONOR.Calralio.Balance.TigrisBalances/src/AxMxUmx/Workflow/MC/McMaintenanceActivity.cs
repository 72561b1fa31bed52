/*
 * Pairs an MC maintenance activity, which hands its workflow, core and DSM service unchanged to
 * the maintenance base activity, with a view whose constructor only calls InitializeComponent.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow.MC
{
    public class McMaintenanceActivity : MaintenanceBaseActivity
    {
        /// <summary>
        /// The parameter type means this activity can only be built for an McMaintenanceExecutable.
        /// </summary>
        public McMaintenanceActivity(McMaintenanceExecutable workflow, ICore core, IDsmService dsmService) : base(workflow, core, dsmService)
        {
        }
    }

    public partial class McMaintenanceActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the McMaintenanceActivityView
        /// </summary>
        public McMaintenanceActivityView()
        {
            InitializeComponent();
        }
    }
}
