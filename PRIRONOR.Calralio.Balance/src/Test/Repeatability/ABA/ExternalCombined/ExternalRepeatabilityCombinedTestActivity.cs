/*
 * Combined external repeatability test activity built on
 * ExternalRepeatabilityCombinedBaseTestActivity, adding no members of its own.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.ExternalCombined
{
    public class ExternalRepeatabilityCombinedTestActivity : ExternalRepeatabilityCombinedBaseTestActivity
    {
        /// <summary>
        /// Takes the same seven services as ExternalRepeatabilityAbaTestActivity, forwards them in
        /// the same order and, like it, passes null for the base's last two parameters.
        /// </summary>
        public ExternalRepeatabilityCombinedTestActivity(IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core,
            IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider, null, null)
        {
        }
    }
}
