/*
 * Runs the external-weight service sensitivity calibration over the SICS client and filters the
 * replies it receives. Execute clears the calibrated state and tolerance flag and runs a LEVEL
 * command. It then sends the sensitivity calibration command and hands the collected replies to
 * the base class for recalculation. OnNewResponse forwards only six-field replies to the base
 * class.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.ExternalServiceSensitivity
{        
    public class ExternalServiceSensitivityAdjustment : ServiceSensitivityAdjustmentBase, IExtServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;
          
        public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            if (sicsClient == null) { throw new ArgumentNullException("sicsClient"); }

            _sicsClient = sicsClient;
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // A one-field reply is skipped without reaching the base handler, matching the
            // one-or-six-field predicate passed in Execute.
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

        public override async Task Execute(CancellationToken cancellationToken)
        {
            SetCalibrated(false);
            CalibrationTolerate = false;

            // The predicate accepts the LEVEL reply that reports LevelChange.Unchanged.
            await _sicsClient.Execute("LEVEL", arg => arg.Change == LevelChange.Unchanged, cancellationToken);

            await SendCommandGetDataAndRecalc(_sicsClient, Sics.SENSITIVITY_CALIBRATION, CalibrationData, arg => arg.Count == 1 || arg.Count == 6, cancellationToken);
        }        
    }
}
