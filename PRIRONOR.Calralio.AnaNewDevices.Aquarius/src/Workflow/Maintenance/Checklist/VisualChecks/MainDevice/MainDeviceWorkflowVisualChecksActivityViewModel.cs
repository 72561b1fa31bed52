/*
 * View model for the workflow main-device visual checks that passes the activity and media manager
 * to the shared visual-checks view model and adds no behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.MainDevice;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.MainDevice
{
    public class MainDeviceWorkflowVisualChecksActivityViewModel : MainDeviceVisualChecksActivityViewModel
    {
        public MainDeviceWorkflowVisualChecksActivityViewModel(MainDeviceWorkflowVisualChecksActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
