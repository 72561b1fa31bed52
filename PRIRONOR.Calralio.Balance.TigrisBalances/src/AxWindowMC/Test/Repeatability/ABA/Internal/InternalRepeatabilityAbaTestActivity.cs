/*
 * Adapts the shared internal-weight ABA repeatability activity to this balance family. The base
 * class is imported under an alias because it has the same name as this class. Nothing is added
 * beyond passing the services through.
 */
using PRIRONOR.Calralio;
using IRecordService = PRIRONOR.Calralio.Record.IRecordService;
using BaseInternalRepeatabilityAbaTestActivity = PRIRONOR.Calralio.Balance.TigrisBalances.Test.Repeatability.ABA.Internal.AxBase.InternalRepeatabilityAbaTestActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.Internal
{
    public class InternalRepeatabilityAbaTestActivity : BaseInternalRepeatabilityAbaTestActivity
    {
        /// <summary>
        /// Unlike the external variants, this constructor also takes the built-in weights service
        /// and forwards it with the rest.
        /// </summary>
        public InternalRepeatabilityAbaTestActivity(IRecordService recordService, IBalance balance, IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core, Weighing.IWeightProvider weightProvider, Specification.ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights) : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider, builtInWeights)
        {
        }
    }
}
