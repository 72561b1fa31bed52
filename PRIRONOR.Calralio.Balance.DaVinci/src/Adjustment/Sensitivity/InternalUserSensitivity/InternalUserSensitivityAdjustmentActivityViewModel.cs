/*
 * Chooses the instruction for the internal user sensitivity adjustment screen. An active error
 * state keeps the base instruction, and Idle shows an empty instruction. A Cleared result during
 * InitSensitivityCalibration shows the failure message with the finish instruction as an error,
 * using the leveling wording when the activity's IsApproved is true. Every other state or result
 * uses the base instruction.
 */
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalUserSensitivity
{
    public class InternalUserSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivityViewModel
    {
        public override Instruction Instruction
        {
            get
            {
                // The early return keeps base error instructions ahead of the state-specific text
                // below.
                if (ErrorState != ErrorState.No) { return base.Instruction; }
                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.Idle:
                        return new Instruction("");

                    case SensitivityAdjustmentState.InitSensitivityCalibration:
                        switch (Result)
                        {
                            case ExecutorResult.Cleared:
                                // Result and IsApproved together pick one of the two failure
                                // texts.
                                return new Instruction(((InternalUserSensitivityAdjustmentActivity)Activity).IsApproved ? Text.AdjustmentResultFailedMakeSureLeveled : Text.AdjustmentResultFailed, Text.FinishAdjustmentInstruction, InstructionCharacter.ErrorError);
                            default:
                                return base.Instruction;
                        }
                }
                return base.Instruction;
            }
        }               
        public InternalUserSensitivityAdjustmentActivityViewModel(InternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
