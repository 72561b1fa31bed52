/*
 * Supplies the instruction text for the user-side external sensitivity adjustment view, reusing
 * the base instruction and adding only a message for the mode-switch state.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Style.Controls;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser
{
    public abstract class ExternalUserSensitivityAdjustmentBaseActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
    {
        public ExternalUserSensitivityAdjustmentBaseActivityViewModel(ExternalUserSensitivityAdjustmentBaseActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
        }

        public override Instruction Instruction
        {
            get
            {
                // A non-empty base instruction always wins, so this override only fills gaps the
                // base leaves empty.
                var baseInstruction = base.Instruction;

                if (baseInstruction.Text != string.Empty)
                {
                    return baseInstruction;
                }

                var state = Activity.State;

                if (state == SensitivityAdjustmentState.SwitchingToUserMode)
                {
                    return new Instruction(Text.SwitchingToUserModeInstruction);
                }

                // Every other state gets an empty instruction instead of null.
                return new Instruction("");
            }

        }
    }
}
