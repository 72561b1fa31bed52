/*
 * Home activity that keeps the balance state it receives, so the view model can read it through
 * MarcoPoloBalanceState.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.LE {
    public class HomeActivity : Home.HomeActivity {
        public MarcoPoloBalanceState MarcoPoloBalanceState { get; }

        public HomeActivity(ICore core, MarcoPoloBalanceState balanceState) : base(core, balanceState) => MarcoPoloBalanceState = balanceState;

    }

}
