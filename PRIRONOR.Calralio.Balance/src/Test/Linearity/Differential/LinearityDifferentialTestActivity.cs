/*
 * Concrete single cell linearity differential test activity that adds no members to
 * LinearityDifferentialBaseTestActivity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential
{
    public class LinearityDifferentialTestActivity : LinearityDifferentialBaseTestActivity
    {
        /// <summary>
        /// Takes the same six services as the absolute activity, in the same order, and forwards
        /// them all to the base; unlike the multi cell variant it needs no IBalanceInfo.
        /// </summary>
        public LinearityDifferentialTestActivity(IRecordService recordService, IBalance balance,
                                                 IBalanceModeManager balanceModeManager, ICore core,
                                                 IWeightProvider weightProvider,
                                                 ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
        }
    }
}
