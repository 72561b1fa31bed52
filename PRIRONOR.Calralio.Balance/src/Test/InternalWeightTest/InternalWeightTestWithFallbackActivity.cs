/*
 * Variant of the internal weight test that differs from InternalWeightTestActivity only by handing
 * an IInternalStandardAdjustment to InternalWeightBaseTestActivity instead of null.
 */
using PRIRONOR.Calralio.Balance.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.InternalWeightTest
{
    public class InternalWeightTestWithFallbackActivity : InternalWeightBaseTestActivity
    {
        /// <summary>
        /// All six dependencies go to the base in the order it declares them.
        /// </summary>
        public InternalWeightTestWithFallbackActivity(IBuiltInWeights builtInWeights, IRecordService recordService, IBalance balance,
            ICore core, IBalanceModeManager balanceModeManager, IInternalStandardAdjustment internalStandardAdjustment)
            : base(builtInWeights, recordService, balance, core, balanceModeManager, internalStandardAdjustment)
        {
        }
    }
}
