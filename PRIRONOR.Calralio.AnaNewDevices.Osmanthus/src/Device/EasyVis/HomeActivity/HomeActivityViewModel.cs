/*
 * View model for the EasyVis home activity, bound by type to this namespace's HomeActivity; core
 * and media manager go straight to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.HomeActivity;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyVis.HomeActivity
{
    public class HomeActivityViewModel : HomeBaseActivityViewModel
    {
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager) 
            : base(activity, core, mediaManager)
        { }
    }
}
