/*
 * View model for the serial number activity. It supplies the instruction text and hides the reset
 * button; editing works as the base view model provides.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class SerialNumberActivityViewModel : ModifyDataActivityViewModel
    {
        protected override string InstructionText => OsmanthusText.SerialNumberInstruction;
        public override bool ShowResetButton => false;

        public SerialNumberActivityViewModel(SerialNumberActivity activity) : base(activity)
        {
            
        }
    }
}
