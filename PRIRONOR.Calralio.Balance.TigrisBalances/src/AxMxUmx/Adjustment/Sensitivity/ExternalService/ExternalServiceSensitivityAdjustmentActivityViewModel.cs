/*
 * Supplies the operator instruction for the external service adjustment, preferring the base view
 * model's instruction and otherwise choosing a text from the activity state.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService
{
    public class ExternalServiceSensitivityAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
    {
        public override Instruction Instruction
        {
            get
            {
                var instruction = base.Instruction;
                // A base instruction with non-empty text takes priority over the state-specific
                // texts below.
                if (instruction.Text != string.Empty) return instruction;
                // Only SwitchingToServiceDone and WaitingOperatorTest have their own text; every
                // other state yields an empty instruction.
                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.SwitchingToServiceDone:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.SwitchingToServiceModeInstruction);

                    case SensitivityAdjustmentState.WaitingOperatorTest:
                        return new Instruction(PRIRONOR.Calralio.Balance.Properties.Text.AdjustmentProceeding);
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        /// <summary>
        /// Accepts only the external service activity and passes all arguments to the base view
        /// model.
        /// </summary>
        public ExternalServiceSensitivityAdjustmentActivityViewModel(ExternalServiceSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier
            ,mediaManager)
        {
        }

       
    }
}
