/*
 * Supplies the instruction shown for a standard adjustment. It replaces the base text only when
 * the run failed and is waiting for a manual status update, and it returns an empty instruction in
 * the error state.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

#nullable disable

namespace PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Standard;

public class StandardAdjustmentActivityViewModel : Calralio.Balance.Adjustment.Standard.StandardAdjustment.StandardAdjustmentActivityViewModel
{
    private readonly StandardAdjustmentActivity _activity;


    public override Instruction Instruction
    {
        get
        {
            // Any error state falls back to the base instruction before the activity state is
            // considered.
            if (ErrorState != ErrorState.None)
                return base.Instruction;
            switch (_activity.State)
            {
                case StandardAdjustmentState.Error:
                    return new Instruction("");
                case StandardAdjustmentState.WaitingForManualStatusUpdate:
                    switch (Result)
                    {
                        case ExecutorResult.Failed:
                            // Chooses between the two failure texts by IsApproved, which is read
                            // from the activity; both carry the finish instruction and the red
                            // character.
                            return new Instruction(_activity.IsApproved 
                                ? Calralio.Balance.Properties.Text.AdjustmentResultFailedMakeSureLeveled 
                                : Calralio.Balance.Properties.Text.AdjustmentResultFailed,
                                Calralio.Balance.Properties.Text.FinishAdjustmentInstruction,
                                InstructionCharacter.Red8Pixel);
                        default:
                            return base.Instruction;
                    }
                default:
                    return base.Instruction;
            }
        }
    }
    public StandardAdjustmentActivityViewModel(StandardAdjustmentActivity activity,
        IEventNotifier eventNotifier) : base(activity, eventNotifier)
    {
        // Kept as the derived type so that State and IsApproved can be read.
        _activity = activity;
    }
}
