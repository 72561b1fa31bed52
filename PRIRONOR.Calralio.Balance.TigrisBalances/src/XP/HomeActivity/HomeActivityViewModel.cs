/*
 * Declares an XP home view model that adds no behaviour of its own and hands its XP home activity
 * and core to the shared Tigris home view model.
 */
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP.HomeActivity
{
	public class HomeActivityViewModel : TigrisBalances.HomeActivityViewModel
	{
		public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core)
		{
		}
	}
}
