/*
 * Chooses the operator instruction for the window variant of the external-weight ABA repeatability
 * test. A pending error instruction wins first. In the PlacePreloadWeight state the operator is
 * asked to place the preload weight, make sure the reading is close to zero and confirm. All other
 * states use the base view model's instruction.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.External
{
    public class WindowExternalRepeatabilityAbaTestActivityViewModel : WindowExternalRepeatabilityAbaBaseTestActivityViewModel
    {
        public WindowExternalRepeatabilityAbaTestActivityViewModel(WindowExternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                // The error check comes before the state check, so an error is never masked by the
                // preload prompt.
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
