/*
 * View model for the main-device test activity with no members of its own; it hands the activity
 * and media manager to MainDeviceTestBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice
{
    public class MainDeviceTestActivityViewModel : MainDeviceTestBaseActivityViewModel
    {
        #region Con-/Destructor

        public MainDeviceTestActivityViewModel(MainDeviceTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }

        #endregion
    }
}
