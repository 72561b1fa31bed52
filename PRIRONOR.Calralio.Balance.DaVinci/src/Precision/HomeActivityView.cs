/*
 * Precision home activity view that adds nothing to its shared base.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Precision
{
    public class HomeActivityView : DaVinci.HomeActivityView
    {

    }
}
