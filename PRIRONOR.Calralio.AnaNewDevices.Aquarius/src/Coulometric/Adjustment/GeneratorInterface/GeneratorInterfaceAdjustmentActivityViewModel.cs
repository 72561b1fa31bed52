/*
 * Chooses the instruction text shown for the generator interface adjustment step. The choice
 * depends on whether a test is running and on the module checks that the adjustment activity
 * exposes.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
    using PRIRONOR.Calralio.Style.Controls;

    public class GeneratorInterfaceAdjustmentActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        public override bool ShowRemarks => true;

        /// <summary>
        /// Typed reference to the activity, kept so that Instruction can read its module checks.
        /// </summary>
        private readonly GeneratorInterfaceAdjustmentActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                // Any value other than true falls through to the module checks, so the running
                // text appears only while a test is active.
                if (IsTestRunning == true)
                {
                    return new Instruction(AquariusText.AdjustmentIsRunning, AquariusText.PerformAdjustmentAndReturnToLars);
                }
                else
                {

                    // The DSM check comes first, so a module missing from DSM shows only that
                    // warning; the customer-id warning is reached only when this first check does
                    // not return.
                    if (_activity.ModulesAreInDsm == false)
                    {
                        return new Instruction($"{AquariusText.ConnectedGeneratorElectrodeDoesNotExistInDsm}\n{AquariusText.ClickAdjustmentButtonToStartAdjustment}\n{AquariusText.AfterAGeneratorInterfaceAdjustmentNote}", AquariusText.AfterAdjustmentsClickFinish, InstructionCharacter.Ampere);
                    }
                    else if (_activity.ModulesHaveSameCustomerIdAsEva == false)
                    {
                        return new Instruction($"{AquariusText.ConnectedGeneratorElectrodeHasDifferentCustomerId}\n{AquariusText.ClickAdjustmentButtonToStartAdjustment}\n{AquariusText.AfterAGeneratorInterfaceAdjustmentNote}", AquariusText.AfterAdjustmentsClickFinish, InstructionCharacter.Ampere);
                    }
                }

                // Reached when neither module check returned a warning; this plain instruction is
                // built without an InstructionCharacter.
                return new Instruction(AquariusText.ClickAdjustmentButtonToStartAdjustment + "\n" + AquariusText.AfterAGeneratorInterfaceAdjustmentNote, AquariusText.AfterAdjustmentsClickFinish);
            }
        }

        public GeneratorInterfaceAdjustmentActivityViewModel(GeneratorInterfaceAdjustmentActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
