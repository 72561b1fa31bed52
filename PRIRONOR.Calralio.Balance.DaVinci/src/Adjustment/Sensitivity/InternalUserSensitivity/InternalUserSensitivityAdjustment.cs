/*
 * Runs the user-started sensitivity calibration with the internal weight over the SICS client.
 * Execute resets the calibration flags, reads the legal request timeout from the balance, resets
 * the new linearity sensitivity values and sends INTERNAL_CAL_VALUE with that timeout. Unlike the
 * service variants, it issues no LEVEL command first. EnsureModeAsync chooses the mode: approved
 * models are switched into service mode, and others use the base mode handling.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity
{
    public class InternalUserSensitivityAdjustment : UserSensitivityAdjustmentBase, IIntUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;
        private readonly IBuiltInWeights _builtInWeights;

        private int _numberOfInternalWeights;

        public InternalUserSensitivityAdjustment(ISicsClient sicsClient, IBuiltInWeights builtInWeights, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            if (sicsClient == null) { throw new ArgumentNullException("sicsClient"); }
            if (builtInWeights == null) { throw new ArgumentNullException("builtInWeights"); }

            _sicsClient = sicsClient;
            _builtInWeights = builtInWeights;
        }

        public override async Task Execute(CancellationToken cancellationToken)
        {            
                SetCalibrated(false);
                CalibrationTolerate = false;
                // The timeout is read before the calibration command so that the command below can
                // wait this long for its replies.
                int responseTimeout = await Sics.GetLegalRequestTimeout(_sicsClient);
                ClearLinearitySensitivityNew();
                // The clear call runs first, so the update with 1 starts from an empty set before
                // the calibration command is sent.
                UpdateLinearitySensitivityNew(1);

                await SendCommandGetDataAndRecalc(_sicsClient, "INTERNAL_CAL_VALUE " + Sics.INTERNAL_SENSITIVITY_WEIGHT_ID, CalibrationData, arg => arg.Count == 1 || arg.Count == 6, cancellationToken, responseTimeout);
        }

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // One-field replies are ignored, six-field replies reach the base handler, and any
            // other count raises ResponseParsingException.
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

        public override async Task EnsureModeAsync(CancellationToken cancellationToken)
        {
            var result = await Balance.IsApprovedModel(cancellationToken);
            if (result)
            {
                // The callback passed for the mode change sets State back to Idle.
                await BalanceModeManager.EnsureModeAsync(BalanceMode.Service, state => { State = SensitivityAdjustmentState.Idle; }, cancellationToken);
            }
            else
            {
                await base.EnsureModeAsync(cancellationToken);
            }
        }
    }

}
