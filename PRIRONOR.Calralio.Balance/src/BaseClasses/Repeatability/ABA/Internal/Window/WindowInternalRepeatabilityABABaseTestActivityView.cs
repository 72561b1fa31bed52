/*
 * Window-specific view type that reuses the internal ABA view's layout unchanged.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal.Window
{
    public class WindowInternalRepeatabilityAbaBaseTestActivityView : InternalRepeatabilityAbaBaseTestActivityView
    {
        public WindowInternalRepeatabilityAbaBaseTestActivityView()
        {
        }
    }
}
