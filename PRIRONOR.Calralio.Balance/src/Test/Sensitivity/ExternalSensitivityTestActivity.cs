using System;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;


namespace PRIRONOR.Calralio.Balance.Test.Sensitivity
{
    /// <summary>
    /// Service activity for External sensitivity test.
    /// </summary>
    public class ExternalSensitivityTestActivity
        : SensitivityTestBaseActivity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalSensitivityTestActivity"/> class.
        /// </summary>
        /// <param name="recordService">The record service.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="balanceModeManager">Balance mode manager for the connected balance.</param>
        /// <param name="core">The Core.</param>
        /// <param name="weightProvider">The weight provider.</param>
        /// <param name="testSpecificationProvider">Test specification provider.</param>
        /// <exception cref="ArgumentNullException">
        /// Is thrown when kernel is null.
        /// </exception>
        public ExternalSensitivityTestActivity(
            IRecordService recordService,
            IBalance balance,
            IBalanceModeManager balanceModeManager,
            ICore core,
            IWeightProvider weightProvider,
            ITestSpecificationProvider testSpecificationProvider)
            : base(recordService, balance, balanceModeManager, core, weightProvider, testSpecificationProvider)
        {
        }

        /// <summary>
        /// Determines whether it is possible to step back to the previous activity service step.
        /// </summary>
        /// <returns>True if it is possible that this activity will stop. False otherwise.</returns>
        public override bool CanUndo()
        {
            // While waiting for the load to become stable, stepping back is refused; all other
            // states follow the base rule.
            if (this.State == SensitivityState.AwaitingLoadStability)
            {
                return false;
            }

            return base.CanUndo();
        }
    }
}
