/*
 * HE home activity; its constructor requires an HEBalanceState and passes it, with the core, to
 * the shared home activity.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.HomeActivity
{
    public class HomeActivity : PRIRONOR.Calralio.Balance.MoistureAnalyzer.HomeActivity
    {
        public HomeActivity(ICore core, HEBalanceState balanceState)
            : base(core, balanceState)
        {
        }
    }
}
