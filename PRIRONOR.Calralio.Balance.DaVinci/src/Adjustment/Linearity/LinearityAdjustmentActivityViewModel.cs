/*
 * Replaces the instruction shown during linearity adjustment in one case only. When the activity
 * is in the final leveling check and its result is Cleared, it shows a failure message and a
 * finish instruction as an error. It uses the leveling wording when the activity reports an
 * approved model. Every other state or result falls back to the base instruction.
 */
using PRIRONOR.Calralio.Balance.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Linearity
{
    public class LinearityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Linearity.LinearityAdjustmentActivityViewModel
    {
        public LinearityAdjustmentActivityViewModel(LinearityAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                switch (Activity.State)
                {                   
                    case LinearityState.CheckFinalLeveling:
                        switch (Activity.Result)
                        {
                            case ExecutorResult.Cleared:
                                // The cast expects Activity to be the derived activity the
                                // constructor requires, and any other type would throw
                                // InvalidCastException.
                                return new Instruction(((LinearityAdjustmentActivity)Activity).IsApproved ? Text.AdjustmentResultFailedMakeSureLeveled : Text.AdjustmentResultFailed, Text.FinishAdjustmentInstruction, InstructionCharacter.ErrorError);
                            default:
                                return base.Instruction;
                        }
                }
                return base.Instruction;
            }
        }
    }
}
