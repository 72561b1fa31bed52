/*
 * Defines the internal weight test activity as a subclass of InternalWeightBaseTestActivity that
 * adds no behaviour.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.InternalWeightTest
{
    public class InternalWeightTestActivity : InternalWeightBaseTestActivity
    {
        /// <summary>
        /// Forwards its services to the base and passes null in the last slot, where
        /// InternalWeightTestWithFallbackActivity supplies an IInternalStandardAdjustment.
        /// </summary>
        public InternalWeightTestActivity(
            IBuiltInWeights builtInWeights, IRecordService recordService, IBalance balance,
            ICore core, IBalanceModeManager balanceModeManager)
            : base(builtInWeights, recordService, balance, core, balanceModeManager, null)
        {
        }
    }
}
