/*
 * External-weight repeatability ABA test activity that adds no members to
 * ExternalRepeatabilityAbaBaseTestActivity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.External
{
    public class ExternalRepeatabilityAbaTestActivity : ExternalRepeatabilityAbaBaseTestActivity
    {
        /// <summary>
        /// Forwards its seven services to the base in the base's own order and fills the base's two
        /// trailing parameters with null.
        /// </summary>
        public ExternalRepeatabilityAbaTestActivity(IRecordService recordService, IBalance balance,
            IBalanceModeManager balanceModeManager, IBalanceInfo balanceInfo, ICore core,
            IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, balanceInfo, core,
                weightProvider, testSpecificationProvider, null, null)
        {
        }

    }
}
