using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.Internal
{
    /// <summary>
    /// The repeatability series with the built-in weights on these balances: the base test, shown with this family's
    /// view model (its own preload prompt).
    /// </summary>
    public class InternalRepeatabilityTestActivity : Calralio.Balance.Test.Repeatability.Internal.InternalRepeatabilityTestActivity
    {
        public InternalRepeatabilityTestActivity(IRecordService recordService, IBalance balance, IBalanceInfo balanceInfo,
            IBalanceModeManager balanceModeManager, ICore core, IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights)
            : base(recordService, balance, balanceInfo, balanceModeManager, core, weightProvider, testSpecificationProvider, builtInWeights)
        {
        }
    }
}
