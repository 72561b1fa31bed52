/*
 * View model for the lamp usage reset. It supplies the instruction text and hides both the reset
 * button and editing, so the user can only go ahead with the prepared value.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class ResetLampUsageActivityViewModel : ModifyDataActivityViewModel
    {
        protected override string InstructionText => OsmanthusText.ClickFinishToResetActualLampUsageValue;

        public override bool ShowResetButton => false;

        public override bool CanEdit => false;

        public ResetLampUsageActivityViewModel(ResetLampUsageActivity activity): base(activity) {}
    }
}
