/*
 * Supplies the DDrive adjustment checklist screen with its instruction text. It reads the running
 * state from the base view model and the DSM and customer-ID checks from the wrapped
 * DDriveAdjustmentActivity, and it always turns remarks on.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive
{
  /// <summary>
  /// The ViewModel for the DDriveAdjustmentActivity
  /// </summary>
  public class DDriveAdjustmentActivityViewModel : ChecklistTestBaseActivityViewModel
  { 
    #region internal fields and constructors

    /// <summary>
    /// The same activity passed to the base constructor, kept here to read its ModulesAreInDsm and
    /// ModulesHaveSameCustomerIdAsEva flags.
    /// </summary>
    private readonly DDriveAdjustmentActivity _activity;

    public override bool ShowRemarks => true;

    public override Instruction Instruction
    {
      get
      {
        // A running test takes priority, so no warning about DSM or customer ID is shown while the
        // adjustment is in progress.
        if (IsTestRunning)
        {
          return new Instruction(AquariusText.AdjustmentIsRunning, AquariusText.PerformAdjustmentAndReturnToLars);
        }

        // The DSM check comes before the customer-ID check, so a module missing from DSM shows
        // only that warning, even if its customer ID also differs.
        if (!_activity.ModulesAreInDsm)
        {
          return new Instruction(AquariusText.ConnectedDDriveDoesNotExistInDsm + "\n" +
                                 AquariusText.ClickAdjustmentButtonToStartAdjustment,
                                 AquariusText.AfterAdjustmentsClickFinish,
                                 InstructionCharacter.Exclamation);
        }
        else if (!_activity.ModulesHaveSameCustomerIdAsEva)
        {
          return new Instruction(AquariusText.ConnectedDDriveHasDifferentCustomerId + "\n" +
                                 AquariusText.ClickAdjustmentButtonToStartAdjustment,
                                 AquariusText.AfterAdjustmentsClickFinish,
                                 InstructionCharacter.Exclamation);
        }

        // Reached only when the test is idle and both checks pass, giving the plain instruction
        // with no exclamation marker.
        return new Instruction(AquariusText.ClickAdjustmentButtonToStartAdjustment,
                               AquariusText.AfterAdjustmentsClickFinish);
      }

    }

    public DDriveAdjustmentActivityViewModel(DDriveAdjustmentActivity activity) : base(activity)
    {
      _activity = activity;
    }
    #endregion
  }
}
