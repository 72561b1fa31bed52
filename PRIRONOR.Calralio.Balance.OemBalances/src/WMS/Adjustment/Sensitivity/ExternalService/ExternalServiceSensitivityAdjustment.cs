/*
 * WMS external service sensitivity adjustment that adds no behaviour of its own: it passes the
 * SICS client, balance and balance-mode manager straight to its base adjustment.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustment : ExternalServiceSensitivityBaseAdjustment
    {
        public ExternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) :
            base(sicsClient, balance, balanceModeManager)
        {
        }
    }
}
