/*
 * Supplies the view model for the service-mode external sensitivity adjustment, reusing the
 * external-sensitivity base view model and changing only the instruction. The getter asks the base
 * first and looks at the activity state only when the base text is empty. The mode-switch text
 * therefore shows only while the base has nothing to say.
 */
using System.Diagnostics;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalServiceSensitivity
{
    public class ExternalServiceSensitivityAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
    {
        /// <summary>
        /// The parameter is the service-mode activity type, so this view model cannot be built over
        /// any other external sensitivity activity.
        /// </summary>
        public ExternalServiceSensitivityAdjustmentActivityViewModel(ExternalServiceSensitivityAdjustmentActivity activity,
            IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }


        /// <summary>
        /// A non-empty base instruction always wins; this class only adds a text for the mode
        /// switch.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                var baseInstruction = base.Instruction;
                if (baseInstruction.Text != string.Empty)
                    return baseInstruction;

                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.SwitchingMode:
                        return new Instruction(Properties.Text.SwitchingToServiceModeInstruction);
                    default:
                        // Every other state gets an empty instruction, so nothing is shown.
                        return new Instruction(string.Empty);
                }
            }
        }
    }
}
