/*
 * Reuses DoorTestActivityViewModel unchanged; the constructor only narrows the activity argument
 * to XPR26PcDoorTestActivity before passing it on.
 */
using PRIRONOR.Calralio.Balance.Checklist.DoorTest;

namespace PRIRONOR.Calralio.Balance.DaVinci.XPR_Analytical_Pipette.DoorTest
{
    public class XPR26PcDoorTestActivityViewModel : DoorTestActivityViewModel
    {
        public XPR26PcDoorTestActivityViewModel(XPR26PcDoorTestActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
