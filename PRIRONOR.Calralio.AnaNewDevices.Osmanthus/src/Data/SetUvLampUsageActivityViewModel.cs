/*
 * View model for setting the lamp usage. It supplies the prompt for a new value and hides the
 * reset button, while editing stays enabled as the base view model provides.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class SetUvLampUsageActivityViewModel : ModifyDataActivityViewModel
    {
        protected override string InstructionText => OsmanthusText.SetNewLampUsageValue;
        public override bool ShowResetButton => false;

        public SetUvLampUsageActivityViewModel(SetUvLampUsageActivity activity) : base(activity)
        {
            
        }
    }
}
