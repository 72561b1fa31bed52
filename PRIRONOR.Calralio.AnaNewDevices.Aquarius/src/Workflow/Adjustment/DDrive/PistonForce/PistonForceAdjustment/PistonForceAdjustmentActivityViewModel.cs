using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.PistonForceAdjustment
{
    /// <summary>
    /// Activity view model of the piston force adjustment workflow.
    /// </summary>
    public class PistonForceAdjustmentActivityViewModel : AdjustmentWorkflowBaseActivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PistonForceAdjustmentActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public PistonForceAdjustmentActivityViewModel(PistonForceAdjustmentActivity activity)
            : base(activity)
        {
        }
    }
}
