/*
 * Gives linearity adjustment a concrete activity type that overrides nothing, so its states, steps
 * and call order all live in LinearityBase2AdjustmentActivity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Linearity
{
    /// <summary>
    /// Adds no behaviour of its own. Everything comes from LinearityBase2AdjustmentActivity.
    /// </summary>
    public class LinearityAdjustmentActivity : LinearityBase2AdjustmentActivity
    {
        /// <summary>
        /// All eight dependencies go to the base unchanged. The linearity view model casts its
        /// activity to this type to read AvailableMethods, which the base supplies.
        /// </summary>
        public LinearityAdjustmentActivity(ILinearityAdjustment adjustment, ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core, IBalanceModeManager balanceModeManager, IRecordService recordService, IBalance balance, IEventNotifier eventNotifier)
            : base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
        }
    }
}
