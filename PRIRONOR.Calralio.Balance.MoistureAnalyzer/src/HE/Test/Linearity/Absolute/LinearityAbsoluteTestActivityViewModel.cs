/*
 * Absolute linearity test view model that only replaces the user instruction for the second
 * absolute weighing. With no pending error instruction in that state, it asks the user to empty
 * and close the weighing pan and confirm with Next. All other states use the base instruction.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Absolute;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Test.Linearity.Absolute
{
    public class LinearityAbsoluteTestActivityViewModel : LinearityAbsoluteBaseTestActivityViewModel
    {
        #region Constructors

        public LinearityAbsoluteTestActivityViewModel(LinearityAbsoluteTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
          : base(activity, eventNotifier, mediaManager)
        {
        }

        #endregion Constructors

        #region Properties

        public override Instruction Instruction
        {
            get
            {
                // An error instruction takes priority over the second-weighing override.
                var instruction = InstructionErrorState;
                if (instruction != null)
                    return instruction;
                if (LinearityTestState.MeasuringAbsoluteWeighingTwo == Activity.State)
                    return new Instruction(MoistureAnalyzerText.EmptyWeighingPanAndCloseInstruction, Text.ConfirmWithNextInstruction);
                return base.Instruction;
            }
        }

        #endregion Properties
    }
}
