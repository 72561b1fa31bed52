/*
 * View model for the workflow piston home position adjustment; it forwards the activity and media
 * manager to its base and overrides nothing.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonHomePosition.Workflow
{
    public class DDriveAdjustmentActivityViewModel : PistonHomePositionAdjustmentBaseActivityViewModel
    {
        public DDriveAdjustmentActivityViewModel(DDriveAdjustmentActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) {}
    }
}
