using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.PistonForceAdjustment
{
    /// <summary>
    /// Activity implementation for the adjustment workflow.
    /// </summary>
    public class PistonForceAdjustmentActivity : AdjustmentWorkflowBaseActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PistonForceAdjustmentActivity"/> class.
        /// </summary>
        /// <param name="executable">The executable.</param>
        public PistonForceAdjustmentActivity(PistonForceAdjustmentExecutable executable)
            : base(executable)
        {
        }
    }
}
