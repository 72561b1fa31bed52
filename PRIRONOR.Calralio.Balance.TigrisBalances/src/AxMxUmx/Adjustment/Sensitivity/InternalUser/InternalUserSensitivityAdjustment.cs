/*
 * Reuses the general internal-user sensitivity adjustment for this balance family, passing
 * dependencies through unchanged. ShowMeasurements is overridden to return true in every case.
 */
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser
{
    public class InternalUserSensitivityAdjustment : Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustment
    {
        public InternalUserSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(sicsClient, balance, balanceModeManager)
        {
        }
        
        public override bool ShowMeasurements => true;
    }
}
