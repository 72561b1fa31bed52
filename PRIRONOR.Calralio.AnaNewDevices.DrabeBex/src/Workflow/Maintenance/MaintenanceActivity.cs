using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Maintenance
{
    /// <summary>
    /// This activity represents the Preventive Maintenance Procedure.
    /// </summary>
    public class MaintenanceActivity : DrabeBexBaseWorkflowExecutableActivity
    {
        /// <summary>
        /// Preventive maintenance is only visible in the service document mode.
        /// </summary>
        protected override string UserRightsNode => "DRM/ApplicationSettings/Application/View1/ServiceDocument115";

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="executable">The common data for the whole workflow.</param>
        /// <param name="core">The core interface for creating ui dialogs.</param>
        /// <param name="drabeBexCommunication">The DrabeBex interface for performing module tests.</param>
        /// <param name="dsmService">The DSM interface to manage reporting.</param>
        /// <param name="armService">The ARM interface to manage user access control.</param>
        public MaintenanceActivity(
            MaintenanceExecutable executable,
            ICore core,
            IDrabeBexCommunication drabeBexCommunication,
            DSM.IDsmService dsmService,
            DSM.Arm.V1.IArmService armService)
            : base(
                executable,
                core,
                drabeBexCommunication,
                dsmService,
                armService)
        {
            // Do nothing
        }
    }
}
