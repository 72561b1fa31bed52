/*
 * WPF view and view model for the single-item door test. Neither adds behaviour; both pass their
 * dependencies straight to the shared door-test base types.
 */
using System.Windows;
using PRIRONOR.Calralio.Balance.Checklist.DoorTest;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XPE_Analytical_Pipette.DoorTest
{
    public partial class XPE26PcDoorTestActivityView : ActivityView
    {
        public XPE26PcDoorTestActivityView()
        {
            // Loads the XAML markup defined for this view.
            InitializeComponent();
        }
    }

    public class XPE26PcDoorTestActivityViewModel : DoorTestActivityViewModel
    {
        public XPE26PcDoorTestActivityViewModel(XPE26PcDoorTestActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
