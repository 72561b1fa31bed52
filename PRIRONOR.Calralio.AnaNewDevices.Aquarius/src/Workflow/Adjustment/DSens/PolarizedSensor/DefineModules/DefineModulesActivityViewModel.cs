/*
 * View model for DSens module definition during adjustment; it keeps all base behaviour and
 * replaces only the instruction text, with AdjustmentDefineModulesInstruction.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.DefineModules
{
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.AdjustmentDefineModulesInstruction;

        public DefineModulesActivityViewModel(DefineModulesActivity activity)
          : base(activity)
        {
        }
    }
}
