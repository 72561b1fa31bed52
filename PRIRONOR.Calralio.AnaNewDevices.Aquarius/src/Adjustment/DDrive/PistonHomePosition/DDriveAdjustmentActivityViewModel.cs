/*
 * View model for the piston home position adjustment that relies on its base class for everything
 * except returning true for ShowRemarks, which the Workflow variant leaves at the base value.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonHomePosition
{
    public class DDriveAdjustmentActivityViewModel : PistonHomePositionAdjustmentBaseActivityViewModel
    {
        public override bool ShowRemarks => true;
        public DDriveAdjustmentActivityViewModel(DDriveAdjustmentActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) {}
 }
}
