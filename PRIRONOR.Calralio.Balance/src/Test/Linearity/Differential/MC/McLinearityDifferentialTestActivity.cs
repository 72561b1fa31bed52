/*
 * Plain multi cell linearity differential test activity built on
 * McLinearityDifferentialBaseTestActivity with no members of its own.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential.MC
{
    public class McLinearityDifferentialTestActivity : McLinearityDifferentialBaseTestActivity
    {
        /// <summary>
        /// Forwards its services, including IBalanceInfo, to the base and passes null in the final
        /// slot, which McCertificateLinearityDifferentialTestActivity fills with an
        /// ICustomerReportFileHandler.
        /// </summary>
        public McLinearityDifferentialTestActivity(IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager, ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            IBalanceInfo balanceInfo)
            : base(recordService, balance, balanceModeManager, core, weightProvider,
            testSpecificationProvider, balanceInfo, null)
        {
        }
    }
}
