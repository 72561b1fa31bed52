/*
 * Analytical view type that adds nothing to the shared DaVinci home activity view.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical
{
	public class HomeActivityView : DaVinci.HomeActivityView
	{
		public HomeActivityView()
		{
		}
	}
}
