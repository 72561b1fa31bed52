/*
 * View model for the main-device workflow activity; it adds nothing and passes the activity and
 * media manager to the shared main-device view-model base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice.Workflow
{
    public class MainDeviceWorkflowTestActivityViewModel : MainDeviceTestBaseActivityViewModel
    {
        #region Con-/Destructor

        public MainDeviceWorkflowTestActivityViewModel(MainDeviceWorkflowTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }

        #endregion
    }
}
