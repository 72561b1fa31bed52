/*
 * Provides the certificate flavour of the multi cell eccentricity test, built on the same
 * McEccentricityBaseTestActivity as the plain one.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity.McCertificate
{
    public class McCertificateEccentricityTestActivity : McEccentricityBaseTestActivity
    {
        /// <summary>
        /// Differs from McEccentricityTestActivity only in taking an ICustomerReportFileHandler and
        /// passing it to the base where the plain activity passes null; all other arguments are
        /// forwarded in the same order.
        /// </summary>
        public McCertificateEccentricityTestActivity(IRecordService recordService, IBalance balance, 
                                                 IBalanceInfo balanceInfo, ICore core, 
                                                 IBalanceModeManager balanceModeManager,
                                                 IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider,
                                                 ICustomerReportFileHandler customerReportFileHandler) 
            : base(recordService, balance, balanceInfo, core, balanceModeManager, weightProvider, testSpecificationProvider, customerReportFileHandler)
        {
        }
    }
}
