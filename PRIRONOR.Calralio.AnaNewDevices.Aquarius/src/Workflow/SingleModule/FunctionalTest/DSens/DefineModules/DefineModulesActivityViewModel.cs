/*
 * View model for the dSens module definition step. It keeps the shared define-modules behaviour
 * and replaces only the instruction text, which it takes from the single-module functional test
 * define-modules resource.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DSens.DefineModules
{
    public class DefineModulesActivityViewModel : DefineModulesBaseActivityViewModel
    {
        #region protected properties
        protected override string InstructionText => AquariusText.SingleModuleFunctionalTestDefineModulesInstruction;
        #endregion

        #region constructor(s)

        public DefineModulesActivityViewModel(DefineModulesActivity activity) : base(activity)
        {
        }
        #endregion
    }
}
