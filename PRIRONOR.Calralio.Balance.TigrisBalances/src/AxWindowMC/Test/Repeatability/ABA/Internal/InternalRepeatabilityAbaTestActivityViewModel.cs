/*
 * Chooses the operator instruction for the internal-weight ABA repeatability test. It extends the
 * shared view model, which is aliased because it has the same class name. An error instruction
 * comes first. The PlacePreloadWeight state gets a place-weight, check-near-zero and confirm
 * prompt, and every other state is left to the base view model.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using BaseInternalRepeatabilityAbaTestActivityViewModel = PRIRONOR.Calralio.Balance.TigrisBalances.Test.Repeatability.ABA.Internal.AxBase.InternalRepeatabilityAbaTestActivityViewModel;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.ABA.Internal
{
    public class InternalRepeatabilityAbaTestActivityViewModel : BaseInternalRepeatabilityAbaTestActivityViewModel
    {
        public InternalRepeatabilityAbaTestActivityViewModel(InternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                // Returning the error first keeps the operator focused on the fault even during
                // the preload step.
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
