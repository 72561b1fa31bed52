/*
 * Analytical view model that passes its activity and core straight to the DaVinci base.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical
{
	public class HomeActivityViewModel : DaVinci.HomeActivityViewModel
	{
		public HomeActivityViewModel(DaVinci.HomeActivity activity, ICore core) : base(activity, core)
		{
		}
	}
}
