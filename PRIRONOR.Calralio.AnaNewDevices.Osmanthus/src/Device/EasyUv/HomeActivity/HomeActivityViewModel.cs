/*
 * View model for the EasyUv home activity, typed to this namespace's HomeActivity; activity, core
 * and media manager all go to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.HomeActivity;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Device.EasyUv.HomeActivity
{
    public class HomeActivityViewModel : HomeBaseActivityViewModel
    {
        public HomeActivityViewModel(HomeActivity activity, ICore core, IMediaManager mediaManager)
           : base(activity, core, mediaManager)
        { }
    }
}
