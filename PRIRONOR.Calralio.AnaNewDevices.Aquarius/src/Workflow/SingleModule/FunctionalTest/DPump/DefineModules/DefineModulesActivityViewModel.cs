/*
 * View model for the dPump module definition step, built around the dPump DefineModulesActivity
 * and changing only the instruction text.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DPump.DefineModules
{
    using BaseClasses.Workflow.DefineModules;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

    /// <summary>
    /// Define modules activity view model class.
    /// </summary>
    public class DefineModulesActivityViewModel: DefineModulesBaseActivityViewModel
    {
        #region Properties
        /// <summary>
        /// Shows the instruction text shared by single-module functional tests, not a text specific
        /// to dPump.
        /// </summary>
        protected override string InstructionText => AquariusText.SingleModuleFunctionalTestDefineModulesInstruction;

        #endregion

        #region Constructor

        public DefineModulesActivityViewModel(DefineModulesActivity activity) : base(activity)
        {
        }

        #endregion
    }
}
