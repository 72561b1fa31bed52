/*
 * Supplies the SICS command for the external user sensitivity adjustment on TORDEVIO balances; the
 * base class runs the procedure and handles replies.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Balance.OemBalances.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Adjustment.Sensitivity.ExternalUser
{
    public class ExternalUserSensitivityAdjustment : ExternalUserSensitivityBaseAdjustment, IExternalUserSensitivityAdjustment
    {
        private readonly ISicsClient _sicsClient;

        public ExternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
            : base(sicsClient, balance, balanceModeManager)
        {
            // The client is kept locally for building commands; unlike the service variants, it is
            // not null-checked here.
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// The balance runs the adjustment with the external weight it holds as its adjustment weight.
        /// </summary>
        protected override SicsCommand GetSicsCommand()
        {
            // Unlike the service variant, C2 takes no weight argument, and reply lines go to the
            // inherited OnNewResponse.
            return new ListReadCommand(_sicsClient, OnNewResponse, "C2") { TimeoutMs = 100000 };
        }
    }
}
