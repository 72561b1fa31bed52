/*
 * View model for the DropLet external sensitivity test. The constructor hooks a handler of its own
 * to the activity's PropertyChanged and the base collection handler to changes of Activity.Issues.
 * A change of State or ErrorState re-queries all four commands and refreshes most displayed
 * properties. A change of a weighing refreshes only the values derived from it. Instruction shows
 * an error instruction if there is one, otherwise custom text for CheckTolerance, and otherwise
 * the base text.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Text = PRIRONOR.Calralio.Balance.DropLet.Properties.DropLetText;

namespace PRIRONOR.Calralio.Balance.DropLet.Test.Sensitivity.External
{
  public class ExternalSensitivityDropletTestActivityViewModel : SensitivityTestBaseActivityViewModel
  {
    #region Fields

    /// <summary>
    /// Fixed choices offered to the view as strings.
    /// </summary>
    private readonly ObservableCollection<string> _cmbNominalWeight = new ObservableCollection<string> { "1", "10" };

    #endregion Fields

    #region Properties

    public ObservableCollection<string> CmbNominalWeight => _cmbNominalWeight;
    /// <summary>
    /// The displayed test weight is the conventional weight.
    /// </summary>
    protected override string TestWeight => ConventionalWeight;
    public bool MeasurementsVisibleNoError => MeasurementVisible && ErrorState == ErrorState.NoError;
    #endregion Properties

    #region Constructors

    public ExternalSensitivityDropletTestActivityViewModel(ExternalSensitivityDropletTestActivity activity,
      IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {
      // The cast throws InvalidCastException unless Activity.Issues implements
      // INotifyCollectionChanged.
      Activity.PropertyChanged += _activity_PropertyChanged;
      ((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += SensitivityTestBaseActivityViewModel_CollectionChanged;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Reset is blocked while idle, taring, weighing or in error; for example, a CheckTolerance
    /// state returns true.
    /// </summary>
    public override bool CanReset()
    {
      return Activity.State != SensitivityState.None
        && Activity.State != SensitivityState.Taring
        && Activity.State != SensitivityState.Weighing
        && Activity.State != SensitivityState.Error;
    }

    /// <summary>
    /// The handler only raises notifications and never changes activity state; property names
    /// without a case are ignored.
    /// </summary>
    private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(SensitivityTestBaseActivity.State):
        case nameof(SensitivityTestBaseActivity.ErrorState):
          // The CanExecute results depend on State, so each command is re-queried on every State
          // or ErrorState change.
          ProceedCommand.RaiseCanExecuteChanged();
          UndoCommand.RaiseCanExecuteChanged();
          ResetCommand.RaiseCanExecuteChanged();
          RepeatCommand.RaiseCanExecuteChanged();
          RaisePropertyChanged(nameof(Instruction));
          RaisePropertyChanged(nameof(Name));
          RaisePropertyChanged(nameof(ProceedLabel));
          RaisePropertyChanged(nameof(ReferenceWeight));
          RaisePropertyChanged(nameof(CanChangeRefWeightConventional));
          RaisePropertyChanged(nameof(CanChangeToleranceWeight));
          RaisePropertyChanged(nameof(CanChangeIsUsingZeroReading));
          RaisePropertyChanged(nameof(SettingsVisible));
          RaisePropertyChanged(nameof(MeasurementVisible));
          // It is re-raised here because it depends on both MeasurementVisible and ErrorState.
          RaisePropertyChanged(nameof(MeasurementsVisibleNoError));
          RaisePropertyChanged(nameof(ResultsVisible));
          break;

        case nameof(SensitivityTestBaseActivity.Name):
          RaisePropertyChanged(nameof(Name));
          break;

        // The name matched is the view model's own ReferenceWeight, so an activity notification
        // with that same name is forwarded.
        case nameof(ReferenceWeight):
          RaisePropertyChanged(nameof(ReferenceWeight));
          break;

        case nameof(SensitivityTestBaseActivity.EmptyPanWeighing):
          RaisePropertyChanged(nameof(WithoutRefWeight));
          break;

        // A new test weighing changes all values derived from it, so each is refreshed together.
        case nameof(SensitivityTestBaseActivity.TestWeightWeighing):
          RaisePropertyChanged(nameof(WithRefWeight));
          RaisePropertyChanged(nameof(Difference));
          RaisePropertyChanged(nameof(Deviation));
          RaisePropertyChanged(nameof(Timestamp));
          RaisePropertyChanged(nameof(TestResult));
          break;
      }
    }

    #region Getter

    protected override Instruction InstructionErrorState
    {
      get
      {
        switch (ErrorState)
        {
          // The activity sets WrongUnit when the unit is not grams; other errors defer to the
          // base.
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
        var errorInstruction = InstructionErrorState;
        if (errorInstruction != null)
        {
          return errorInstruction;
        }

        switch (Activity.State)
        {
          // Only CheckTolerance gets the custom text, built from ReferenceWeight and the display
          // unit abbreviation.
          case SensitivityState.CheckTolerance:
            var confirmTestSettingsInstruction = Calralio.Balance.Properties.Text.ConfirmTestSettingsInstruction;
            var pipetteWeight = $"{ReferenceWeight} {UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)}";
            return new Instruction($"{confirmTestSettingsInstruction} " +
              $"{String.Format(Text.PlaceTestPanAndDraftShield, pipetteWeight)}", Calralio.Balance.Properties.Text.ClickStartInstruction);

          default:
            return base.Instruction;
        }
      }
    }
    #endregion Getter

    #endregion Methods
  }
}
