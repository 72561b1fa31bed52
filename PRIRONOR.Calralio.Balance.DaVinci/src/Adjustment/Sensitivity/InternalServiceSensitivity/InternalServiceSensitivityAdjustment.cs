/*
 * Runs the service sensitivity calibration with the internal weight over the SICS client. Execute
 * resets the calibrated state and tolerance flag and waits on a LEVEL command. It then sends
 * INTERNAL_CAL_VALUE with the internal weight id and passes the collected replies to the base
 * class for recalculation. OnNewResponse drops one-field replies, forwards six-field ones and
 * rejects any other length.
 */
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity
{
    using Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
    using BaseClasses.Sensitivity.Adjustment;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public class InternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IIntServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public InternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            if (sicsClient == null) { throw new ArgumentNullException("sicsClient"); }

            _sicsClient = sicsClient;
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {            
            SetCalibrated(false);
            CalibrationTolerate = false;

            await _sicsClient.Execute("LEVEL", arg => arg.Change == LevelChange.Unchanged, cancellationToken);

            // The command string is the literal prefix, a space and
            // Sics.INTERNAL_SENSITIVITY_WEIGHT_ID, and replies of one or six fields are accepted.
            await SendCommandGetDataAndRecalc(_sicsClient, "INTERNAL_CAL_VALUE " + Sics.INTERNAL_SENSITIVITY_WEIGHT_ID, CalibrationData, arg => arg.Count == 1 || arg.Count == 6, cancellationToken);
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1)
            {
                return;
            }
            if (data.Count != 6)
            {
                throw new ResponseParsingException();
            }
            base.OnNewResponse(data);
        }
    }
}
