/*
 * Home activity that keeps the Tigris balance state it is constructed with, in addition to passing
 * it to the base activity.
 */
using PRIRONOR.Calralio.Balance.Home;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class HomeActivity : Home.HomeActivity
    {
        public override string Name => "";
        public TigrisBalanceState TigrisBalanceState { get; protected set; }

        public HomeActivity(ICore core, TigrisBalanceState balanceState) : base(core, balanceState)
        {
            TigrisBalanceState = balanceState;
        }
    }
}
