/*
 * View model for setting the optical unit ID. It supplies the instruction text and hides the reset
 * button; editing works as the base view model provides.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class SetOpticalUnitIdActivityViewModel : ModifyDataActivityViewModel
    {
        protected override string InstructionText => OsmanthusText.OpticalUnitIdNumberInstruction;
        public override bool ShowResetButton => false;

        public SetOpticalUnitIdActivityViewModel(SetOpticalUnitIdActivity activity) : base(activity)
        {
            
        }
    }
}
