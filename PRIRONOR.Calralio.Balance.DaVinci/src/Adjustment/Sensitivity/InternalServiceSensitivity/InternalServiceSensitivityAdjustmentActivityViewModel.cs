/*
 * Selects the instruction for the internal service sensitivity screen, using the same rules as the
 * external service variant. An active error state returns the base instruction unchanged, and Idle
 * shows an empty instruction. A Cleared result in InitSensitivityCalibration shows the failure
 * message and finish instruction as an error, with the leveling wording when IsApproved is true.
 * Other states and results fall through to the base.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity;
using PRIRONOR.Calralio.Style.Model;

using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity
{
    public class InternalServiceSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivityViewModel
    {        
        public override Instruction Instruction
        {
            get
            {
                if (ErrorState != ErrorState.No) { return base.Instruction; }
                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.Idle:
                        // While idle, an empty instruction string overrides whatever the base
                        // class would show.
                        return new Instruction("");

                    case SensitivityAdjustmentState.InitSensitivityCalibration:
                        switch (Result)
                        {
                            case ExecutorResult.Cleared:
                                return new Instruction(((InternalServiceSensitivityAdjustmentActivity)Activity).IsApproved ? Text.AdjustmentResultFailedMakeSureLeveled : Text.AdjustmentResultFailed, Text.FinishAdjustmentInstruction, InstructionCharacter.ErrorError);
                            default:
                                return base.Instruction;
                        }
                }
                return base.Instruction;
            }
        }     
        
        public InternalServiceSensitivityAdjustmentActivityViewModel(InternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
