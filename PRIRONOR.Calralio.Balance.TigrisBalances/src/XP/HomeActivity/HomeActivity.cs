/*
 * Declares an XP-specific home activity that adds no behaviour of its own and passes the core and
 * an XP balance state to the shared Tigris home activity.
 */
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP.HomeActivity
{
	public class HomeActivity : TigrisBalances.HomeActivity
	{
		public HomeActivity(ICore core, XpBalanceState balanceState) : base(core, balanceState)
		{
		}
	}
}
