/*
 * Turns the mass-comparator eccentricity test's activity state into operator instructions and
 * exposes its settings for binding. The constructor links the settings properties to
 * Activity.Settings and subscribes to the activity, its settings and its Issues collection. When
 * the activity's State or ErrorState changes, the handler re-evaluates the commands and raises
 * notifications for the instruction, visibility and result properties so the view reads them
 * again. Each settings setter also re-evaluates ProceedCommand, so its enabled state follows the
 * edited values.
 */
#region

using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
#endregion

namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC
{
  public abstract class McEccentricityBaseTestActivityViewModel : EccentricityBaseViewModel
  {
    #region Properties

    /// <summary>
    /// The constructor only accepts a McEccentricityBaseTestActivity and passes it to the base
    /// class, so this cast matches that activity.
    /// </summary>
    private McEccentricityBaseTestActivity McEccTestActivity
    {
      get { return (McEccentricityBaseTestActivity) Activity; }
    }

    private McEccentricityTestSettings McEccTestSettings
    {
      get { return McEccTestActivity.McEccTestSettings; }
    }

    /// <summary>
    /// Decides whether load and unload prompts ask the operator to click Next.
    /// </summary>
    private AutoStart AutoStartSetting
    {
      get { return McEccTestActivity.McEccTestSettings.AutoStartSelection;}
    }
    #endregion

    #region Construction

    public DelegateCommand OpenSopCommand { get; private set; }

    #region Overrides

    /// <summary>
    /// An error-state instruction overrides every state. Otherwise the current step picks the pan
    /// to load, a stability wait, or a result message.
    /// </summary>
    public override Instruction Instruction
    {
      get
      {
        var instructionErrorState = InstructionErrorState;
        if (instructionErrorState != null)
          return instructionErrorState;

        switch (Activity.State)
        {
          case EccentricityState.AwaitingSettingsConfirmation:
            return new Instruction(Text.ConfirmTestSettingsInstruction, Text.ClickStartInstruction);
          case EccentricityState.ReadyToFinish:
            // Known executor results map to fixed messages. Any other result falls back to the
            // computed test result: passed gives a Go instruction, failed gives a Stop instruction
            // with repeat-or-repair advice, and anything else gives an empty instruction.
            switch (Activity.Result)
            {
              case ExecutorResult.Successful:
                return new Instruction(Text.TestPassedInstruction, Text.FinishTestInstruction, InstructionCharacter.Go);
              case ExecutorResult.ZeroingFailed:
                return new Instruction(Text.ZeroingFailed, Text.RemoveCauseAndRestartTest, InstructionCharacter.Stop);
              case ExecutorResult.Failed:
                return new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrAdjust, InstructionCharacter.Stop);
              case ExecutorResult.Canceled:
                return new Instruction(Text.TestCanceledInstruction, Text.FinishTestInstruction, InstructionCharacter.Stop);
              default:
                return ResultTest == TestResult.Passed ? new Instruction(Text.TestPassedInstruction, InstructionCharacter.Go) 
                  : ResultTest == TestResult.Failed ? new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Stop) : new Instruction("");
            }
          case EccentricityState.Finished:
            // OutOfTolerance is reported the same way as Failed.
            if (ResultTest == TestResult.Failed || ResultTest == TestResult.OutOfTolerance)
              return new Instruction(Text.TestFailedInstruction, Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Stop);
            return new Instruction("", InstructionCharacter.None);
          // After an outer position is unloaded, the next step is the center pan, so these states
          // prompt for the center.
          case EccentricityState.AwaitingLoadCenter:
          case EccentricityState.AwaitingUnloadLeftFront:
          case EccentricityState.AwaitingUnloadLeftRear:
          case EccentricityState.AwaitingUnloadRightRear:
          case EccentricityState.AwaitingUnloadRightFront:
            return SimplifiedInstruction(Text.PlaceTestWeightCenterPan, AutoStartSetting);
          // Takeover-request states always include the Next prompt, whatever the AutoStart
          // setting.
          case EccentricityState.AwaitingWeightTakeoverRequestCenter:
            return SimplifiedInstruction(Text.PlaceTestWeightCenterPan);
          case EccentricityState.AwaitingLoadLeftFront:
          // Unloading the center before the left-front step prompts for the left-front pan. The
          // same pairing repeats for the other three corners below.
          case EccentricityState.AwaitingUnloadCenterLf:
            return SimplifiedInstruction(Text.PlaceTestWeightLeftFrontPan, AutoStartSetting);
          case EccentricityState.AwaitingWeightTakeoverRequestLeftFront:
            return SimplifiedInstruction(Text.PlaceTestWeightLeftFrontPan);
          case EccentricityState.AwaitingLoadLeftRear:
          case EccentricityState.AwaitingUnloadCenterLr:
            return SimplifiedInstruction(Text.PlaceTestWeightLeftRearPan, AutoStartSetting);
          case EccentricityState.AwaitingWeightTakeoverRequestLeftRear:
            return SimplifiedInstruction(Text.PlaceTestWeightLeftRearPan);
          case EccentricityState.AwaitingLoadRightRear:
          case EccentricityState.AwaitingUnloadCenterRr:
            return SimplifiedInstruction(Text.PlaceTestWeightRightRearPan, AutoStartSetting);
          case EccentricityState.AwaitingWeightTakeoverRequestRightRear:
            return SimplifiedInstruction(Text.PlaceTestWeightRightRearPan);
          case EccentricityState.AwaitingLoadRightFront:
          case EccentricityState.AwaitingUnloadCenterRf:
            return SimplifiedInstruction(Text.PlaceTestWeightRightFrontPan, AutoStartSetting);
          case EccentricityState.AwaitingWeightTakeoverRequestRightFront:
            return SimplifiedInstruction(Text.PlaceTestWeightRightFrontPan);
          // In timed takeover states a positive countdown is appended in parentheses. For example,
          // a counter of 5 appends "(5)", and at 0 nothing is appended.
          case EccentricityState.AwaitingWeightTakeoverRequestCenterTimed:
          case EccentricityState.AwaitingWeightTakeoverRequestLeftFrontTimed:
          case EccentricityState.AwaitingWeightTakeoverRequestLeftRearTimed:
          case EccentricityState.AwaitingWeightTakeoverRequestRightRearTimed:
          case EccentricityState.AwaitingWeightTakeoverRequestRightFrontTimed:
            return new Instruction( Text.WaitingForStabilityInstruction + (McEccTestActivity.StabilizationTimeCounter > 0
                ? "(" + McEccTestActivity.StabilizationTimeCounter +")": string.Empty), InstructionCharacter.None);
          case EccentricityState.AwaitingLoadStabilityLeftFront:
          case EccentricityState.AwaitingLoadStabilityLeftRear:
          case EccentricityState.AwaitingLoadStabilityRightRear:
          case EccentricityState.AwaitingLoadStabilityRightFront:
          case EccentricityState.AwaitingLoadStabilityCenter:
            return new Instruction(Text.WaitingForStabilityInstruction);
          default:
            return base.Instruction;
        }
      }
    }

    /// <summary>
    /// Displays a simple instruction text for the process pan only: "Load/Place the test weight 
    /// (500 g) on the pan - Click 'Next' to take over weight".
    /// </summary>
    /// <param name="text">Instruction Text</param>
    /// <param name="autostart">If active, no request to click 'Next' is added to this instruction</param>
    private Instruction SimplifiedInstruction(string text, AutoStart autostart)
    {
      // With AutoStart Active only the placement text is shown. Otherwise the overload below adds
      // the Next prompt. In both cases {0} becomes TestWeight and {1} becomes the locale-invariant
      // unit abbreviation.
      return autostart == AutoStart.Active ? new Instruction(string.Format(text, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), InstructionCharacter.None) : SimplifiedInstruction(text);
    }

    private Instruction SimplifiedInstruction(string text)
    {
      return new Instruction(string.Format(text, TestWeight, UnitMethods.LocaleInvariantAbbreviation(DisplayUnit)), Text.ClickNextToTakeWeightInstruction, InstructionCharacter.None );
    }
    #endregion

    #region Results

    /// <summary>
    /// This can be null: the result returns no deviation until at least two measurements are
    /// finished.
    /// </summary>
    public Weight ResultDeviationAbs
    {
      get
      {
        return ((McEccentricityTestResult) Activity.EccentricityResult).EccentricityDeviationAbs;
      }
    }

    #endregion
    #endregion

    #region Test Settings

    public ObservableCollection<AutoStart> CmbAutoStartSelectionContent { get; private set; }
    /// <summary>
    /// Linked to the settings property of the same name in the constructor. The setter re-evaluates
    /// ProceedCommand because the value affects whether the test can start.
    /// </summary>
    public AutoStart AutoStartSelection
    {
      get {  return GetProperty<AutoStart>(); }
      set
      {
        SetProperty(value);
        ProceedCommand.RaiseCanExecuteChanged();
      }
    }

    public ObservableCollection<PanType> PanTypeList { get; private set; }
    public PanType PanTypeSelection
    {
      get { return GetProperty<PanType>(); }

      set
      {
        SetProperty(value);
        ProceedCommand.RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    /// Exposed as text for an edit box. The constructor registers conversions between the setting's
    /// int and this string.
    /// </summary>
    public string StabilizationTime
    {
      get { return GetProperty<string>(); }
      set
      {
        SetProperty(value);
        ProceedCommand.RaiseCanExecuteChanged();
      }
    }
    #endregion

    public McEccentricityBaseTestActivityViewModel(McEccentricityBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
      : base(activity, eventNotifier, mediaManager)
    {
      // Choices offered for AutoStart, with Active listed first.
      CmbAutoStartSelectionContent = new ObservableCollection<AutoStart>{ AutoStart.Active , AutoStart.Inactive};
      
      PanTypeList = new ObservableCollection<PanType>{PanType.None, PanType.Round, PanType.Rectangular, PanType.StarShape};

      // AutoStart and StabilizationTime are linked to the settings only when the display unit is
      // supported. PanTypeSelection is linked in every case.
      if (UnitMethods.IsSupported(DisplayUnit))
      {
        RegisterProperty<AutoStart>(Activity.Settings, "AutoStartSelection");
        // Text is converted to an int with the settings' GetIntFromString, and the int is shown
        // back with ToString.
        RegisterProperty<int, string>(Activity.Settings, "StabilizationTime", i => Activity.Settings.GetIntFromString(i), i => i.ToString());
      }

        RegisterProperty<PanType>(Activity.Settings, "PanTypeSelection");

      // These subscriptions keep the instruction, the command states and the stabilization text in
      // step with the activity and its settings.
      Activity.PropertyChanged += _activity_PropertyChanged;
      Activity.Settings.PropertyChanged += _settings_PropertyChanged;
      OpenSopCommand = new DelegateCommand(OpenSop);
      ((System.Collections.Specialized.INotifyCollectionChanged)Activity.Issues).CollectionChanged += EccentricityActivityViewModel_CollectionChanged;
    }

    /// <summary>
    /// Only State and ErrorState changes matter here. Both can change which commands are allowed
    /// and which sections and results are shown.
    /// </summary>
    private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "State":
        case "ErrorState":
          ProceedCommand.RaiseCanExecuteChanged();
          UndoCommand.RaiseCanExecuteChanged();
          ResetCommand.RaiseCanExecuteChanged();
          RepeatCommand.RaiseCanExecuteChanged();
          RaisePropertyChanged("Instruction");
          RaisePropertyChanged("State");
          RaisePropertyChanged("ProceedLabel");
          RaisePropertyChanged("CanChangeSettings");
          RaisePropertyChanged("SettingsVisible");
          RaisePropertyChanged("MeasurementsVisible");
          RaisePropertyChanged("ResultsVisible");
          RaisePropertyChanged("ResultDeviation");
          RaisePropertyChanged("ResultDeviationAbs");
          RaisePropertyChanged("ResultTest");
          // Refreshes the stabilization text so the view shows the current value after a state
          // change.
          RaisePropertyChanged("StabilizationTime");
          break;
      }
    }

    /// <summary>
    /// Copies the settings' stabilization time back into the text property, so changes made on the
    /// settings object (for example by ResetToDefaults) appear in the view.
    /// </summary>
    private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "StabilizationTime":
          StabilizationTime = McEccTestSettings.StabilizationTime.ToString();
          break;
      }
    }

    /// <summary>
    /// Uses the same document key that OpenSop opens, so the command is only useful when this
    /// returns true.
    /// </summary>
    public bool HasOpenSop
    {
      get { return MediaManager.IsDocumentAvailable("MassComparatorSopManufacturerToleranceNumber"); }
    }

    #region Private Methods
    private void OpenSop()
    {
      MediaManager.OpenDocument("MassComparatorSopManufacturerToleranceNumber");
    }
    #endregion
  }
}
