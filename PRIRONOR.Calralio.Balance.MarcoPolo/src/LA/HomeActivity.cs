/*
 * Home activity that only forwards the core and balance state to its base.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA {
    public class HomeActivity : MarcoPolo.HomeActivity {
        public HomeActivity(ICore core, MarcoPoloBalanceState balanceState) : base(core, balanceState) {
        }
    }
}
