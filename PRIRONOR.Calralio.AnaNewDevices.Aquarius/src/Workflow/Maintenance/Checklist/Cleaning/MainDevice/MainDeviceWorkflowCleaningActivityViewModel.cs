/*
 * View model for the main device cleaning step in the workflow. It adds nothing to
 * MainDeviceCleaningActivityViewModel and accepts any MainDeviceCleaningActivity, forwarding it
 * and the media manager.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.MainDevice
{
    public class MainDeviceWorkflowCleaningActivityViewModel : MainDeviceCleaningActivityViewModel
    {
        public MainDeviceWorkflowCleaningActivityViewModel(MainDeviceCleaningActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
