/*
 * Precision home view model that forwards its activity and core unchanged to the shared base.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Precision
{
    public class HomeActivityViewModel : DaVinci.HomeActivityViewModel
    {
        public HomeActivityViewModel(DaVinci.HomeActivity activity, ICore core) : base(activity, core)
        {

        }
    }
}
