using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Sensitivity.McCertificate
{
    /// <summary>
    /// Service activity for McCertificateSensitivity test.
    /// </summary>
    public class McCertificateSensitivityTestActivity
        : McSensitivityBaseTestActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateSensitivityTestActivity "/> class.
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
        public McCertificateSensitivityTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceInfo balanceInfo,
            IBalanceModeManager balanceModeManager,
            ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, balance, balanceInfo, balanceModeManager, core, weightProvider, testSpecificationProvider, customerReportFileHandler)
        {
        }
    }
}
