/*
 * PBK home view model that adds nothing to the base and only passes the activity and core through.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK
{
    public class HomeActivityViewModel : OemBalances.HomeActivityViewModel
    {
        public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core)
        {
        }

    }
}
