/*
 * Chooses the instruction text for the external service sensitivity adjustment screen. An active
 * error state defers to the base instruction first. Otherwise the Idle state shows an empty
 * instruction, and a Cleared result during InitSensitivityCalibration shows a failure message with
 * a finish instruction. That message asks about leveling when the activity reports an approved
 * model. All remaining cases use the base instruction.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity;
using PRIRONOR.Calralio.Style.Model;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    public class ExternalServiceSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity.ExternalServiceSensitivityAdjustmentActivityViewModel
    {               
        public override Instruction Instruction
        {
            get
            {
                // Checked before the state switch so the cases below never replace a base error
                // instruction.
                if (ErrorState != ErrorState.No) { return base.Instruction; }
                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.Idle:
                        return new Instruction("");

                    case SensitivityAdjustmentState.InitSensitivityCalibration:
                        switch (Result)
                        {
                            case ExecutorResult.Cleared:
                                // The cast matches the activity type the constructor requires.
                                return new Instruction(((ExternalServiceSensitivityAdjustmentActivity)Activity).IsApproved ? Text.AdjustmentResultFailedMakeSureLeveled : Text.AdjustmentResultFailed, Text.FinishAdjustmentInstruction, InstructionCharacter.ErrorError);
                            default:
                                return base.Instruction;
                        }
                }
                return base.Instruction;
            }
        }
     
        public ExternalServiceSensitivityAdjustmentActivityViewModel(ExternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
