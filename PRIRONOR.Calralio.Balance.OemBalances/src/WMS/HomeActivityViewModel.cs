/*
 * WMS home view model that forwards the WMS home activity and core unchanged to the shared OEM
 * view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.OemBalances.Balance;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS
{
    public class HomeActivityViewModel : OemBalances.HomeActivityViewModel
    {
        public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core)
        {
        }
    }
}
