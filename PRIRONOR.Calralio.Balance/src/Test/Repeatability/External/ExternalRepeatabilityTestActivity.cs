using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.External
{
    /// <summary>
    /// Service activity for External repeatability test.
    /// </summary>
    public class ExternalRepeatabilityTestActivity : ExternalRepeatabilityBaseTestActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalRepeatabilityTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="balanceModeManager">balance modes manager</param>
        /// <param name="weightProvider">The weight provider.</param>
        /// <param name="testSpecificationProvider">Test specification provider.</param>
        /// <param name="core">The Core.</param>
        /// <exception cref="ArgumentNullException">
        /// Is thrown when kernel is null.
        /// </exception>
        public ExternalRepeatabilityTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider,
            ICore core)
            : base(recordService, balance, balanceModeManager, weightProvider, testSpecificationProvider, core)
        {
        }
    }
}
