/*
 * Juno home activity; passes the core and the Juno balance state unchanged to its base.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class HomeActivity : MarcoPolo.HomeActivity
	{
		public HomeActivity(Calralio.ICore core, JunoBalanceState balanceState)
			: base(core, balanceState) {}
	}
}
