/*
 * Supplies the view's instruction for the external service sensitivity adjustment and keeps the
 * base class's instruction whenever its text is non-empty. Only when the base has nothing to say
 * does it add its own text, and then only for a completed switch to service mode. Every other
 * state yields an empty instruction.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Style.Controls;
    using System;

    public class ExternalServiceSensitivityJalratoAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
    {
        public override Instruction Instruction
        {
            get
            {
                var result = base.Instruction;

                if (result.Text != String.Empty)
                    return result;

                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.SwitchingToServiceModeCompleted: return new Instruction(Text.SwitchingToServiceModeInstruction);
                    default: return new Instruction(String.Empty);
                }
            }
        }

        public ExternalServiceSensitivityJalratoAdjustmentActivityViewModel(ExternalServiceSensitivityJalratoAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
