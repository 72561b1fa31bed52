/*
 * View model for the DropLet external repeatability test. It adds an alert instruction for the
 * WrongUnit error and a custom start instruction that names the test weight. It also provides
 * MeasurementsVisibleNoError, which combines measurement visibility with the absence of any error.
 * Instruction consults InstructionErrorState first, so an error instruction always wins over
 * state-based text. The property change override re-raises the combined flag and then hands every
 * notification to the base handler.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

using System.Collections.ObjectModel;
using System.ComponentModel;
using Text = PRIRONOR.Calralio.Balance.DropLet.Properties.DropLetText;

namespace PRIRONOR.Calralio.Balance.DropLet.Test.Repeatability.External
{
  public class ExternalRepeatabilityDropletTestActivityViewModel : ExternalRepeatabilityBaseTestActivityViewModel
  {
    #region Fields

    /// <summary>
    /// Fixed choices offered to the view as strings, in this order.
    /// </summary>
    private readonly ObservableCollection<string> _cmbNominalWeight = new ObservableCollection<string> { "1", "10" };

    #endregion Fields

    #region Properties

    public ObservableCollection<string> CmbNominalWeight => _cmbNominalWeight;
    /// <summary>
    /// This is false whenever any error is set, even while measurements are visible.
    /// </summary>
    public bool MeasurementsVisibleNoError => MeasurementsVisible && ErrorState == ErrorState.NoError;
    public override bool SopTestProceduresLinkVisible => false;

    #endregion Properties

    #region Constructors

    public ExternalRepeatabilityDropletTestActivityViewModel(ExternalRepeatabilityDropletTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {
    }

    #endregion Constructors

    #region Methods

    #region Getter

    protected override Instruction InstructionErrorState
    {
      get
      {
        switch (ErrorState)
        {
          // The activity sets WrongUnit when the measurement unit is not grams; every other error
          // state is left to the base.
          case ErrorState.WrongUnit:
            return new Instruction(
              Calralio.Balance.Properties.Text.UnitDefinedInDsmNotG,
              Calralio.Balance.Properties.Text.UnitDefinedInDsmNotG_SetToG_StartAgain,
              InstructionCharacter.Alert);

          default:
            return base.InstructionErrorState;
        }
      }
    }

    public override Instruction Instruction
    {
      get
      {
        // A null result means no error instruction applies.
        var errorInstruction = InstructionErrorState;
        if (errorInstruction != null)
        {
          return errorInstruction;
        }

        switch (Activity.State)
        {
          // None and StartWorkflow share one text. For example, TestWeight 10 gives "10 " followed
          // by the display unit abbreviation, which is inserted into PlaceTestPanAndDraftShield
          // after the confirm-settings sentence.
          case RepeatabilityState.None:
          case RepeatabilityState.StartWorkflow:
            var confirmTestSettingsInstruction = Calralio.Balance.Properties.Text.ConfirmTestSettingsInstruction;
            var pipetteWeight = $"{TestWeight} {UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)}";
            return new Instruction($"{confirmTestSettingsInstruction} " +
              $"{string.Format(Text.PlaceTestPanAndDraftShield, pipetteWeight)}", Calralio.Balance.Properties.Text.ClickStartInstruction);

          default:
            return base.Instruction;
        }
      }
    }

    protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(RepeatabilityBaseTestActivity.State):
        case nameof(RepeatabilityBaseTestActivity.ErrorState):
          // MeasurementsVisibleNoError depends on both State and ErrorState, so a change to either
          // must re-raise it.
          RaisePropertyChanged(nameof(MeasurementsVisibleNoError));
          break;

        default:
          break;
      }
      // The base runs after the added notification, for every property name, so its own updates
      // still happen.
      base._activity_PropertyChanged(sender, e);
    }

    #endregion Getter

    #endregion Methods
  }
}
