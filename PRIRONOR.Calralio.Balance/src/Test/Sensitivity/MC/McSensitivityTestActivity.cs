using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Sensitivity.MC
{
    /// <summary>
    /// Service activity for McSensitivity test.
    /// </summary>
    public class McSensitivityTestActivity
        : McSensitivityBaseTestActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McSensitivityTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="balanceInfo">The balance info.</param>
        /// <param name="balanceModeManager">balance modes manager</param>
        /// <param name="core">The Core.</param>
        /// <param name="weightProvider">The weight provider.</param>
        /// <param name="testSpecificationProvider">Test specification provider.</param>
        /// <exception cref="ArgumentNullException">
        /// Is thrown when kernel is null.
        /// </exception>
        public McSensitivityTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceInfo balanceInfo,
            IBalanceModeManager balanceModeManager,
            ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceInfo, balanceModeManager, core, weightProvider, testSpecificationProvider, null)
        {
        }
    }
}
