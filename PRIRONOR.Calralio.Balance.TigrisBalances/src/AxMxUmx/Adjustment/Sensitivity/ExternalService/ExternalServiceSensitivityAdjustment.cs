/*
 * Extends the shared external-service sensitivity adjustment so that each run first enters the
 * operator-test state and then runs the base Execute unchanged. The constructor forwards the
 * client, balance and mode manager.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustment : PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustment
    {
        /// <summary>
        /// Adds no state of its own; all three dependencies are stored and used only by the base.
        /// </summary>
        public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(sicsClient, balance, balanceModeManager)
        {
        }
        /// <summary>
        /// Enters WaitingOperatorTest before the base run so the operator instruction shows while
        /// the adjustment proceeds.
        /// </summary>
        public override async Task Execute(CancellationToken cancellationToken)
        {
            State = SensitivityAdjustmentState.WaitingOperatorTest;
            // Exceptions and cancellation from the base run propagate to the caller unchanged,
            // since nothing here catches them.
            await base.Execute(cancellationToken);
        }
    }
}
