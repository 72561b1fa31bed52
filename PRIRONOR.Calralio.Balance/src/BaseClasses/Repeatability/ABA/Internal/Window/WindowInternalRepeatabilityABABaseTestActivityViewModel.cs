/*
 * Supplies the enclosed-instrument view model for the internal-weight ABA repeatability test,
 * replacing only the pan-empty confirmation instruction and passing all other states and errors to
 * the base instruction logic.
 */
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal.Window
{
    /// <summary>
    /// Enclosed-instrument view model; only the empty-pan instruction differs.
    /// </summary>
    public class WindowInternalRepeatabilityAbaBaseTestActivityViewModel : InternalRepeatabilityAbaBaseTestActivityViewModel
    {
        /// <summary>
        /// The window activity is handed to the base constructor as the internal-weight activity,
        /// so the base class's casts of Activity to that type hold.
        /// </summary>
        public WindowInternalRepeatabilityAbaBaseTestActivityViewModel(
            WindowInternalRepeatabilityAbaBaseTestActivity activity,
            IEventNotifier eventNotifier,
            IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                // Errors still override the enclosed-instrument empty-pan text.
                Instruction instruction = InstructionErrorState;
                if (instruction != null)
                {
                    return instruction;
                }

                switch (Activity.State)
                {
                    case RepeatabilityState.AwaitingPanEmptyConfirmation:
                        return new Instruction(Text.EmptyWeighingPanInstructionWindowMc, Text.ConfirmWithNextInstruction);
                }

                // The base getter evaluates InstructionErrorState again, gets the same null, and
                // then applies its internal-weight state texts.
                return base.Instruction;
            }
        }
    }
}
