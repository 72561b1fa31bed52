/*
 * Shows the McCertificate variant of the window external repeatability ABA activity and changes
 * only the instruction text. Error instructions take priority, both removal states get a
 * remove-test-weight prompt, and every other state falls back to the base view model.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window;
using PRIRONOR.Calralio.Style.Controls;
using Properties = PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.External.Window
{
  public class McCertificateWindowExternalRepeatabilityAbaTestActivityViewModel : WindowExternalRepeatabilityAbaBaseTestActivityViewModel
  {
    #region constructor
    
    public McCertificateWindowExternalRepeatabilityAbaTestActivityViewModel(McCertificateWindowExternalRepeatabilityAbaTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {}

    #endregion

    #region properties

    public override Instruction Instruction
    {
      get
      {
        // if there is an error, show error instructions
        if (InstructionErrorState != null)
          return InstructionErrorState;

        switch (Activity.State)
        {
          case RepeatabilityState.WaitingToRemoveTestWeight:
          case RepeatabilityState.WaitingForUnloadTestWeight:
            // The prompt formats the configured test weight in the current display unit, followed
            // by that unit's locale-invariant abbreviation, and is rebuilt on each read of the
            // property.
            return new Instruction(string.Format(Properties.Text.RemoveTestWeightOfInstruction, Activity.RepeatTestSettings.TestWeight.ToString(DisplayUnit), DisplayUnit.LocaleInvariantAbbreviation()), InstructionCharacter.Informal);
        }

        return base.Instruction;
      }
    }
    #endregion
  }
}
