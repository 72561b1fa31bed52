using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.Internal
{
    /// <summary>
    /// Service activity for Repeatability test.
    /// </summary>
    public class InternalRepeatabilityTestActivity
        : InternalRepeatabilitySeriesBaseTestActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalRepeatabilityTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="balanceInfo">The balance info.</param>
        /// <param name="balanceModeManager">balance modes manager</param>
        /// <param name="core">The Core.</param>
        /// <param name="weightProvider">The weight provider.</param>
        /// <param name="testSpecificationProvider">Test specification provider.</param>
        /// <param name="builtInWeights">Built in weights, used in </param>
        /// <exception cref="ArgumentNullException">
        /// Is thrown when kernel is null.
        /// </exception>
        public InternalRepeatabilityTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceInfo balanceInfo,
            IBalanceModeManager balanceModeManager,
            ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            IBuiltInWeights builtInWeights
            )
            : base(recordService, balance, balanceInfo, balanceModeManager, core, weightProvider, testSpecificationProvider, builtInWeights)
        {
        }
    }
}
