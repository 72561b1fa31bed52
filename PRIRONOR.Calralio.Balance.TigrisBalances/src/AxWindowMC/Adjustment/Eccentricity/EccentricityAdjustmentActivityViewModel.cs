/*
 * Adds one AxWindowMC step text to the shared eccentricity view model. The Instruction getter
 * checks for an error instruction first, then picks a text by activity state, and defers to the
 * base for every state except Preload.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Eccentricity
{
  public class EccentricityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity.EccentricityAdjustmentActivityViewModel
  {
    public EccentricityAdjustmentActivityViewModel(EccentricityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) 
      : base(activity, eventNotifier, mediaManager)
    {
    }

    public override Instruction Instruction
    {
      get
      {
        // A non-null error instruction takes precedence over any state text.
        Instruction i = InstructionErrorState;
        if (i != null)
          return i;

        return this.Activity.State switch {
          EccentricityState.Preload => new Instruction(Text.PlacePreloadWeightMakeSureCloseToZero, Text.ConfirmWithNextInstruction),
          _ => base.Instruction
        };
      }
    }
  }
}
