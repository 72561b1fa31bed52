using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedOptional
{
    /// <summary>
    /// Service activity for Repeatability test.
    /// </summary>
    public class McCertificateExternalRepeatabilityCombinedOptionalTestActivity
        : ExternalRepeatabilityCombinedBaseTestActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateExternalRepeatabilityCombinedOptionalTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="balanceModeManager">balance modes manager</param>
        /// <param name="balanceInfo">The balance info.</param>
        /// <param name="core">The Core.</param>
        /// <param name="weightProvider">The weight provider.</param>
        /// <param name="testSpecificationProvider">Test specification provider.</param>
        /// <param name="customerReportFileHandler">Provider for customer report file handling</param>
        /// <exception cref="ArgumentNullException">
        /// Is thrown when kernel is null.
        /// </exception>
        public McCertificateExternalRepeatabilityCombinedOptionalTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IBalanceInfo balanceInfo,
            ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider, customerReportFileHandler, isMandatoryTest: false)
        {
        }
    }
}
