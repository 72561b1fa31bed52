/*
 * Sets up the multi cell eccentricity test activity, which adds nothing to
 * McEccentricityBaseTestActivity beyond wiring its dependencies.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity.MC
{
    public class McEccentricityTestActivity : McEccentricityBaseTestActivity
    {
        /// <summary>
        /// Forwards every service in the base's order and passes null for the last base parameter,
        /// the slot that the certificate variant fills with an ICustomerReportFileHandler.
        /// </summary>
        public McEccentricityTestActivity(IRecordService recordService, IBalance balance, IBalanceInfo balanceInfo, ICore core, 
                                          IBalanceModeManager balanceModeManager,
                                          IWeightProvider weightProvider, ITestSpecificationProvider testSpecificationProvider) 
            : base(recordService, balance, balanceInfo, core, balanceModeManager, weightProvider, testSpecificationProvider, null)
        {
        }
    }
}
