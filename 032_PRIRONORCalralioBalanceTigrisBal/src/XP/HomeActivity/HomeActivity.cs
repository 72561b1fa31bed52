using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Exceptions;
using PRIRONOR.Calralio.Balance.Icons;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances.HomeActivity.StateManagement;
using PRIRONOR.Calralio.Balance.TigrisBalances.Xe.Info;
using PRIRONOR.Calralio.Balance.TigrisBalances.Xe.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances.Xe.State;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Services.Patrol;
using PRIRONOR.Calralio.Workflow;
using Base;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Device.Description;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP.HomeActivity
{
	/// <summary>
	/// Home screen for XP balances; its behaviour comes from the shared base, with XpBalanceState
	/// supplying the level-sensor handling.
	/// </summary>
	public class HomeActivity : TigrisBalances.HomeActivity
	{
		public HomeActivity(ICore core, XpBalanceState balanceState) : base(core, balanceState)
		{
		}
	}
}
