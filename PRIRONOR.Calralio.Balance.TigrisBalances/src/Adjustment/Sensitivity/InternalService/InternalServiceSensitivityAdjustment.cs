/*
 * Internal-weight service sensitivity adjustment that adds nothing to its base; the constructor
 * passes the client, the balance and the mode manager straight through.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.InternalService;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService
{
	public class InternalServiceSensitivityAdjustment : InternalServiceSensitivityBaseAdjustment
	{
		public InternalServiceSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
			: base(sicsClient, balance, balanceModeManager)
		{
		}
	}
}
