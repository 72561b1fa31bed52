/*
 * View model for the burette define-modules step; it keeps all base behaviour and only supplies
 * the burette calibration instruction text shown to the user.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Burette.DefineModules
{
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        protected override string InstructionText
        {
            get { return AquariusText.BuretteCalibrationDefineModulesInstruction; }
        }

        public DefineModulesActivityViewModel(DefineModulesActivity activity)
            : base(activity)
        {
        }
    }
}
