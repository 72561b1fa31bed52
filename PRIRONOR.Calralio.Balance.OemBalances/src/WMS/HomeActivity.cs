/*
 * WMS home activity that passes the WMS balance state to the shared OEM home activity and also
 * stores it as OemBalanceState.
 */
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.OemBalances.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS
{
    public class HomeActivity : OemBalances.HomeActivity
    {
        public HomeActivity(ICore core, WmsBalanceState balanceState) : base(core, balanceState)
        {
            OemBalanceState = balanceState;
        }
    }
}
