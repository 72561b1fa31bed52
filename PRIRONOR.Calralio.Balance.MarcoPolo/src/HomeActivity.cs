/*
 * Home activity that passes the core and MarcoPolo balance state to the shared base and exposes
 * that state with its specific type.
 */
using System.Windows;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    using PRIRONOR.Calralio.Balance.Home;

    public class HomeActivity : Calralio.Balance.Home.HomeActivity
    {
        public MarcoPoloBalanceState MarcoPoloBalanceState { get; }

        public HomeActivity(ICore core, MarcoPoloBalanceState balanceState)
            : base(core, balanceState)
        {
            MarcoPoloBalanceState = balanceState;
        }
    }
}
