/*
 * Overrides the step text of the AxMxUmx level sensitivity view model for AxWindowMC. While an
 * error state is set, the base text is used unchanged; otherwise only the MountServicePan state
 * gets its own instruction.
 */
using PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Balance.Properties;
using System.Windows;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.LevelSensitivity
{
  public class LevelSensitivityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.LevelSensitivity.LevelSensitivityAdjustmentActivityViewModel
  {
    public LevelSensitivityAdjustmentActivityViewModel(LevelSensitivityAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager )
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
          // The mount-pan prompt carries a single text, with no second confirmation line.
          case LevelSensitivityAdjustmentState.MountServicePan:
            return new Instruction(Text.MountServicePanClickNext);
          default:
            return base.Instruction;
        }
      }
    }
  }
}
