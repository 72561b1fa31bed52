/*
 * Chooses the instruction text for the generator electrode test screen. While no test is running,
 * the getter checks whether the modules are in the DSM, then whether their customer id matches the
 * Eva. For the first check that fails, it puts a warning line before the standard instruction.
 * While a test runs, the base class instruction is shown instead.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.GeneratorElectrode
{
    public class GeneratorElectrodeTestActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        /// <summary>
        /// Kept with its concrete type so the getter can read the module checks, which the base
        /// view model is not given in this type.
        /// </summary>
        private readonly GeneratorElectrodeTestActivity _activity;

        #region Overrides of ViewModelBase
        public override Style.Controls.Instruction Instruction
        {
            get
            {
                if (!IsTestRunning)
                {
                    // The DSM check comes first. If both checks fail, only the DSM warning is
                    // shown; for example, a module missing from the DSM with a different customer
                    // id shows only the DSM text.
                    if(!_activity.ModulesAreInDsm)
                        return new Style.Controls.Instruction($"{AquariusText.ConnectedGeneratorElectrodeDoesNotExistInDsm}\n{AquariusText.GeneratorElectrodeFunctionalTestInstruction}", Style.Controls.InstructionCharacter.WARNING);

                    if (!_activity.ModulesHaveSameCustomerIdAsEva)
                        return new Style.Controls.Instruction($"{AquariusText.ConnectedGeneratorElectrodeHasDifferentCustomerId}\n{AquariusText.GeneratorElectrodeFunctionalTestInstruction}",Style.Controls.InstructionCharacter.WARNING);
                    
                    // When both checks pass, the plain instruction is shown without the WARNING
                    // character.
                    return new Style.Controls.Instruction(AquariusText.GeneratorElectrodeFunctionalTestInstruction);

                }
                return base.Instruction;
            }
        }
        #endregion

        public GeneratorElectrodeTestActivityViewModel(GeneratorElectrodeTestActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
