/*
 * Supplies AxWindowMC step texts for the user external sensitivity adjustment view. The
 * Instruction getter returns the base text whenever an error state is set; otherwise it replaces
 * only the Preload state's text and leaves every other state to the base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalUser
{
  public class ExternalUserSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.ExternalUserSensitivity.ExternalUserSensitivityAdjustmentActivityViewModel
  {
    public ExternalUserSensitivityAdjustmentActivityViewModel(ExternalUserSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {
    }

    public override Instruction Instruction
    {
      get
      {
        if (this.ErrorState != ErrorState.None)
          return base.Instruction;
        switch (this.Activity.State)
        {
          // The preload step shows a single text with no confirmation prompt, unlike the
          // eccentricity preload step.
          case SensitivityAdjustmentState.Preload:
            return new Instruction(Text.PlacePreloadWeightMakeSureCloseToZero);
          default:
            return base.Instruction;
        }
      }
    }
  }
}
