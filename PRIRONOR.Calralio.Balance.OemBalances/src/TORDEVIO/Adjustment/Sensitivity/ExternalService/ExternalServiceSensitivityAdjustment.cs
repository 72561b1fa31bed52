/*
 * Performs the external-weight service sensitivity adjustment on a TORDEVIO balance. The base
 * class drives the procedure and gets its SICS command from GetSicsCommand. Reply lines come back
 * through OnNewResponse, which filters them by field count before the base class sees them.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;

namespace PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustment : BaseClasses.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityBaseAdjustment, IExtServiceSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;
    
        public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(balance, balanceModeManager)
        {
            if (sicsClient == null) throw new ArgumentNullException("sicsClient");
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// Builds an XP0624 list command whose single argument is the weight, with a 100000 ms
        /// timeout; replies go to OnNewResponse.
        /// </summary>
        protected override SicsCommand GetSicsCommand(decimal weight)
        {
            return new ListReadCommand(_sicsClient, OnNewResponse, "XP0624") { TimeoutMs = 100000 }.AddArgument(weight);
        }

        /// <summary>
        /// One-field lines are ignored, six-field lines go to the base parser, and any other count
        /// throws ResponseParsingException.
        /// </summary>
        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            switch (data.Count)
            {
                case 1:
                    return;
                case 6:
                    base.OnNewResponse(data);
                    break;
                default:
                    throw new ResponseParsingException();
            }
        }

        /// <summary>
        /// Resets the lock, user-weight and rereference counters before the base run, so values
        /// from an earlier run do not carry over.
        /// </summary>
        public override async Task Execute(CancellationToken cancellationToken)
        {
            LockCount = 0;
            UserSensitivityWeight = 0;
            RereferenceCount = 0;
            await base.Execute(cancellationToken);
        }
    }
}
