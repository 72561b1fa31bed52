/*
 * Burette module definition view model that reuses the shared base view model and only supplies
 * the single-module functional test instruction text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Burette.DefineModules
{
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.SingleModuleFunctionalTestDefineModulesInstruction;

        public DefineModulesActivityViewModel(DefineModulesActivity activity) : base(activity)
        {
        }
    }
}
