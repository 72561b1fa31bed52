/*
 * Drives the instruction text for the internal repeatability series test and hides the link to the
 * SOP test procedures. The instruction priority is an error instruction first, then the
 * preload-weight prompt in the PlacePreloadWeight state, and otherwise whatever the series base
 * view model provides.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Repeatability.Internal
{
    public class InternalRepeatabilityTestActivityViewModel : InternalRepeatabilitySeriesBaseTestActivityViewModel
    {
        /// <summary>
        /// Always false here, so this view model hides the SOP procedures link whatever the base
        /// class would report.
        /// </summary>
        public override bool SopTestProceduresLinkVisible => false;

        public InternalRepeatabilityTestActivityViewModel(InternalRepeatabilityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) 
            : base(activity, eventNotifier, mediaManager)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                var errorInstruction = InstructionErrorState;
                // The error check runs before the state is read, so an error state overrides the
                // preload prompt.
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
