/*
 * Supplies the on-screen instruction for the external service sensitivity adjustment. It overrides
 * the text for two states and defers to the base view model for all others.
 */
#region Using Directives

using Prism.Commands;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalServiceSensitivity
{
  public class ExternalServiceSensitivityDropletAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
  {
    #region Instruction

    public override Instruction Instruction
    {
      get
      {
        switch (Activity.State)
        {
          case SensitivityAdjustmentState.ConfirmSettings:
            // The reference weight text is ConventionalWeight, a space, and the locale-invariant
            // abbreviation of DisplayUnit. For example, a ConventionalWeight of 200 yields "200 "
            // followed by that abbreviation, which then fills the placeholder in
            // ConfirmAdjSettingsInstructionPlace.
            string weightInput = ConventionalWeight + " " + UnitMethods.LocaleInvariantAbbreviation(DisplayUnit);
            return new Instruction(string.Format(Text.ConfirmAdjSettingsInstructionPlace, 
                weightInput), Text.ClickStartInstruction);
          // ServiceModeSet is the state the activity's mode callback sets once the mode manager
          // reports service mode.
          case SensitivityAdjustmentState.ServiceModeSet:
            return new Instruction(Text.SwitchingToUserModeInstruction);
          default:
            return base.Instruction;
        }
      }
    }

    #endregion

    #region Construction
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="ExternalServiceSensitivityDropletAdjustmentActivityViewModel"/> class.
    /// </summary>
    /// <param name="activity">The activity.</param>
    /// <param name="eventNotifier">The event notifier.</param>
    /// <param name="mediaManager">The media manager</param>
    public ExternalServiceSensitivityDropletAdjustmentActivityViewModel(
        ExternalServiceSensitivityDropletAdjustmentActivity activity, IEventNotifier eventNotifier, 
        IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {
    }
    #endregion
  }
}
