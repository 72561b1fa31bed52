/*
 * View model for the d-drive module-definition step. It binds to the d-drive DefineModulesActivity
 * and gives the base view model the calibration-specific module-definition instruction text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.DDrive.DefineModules {
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel {
        public DefineModulesActivityViewModel(DefineModulesActivity activity) : base(activity) {}
        protected override string InstructionText { get { return AquariusText.CalibrationDefineModulesInstruction; } }
    }
}
