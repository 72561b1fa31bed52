/*
 * Home view model that adds nothing to its base and only passes the activity, core and media
 * manager on.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LAintCal {
    public class HomeActivityViewModel : MarcoPolo.HomeActivityViewModel {
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager) : base(activity, core, mediaManager) {
        }
    }
}
