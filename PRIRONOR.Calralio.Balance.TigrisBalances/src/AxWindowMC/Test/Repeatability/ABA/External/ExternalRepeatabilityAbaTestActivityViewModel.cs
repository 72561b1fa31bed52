/*
 * Chooses the operator instruction for the external-weight ABA repeatability test. An error
 * instruction takes precedence over everything else. The preload-weight step gets its own prompt,
 * which asks the operator to place the weight, check that the reading is near zero and confirm.
 * Every other state falls through to the base view model's instruction.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.External
{
    public class ExternalRepeatabilityAbaTestActivityViewModel : ExternalRepeatabilityAbaBaseTestActivityViewModel
    {
        public ExternalRepeatabilityAbaTestActivityViewModel(ExternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                // This is checked first, so an active error hides the preload prompt even while
                // the activity is in the PlacePreloadWeight state.
                var errorInstruction = InstructionErrorState;
                if (errorInstruction != null)
                {
                    return errorInstruction;
                }

                var state = Activity.State;

                if (state == RepeatabilityState.PlacePreloadWeight)
                {
                    return new Instruction(Text.PlacePreloadWeightMakeSureCloseToZero, Text.ConfirmWithNextInstruction);
                }

                return base.Instruction;
            }
        }
    }
}
