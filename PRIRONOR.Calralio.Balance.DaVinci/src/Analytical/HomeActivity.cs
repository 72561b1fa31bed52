/*
 * Analytical variant of the DaVinci home activity; its constructor turns HasAnalogPcbacId off
 * after the base constructor has run.
 */
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical
{
	public class HomeActivity : DaVinci.HomeActivity
	{
		public HomeActivity(ICore core, DaVinciBalanceState balanceState, IModularBalance modularBalance) : base(core, balanceState, modularBalance)
		{
			// NOTE: DEV-11516
			HasAnalogPcbacId = false;
		}

	}
}
