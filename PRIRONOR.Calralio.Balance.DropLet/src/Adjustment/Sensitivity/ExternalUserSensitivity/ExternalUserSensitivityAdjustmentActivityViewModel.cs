/*
 * Adapts the proceed, reset and instruction behaviour of the external user sensitivity adjustment
 * view to the IsApproved state. In that state the proceed button reads Finish, is enabled
 * regardless of the base, blocks reset and calls Activity.Finish. The other states defer to the
 * base view model, apart from the confirmation and fallback instruction texts.
 */
#region Using Directives

using Prism.Commands;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalUserSensitivity
{
    public class ExternalUserSensitivityAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
    {
        #region Proceed
        public override bool CanProceed()
        {
            // IsApproved is checked first, so proceeding is allowed there even when the base would
            // forbid it.
            return Activity.State == SensitivityAdjustmentState.IsApproved || base.CanProceed();
        }

        public override bool CanReset()
        {
            // Reset is blocked in IsApproved even when the base would allow it.
            return base.CanReset() && Activity.State != SensitivityAdjustmentState.IsApproved;
        }

        /// <summary>
        /// Gets the label for the ok button in the WorkflowFrame
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.IsApproved:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        return base.ProceedLabel;
                }
            }
        }

        protected override void Proceed()
        {
            if (Activity.State == SensitivityAdjustmentState.IsApproved)
            {
                // For an approved model, Activity.Finish completes the activity with a successful
                // result, and base.Proceed is not called.
                Activity.Finish();
            }
            else
            {
                base.Proceed();
            }
        }
        #endregion
        #region Instruction

        public override Instruction Instruction
        {
            get
            {

                switch (Activity.State)
                {
                    case SensitivityAdjustmentState.ConfirmSettings:
                        // The reference weight text is ConventionalWeight, a space, and
                        // DisplayUnit's locale-invariant abbreviation, inserted into
                        // ConfirmAdjSettingsInstructionPlace.
                        string weightInput = ConventionalWeight + " " + UnitMethods.LocaleInvariantAbbreviation(DisplayUnit);
                        return new Instruction(string.Format(Text.ConfirmAdjSettingsInstructionPlace, weightInput), 
                            Text.ClickStartInstruction);
                    default:
                        Instruction instruction = base.Instruction;
                        // A non-empty base instruction wins. The state-specific messages below are
                        // used only when the base text is empty.
                        if (instruction.Text != string.Empty)
                        {
                            return instruction;
                        }

                        switch (Activity.State)
                        {
                            case SensitivityAdjustmentState.ServiceModeSet:
                                return new Instruction(Text.SwitchingToUserModeInstruction);
                            case SensitivityAdjustmentState.IsApproved:
                                return new Instruction(Text.NotAvailableForLft);
                        }
                        // Any other state with an empty base instruction yields an empty
                        // instruction.
                        return new Instruction("");
                }
            }

        }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ExternalUserSensitivityAdjustmentActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        public ExternalUserSensitivityAdjustmentActivityViewModel(
            ExternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
        #endregion
    }
}
