/*
 * Builds the instruction shown for the window ABA repeatability test from the activity's State and
 * ErrorState. The error instruction takes precedence, except for NoValidWeight while awaiting a
 * load, which falls through to the place-weight text. States with no case here use the base class
 * instruction, and the start-timer configuration is hidden.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window
{
    public abstract class WindowExternalRepeatabilityAbaBaseTestActivityViewModel :
        ExternalRepeatabilityAbaBaseTestActivityViewModel
    {
        /// <inheritdoc />
        public override bool StartTimerConfigVisible => false;

        /// <inheritdoc />
        public override Instruction Instruction
        {
            get
            {
                // A non-null error instruction replaces any state-based text.
                var errorInstruction = InstructionErrorState;

                if (errorInstruction != null)
                {
                    return errorInstruction;
                }

                switch (Activity.State)
                {
                    case RepeatabilityState.AwaitingPanEmptyConfirmation:
                        return new Instruction(Properties.Text.EmptyWeighingPanInstructionWindowMc,
                            Properties.Text.ConfirmWithNextInstruction);

                    // Manual mode's wait for the first TakeWeight shows the same place-weight text
                    // as loading. The weight is shown in DisplayUnit with its locale-invariant
                    // abbreviation.
                    case RepeatabilityState.AwaitingTestWeightTakeoverRequest2:
                    case RepeatabilityState.AwaitingTestWeightLoad:
                        return new Instruction(
                            string.Format(Properties.Text.PlaceTestWeightCenterPan,
                                Activity.RepeatTestSettings.TestWeight.ToString(DisplayUnit, true),
                                UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)),
                            Properties.Text.ClickNextToTakeWeightInstruction,
                            InstructionCharacter.None);

                    // Both the underload step after zeroing and the unload between measurements
                    // ask the user to remove the weight.
                    case RepeatabilityState.AwaitingAfterZeroRemoveWeight:
                    case RepeatabilityState.AwaitingTestWeightUnload:
                        return new Instruction(
                            string.Format(Properties.Text.RemoveTestWeightOfInstruction,
                                Activity.RepeatTestSettings.TestWeight.ToString(DisplayUnit, true),
                                UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)),
                            InstructionCharacter.None);

                    // States such as Zeroing and TakingMeasurement use the base class instruction.
                    default:
                        return base.Instruction;
                }
            }
        }

        /// <inheritdoc />
        protected override Instruction InstructionErrorState
        {
            get
            {
                switch (ErrorState)
                {
                    // While awaiting the load, an empty pan gives NoValidWeight. Returning null
                    // lets Instruction show the place-weight prompt instead of an error.
                    case ErrorState.NoValidWeight:
                        // if no valid weight check has already been done, return
                        if (Activity.State == RepeatabilityState.AwaitingTestWeightLoad)
                        {
                            return null;
                        }

                        return new Instruction(Properties.Text.NoValidWeightError, Properties.Text.NoValidWeightInstruction,
                            InstructionCharacter.Error);

                    default:
                        // Other error states, including WrongBalanceUnit, use the base class
                        // handling.
                        return base.InstructionErrorState;
                }
            }
        }

        /// <inheritdoc />
        public WindowExternalRepeatabilityAbaBaseTestActivityViewModel(WindowExternalRepeatabilityAbaBaseTestActivity activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
