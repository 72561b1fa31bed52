/*
 * Certificate flavour of the multi cell linearity differential test, sharing
 * McLinearityDifferentialBaseTestActivity with the plain variant.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential.McCertificate
{
    public class McCertificateLinearityDifferentialTestActivity : McLinearityDifferentialBaseTestActivity
    {
        /// <summary>
        /// Identical to McLinearityDifferentialTestActivity except that the
        /// ICustomerReportFileHandler it receives is passed to the base as the last argument
        /// instead of null.
        /// </summary>
        public McCertificateLinearityDifferentialTestActivity(IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager, ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            IBalanceInfo balanceInfo, ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, balance, balanceModeManager, core, weightProvider,
            testSpecificationProvider, balanceInfo, customerReportFileHandler)
        {
        }
    }
}
