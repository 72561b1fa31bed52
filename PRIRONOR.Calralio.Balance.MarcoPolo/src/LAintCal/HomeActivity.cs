/*
 * Home activity that takes the LAintCal balance state and forwards it to its base.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.LAintCal {
    public class HomeActivity : MarcoPolo.HomeActivity {
        public HomeActivity(ICore core, LAintCalBalanceState balanceState) : base(core, balanceState) {
        }
    }
}
