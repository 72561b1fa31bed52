/*
 * Eccentricity test view model that keeps the base behaviour except for the user instruction. When
 * no error instruction is pending and the activity is measuring position two, it asks the user to
 * empty and close the weighing pan and confirm with Next. Every other state falls back to the base
 * instruction.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Test.Eccentricity
{
    public class ExternalEccentricityTestActivityViewModel : EccentricityBaseTestActivityViewModel
    {
        #region Constructors

        public ExternalEccentricityTestActivityViewModel(ExternalEccentricityTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
          : base(activity, eventNotifier, mediaManager)
        {
        }

        #endregion Constructors

        #region Properties

        public override Instruction Instruction
        {
            get
            {
                // An error instruction takes priority over the position-two override.
                var instruction = InstructionErrorState;
                if (instruction != null)
                    return instruction;
                if (EccentricityState.MeasuringPositionTwo == Activity.State)
                    return new Instruction(MoistureAnalyzerText.EmptyWeighingPanAndCloseInstruction, Text.ConfirmWithNextInstruction);
                return base.Instruction;
            }
        }

        #endregion Properties
    }
}
