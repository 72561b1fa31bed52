/*
 * Precision home activity that reuses the shared activity unchanged except that it sets
 * HasAnalogPcbacId to false after base construction.
 */
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Precision
{
    public class HomeActivity : DaVinci.HomeActivity
    {
        public HomeActivity(ICore core, DaVinciBalanceState balanceState, IModularBalance modularBalance) : base(core, balanceState, modularBalance)
        {
            HasAnalogPcbacId = false;
        }
    }
}
