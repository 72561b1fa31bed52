using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.Internal
{
    /// <summary>
    /// Service activity for Repeatability test.
    /// </summary>
    public class McCertificateInternalRepeatabilityAbaTestActivity
        : InternalRepeatabilityAbaBaseTestActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateInternalRepeatabilityAbaTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="balanceModeManager">balance modes manager</param>
        /// <param name="balanceInfo">The balance info.</param>
        /// <param name="core">The Core.</param>
        /// <param name="weightProvider">The weight provider.</param>
        /// <param name="testSpecificationProvider">Test specification provider.</param>
        /// <param name="builtInWeights">Built in weights, used in </param>
        /// <param name="customerReportFileHandler">Provider for customer report file handling</param>
        /// <exception cref="ArgumentNullException">
        /// Is thrown when kernel is null.
        /// </exception>
        public McCertificateInternalRepeatabilityAbaTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IBalanceInfo balanceInfo,
            ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            IBuiltInWeights builtInWeights,
            ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, balance, balanceModeManager, balanceInfo, core, weightProvider, testSpecificationProvider, builtInWeights, customerReportFileHandler)
        {
        }
    }
}
