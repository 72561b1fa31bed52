/*
 * Adapts a StandardAdjustmentActivity for a view. Read-only properties derive visibility flags,
 * the button label and the instruction text from the activity's State, ErrorState and Result. When
 * the display unit is supported, three editable strings are registered against the activity's
 * Settings with parse and format functions. Proceed, Reset and Repeat are Prism DelegateCommands
 * whose CanExecute checks read the same state. The derived properties have no setters, so the view
 * learns of changes only through _activity_PropertyChanged, which re-raises the affected names and
 * re-queries the commands. Errors from proceeding or resetting are logged rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
{
  /// <summary>
  /// Reads all adjustment progress live from _activity rather than caching it, so each derived
  /// property is only as fresh as the last notification raised for it.
  /// </summary>
  public class StandardAdjustmentActivityViewModel : ValidatableObservableObject, IViewModel
  {
    private readonly StandardAdjustmentActivity _activity;

    /// <summary>
    /// Protected so derived view models can publish events; here it only publishes
    /// ConnectionRequiredEvent when proceeding hits a connector error.
    /// </summary>
    protected readonly IEventNotifier _eventNotifier;

    /// <summary>
    /// Static, so one logger is shared by every instance.
    /// </summary>
    private static readonly ILogger Logger = new PRIRONOR.Calralio.Logging.Logger();

    #region Model Delegation

    /// <summary>
    /// Returns the states history of the activity.
    /// </summary>
    public IEnumerable<ServiceSensitivityMeasurement> StepLogs
    {
      get { return _activity.StepLogs; }
    }

    /// <summary>
    /// The name of the activity.
    /// </summary>
    public string Name
    {
      get { return _activity.Name; }
    }

    /// <summary>
    /// The number of internal weights possible for the balance.
    /// </summary>
    public int NumberOfInternalWeights
    {
      get { return _activity.Settings.NumberOfInternalWeights; }
    }

    /// <summary>
    /// Should the settings be visible?
    /// </summary>
    public bool SettingsVisible
    {
      get
      {
        // Settings are editable only before the run starts, while the activity is Activated or
        // awaiting confirmation of its settings.
        return _activity.State == StandardAdjustmentState.Activated
               || _activity.State == StandardAdjustmentState.AwaitingSettingsConfirmation;
      }
    }

    /// <summary>
    /// Should the measurement visual be visible?
    /// </summary>
    virtual public bool MeasurementVisible
    {
      get
      {
        // True in every state from the mode switch through ReadyToFinish; Finished is not listed,
        // so the visual hides once the activity reports Finished.
        return _activity.State == StandardAdjustmentState.SwitchingMode
               || _activity.State == StandardAdjustmentState.TakingMeasurement
               || _activity.State == StandardAdjustmentState.UnloadingInternalWeight
               || _activity.State == StandardAdjustmentState.LoadingInternalWeight
               || _activity.State == StandardAdjustmentState.TakingMeasurementExt
               || _activity.State == StandardAdjustmentState.LoadExternalWeight
               || _activity.State == StandardAdjustmentState.UnloadExternalWeight
               || _activity.State == StandardAdjustmentState.TakingMeasurementExtUnload
               || _activity.State == StandardAdjustmentState.ReadyToFinish;
      }
    }

    public bool InternalWeightVisible
    {
      get
      {
        // During measurement and internal load or unload both internal-weight visuals show. At
        // ReadyToFinish only the one matching NumberOfInternalWeights stays: with 2 weights,
        // InternalWeightVisible is false and InternalWeightVisible2 is true.
        return (_activity.State == StandardAdjustmentState.TakingMeasurement
                || _activity.State == StandardAdjustmentState.UnloadingInternalWeight
                || _activity.State == StandardAdjustmentState.LoadingInternalWeight
                || (_activity.State == StandardAdjustmentState.ReadyToFinish && NumberOfInternalWeights == 1));
      }
    }

    public bool InternalWeightVisible2
    {
      get
      {
        // Same states as InternalWeightVisible; the two differ only in the ReadyToFinish case,
        // which here requires exactly two internal weights.
        return (_activity.State == StandardAdjustmentState.TakingMeasurement
                || _activity.State == StandardAdjustmentState.UnloadingInternalWeight
                || _activity.State == StandardAdjustmentState.LoadingInternalWeight
                || (_activity.State == StandardAdjustmentState.ReadyToFinish && NumberOfInternalWeights == 2));
      }
    }

    public bool ExternalWeightVisible
    {
      get
      {
        // Covers the four external-weight states; unlike the internal visuals, it is hidden again
        // at ReadyToFinish.
        return _activity.State == StandardAdjustmentState.TakingMeasurementExt
               || _activity.State == StandardAdjustmentState.TakingMeasurementExtUnload
               || _activity.State == StandardAdjustmentState.LoadExternalWeight
               || _activity.State == StandardAdjustmentState.UnloadExternalWeight;
      }
    }

    public bool ExternalWeightLoadArrow
    {
      get
      {
        // Each arrow tests a different single state, so at most one of the two is true at a time.
        return _activity.State == StandardAdjustmentState.LoadExternalWeight;
      }
    }

    public bool ExternalWeightUnloadArrow
    {
      get
      {
        return _activity.State == StandardAdjustmentState.UnloadExternalWeight;
      }
    }

    /// <summary>
    /// Enabled by CanProceed. The handler re-raises its CanExecuteChanged on State and ErrorState
    /// changes, and the ConventionalWeight setter does the same.
    /// </summary>
    public DelegateCommand ProceedCommand { get; }

    public DelegateCommand ResetCommand { get; }

    /// <summary>
    /// Enabled only at ReadyToFinish through CanRepeat.
    /// </summary>
    public DelegateCommand RepeatCommand { get; }

    /// <summary>
    /// Triggers a confirmation dialog when a cancel action was performed
    /// </summary>
    public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

    /// <summary>
    /// Triggers a comment dialog if a modified conventional weight was used.
    /// </summary>
    public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

    /// <summary>
    /// Returns whether the proceed action can be executed.
    /// </summary>
    /// <returns></returns>
    public bool CanProceed()
    {
      // Proceeding is allowed only in the three states that Proceed handles, and only while the
      // edited fields have no validation errors.
      if (_activity.State == StandardAdjustmentState.Activated ||
          _activity.State == StandardAdjustmentState.AwaitingSettingsConfirmation ||
          _activity.State == StandardAdjustmentState.ReadyToFinish)
      {
        if (!HasErrors)
        {
          // InstrumentBusy is the one error state that still lets the user proceed; any other
          // value except None blocks it.
          return ErrorState == ErrorState.None || ErrorState == ErrorState.InstrumentBusy;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns whether the reset action can be executed.
    /// </summary>
    /// <returns>Returns whether the reset action can be executed.</returns>
    public bool CanReset()
    {
      // Reset is blocked before the run starts and while the mode switch is underway (settings
      // confirmed, switching, awaiting approved mode switch); every other state allows it.
      return (_activity.State != StandardAdjustmentState.Activated
              && _activity.State != StandardAdjustmentState.SettingsConfirmed
              && _activity.State != StandardAdjustmentState.SwitchingMode
              && !(_activity.State == StandardAdjustmentState.AwaitingApprovedModeSwitch));
    }

    /// <summary>
    /// Returns whether it is possible to trigger repeating the current adjustment.
    /// </summary>
    /// <returns>True if this command can be executed, False if not.</returns>
    public bool CanRepeat()
    {
      return _activity.State == StandardAdjustmentState.ReadyToFinish;
    }

    /// <summary>
    /// Returns the current proceed button label.
    /// </summary>
    ///
    /// <returns>The current proceed button label.</returns>
    public string ProceedLabel
    {
      get
      {
        // The label follows CanProceed's states: Start before the run, Finish at ReadyToFinish,
        // and Next for all others, where the command is disabled anyway.
        switch (_activity.State)
        {
          case StandardAdjustmentState.Activated:
            return Calralio.Properties.Text.Start;
          case StandardAdjustmentState.AwaitingSettingsConfirmation:
            return Calralio.Properties.Text.Start;
          case StandardAdjustmentState.ReadyToFinish:
            return Calralio.Properties.Text.Finish;
          default:
            return Calralio.Properties.Text.Next;
        }
      }
    }

    public Unit DisplayUnit
    {
      get { return _activity.Settings.MeasurementUnit; }
    }

    /// <summary>
    /// Indicates whether the result is passed, failed, cancel, timeout or no result was not successful.
    /// <para/>(for ExecutorState Finished).
    /// </summary>
    public bool ResultAvailable { get { return _activity.Result != ExecutorResult.None; } }

    public ExecutorResult Result { get { return _activity.Result; } }

    /// <summary>
    /// Stored through the inherited GetProperty/SetProperty. The constructor registers it against
    /// Settings.ReferenceWeight when the display unit is supported, converting between text and
    /// Weight.
    /// </summary>
    public string ReferenceWeight
    {
      get { return GetProperty<string>("ReferenceWeight"); }
      set { SetProperty("ReferenceWeight", value); }
    }

    public string WeightClassString
    {
      get { return GetProperty<string>("WeightClassString"); }
      set { SetProperty("WeightClassString", value); }
    }

    public string ConventionalWeight
    {
      get { return GetProperty<string>("ConventionalWeight"); }
      set
      {
        SetProperty("ConventionalWeight", value);
        ProceedCommand.RaiseCanExecuteChanged(); // because of EditSettingsButton state trigger
      }
    }

    /// <summary>
    /// Always false, so reference-weight editing is never offered, though the handler still
    /// re-raises it on state changes.
    /// </summary>
    public bool CanChangeReferenceWeight { get { return (false); } }

    public ErrorState ErrorState
    {
      get { return _activity.ErrorState; }
    }

    virtual public Instruction Instruction
    {
      get
      {
        // The four listed error states are checked before the activity state. While one of them is
        // set, the user sees the error and its remedy instead of the step instruction; any other
        // ErrorState falls through to the per-state text.
        switch (ErrorState)
        {
          // Showing temporary Errors in Instruction has lower priority because it might be relevant in certain cases
          case ErrorState.NoValidWeight:
            return (new Instruction(Text.NoValidWeightError,
                                    Text.NoValidWeightInstruction,
                                    InstructionCharacter.Error));
          case ErrorState.WrongBalanceUnit:
            return (new Instruction(Text.InvalidBalanceUnitSettingError,
                                    Text.InvalidBalanceUnitSettingInstruction,
                                    InstructionCharacter.Error));
          case ErrorState.WrongDsmUnit:
            return (new Instruction(Text.UnsupportedDsmUnitError,
                                    Text.UnsupportedDsmUnitInstruction,
                                    InstructionCharacter.Error));
          case ErrorState.InstrumentBusy:
            return (new Instruction(Text.InstrumentBusyError,
                                    Text.InstrumentBusyInstruction,
                                    InstructionCharacter.Error));

          default:
            // No Error in ErrorState
            switch (_activity.State)
            {
              case StandardAdjustmentState.Activated:
                return (new Instruction(Text.StartAdjustmentInstruction));
              case StandardAdjustmentState.AwaitingSettingsConfirmation:
                return (new Instruction(Text.ConfirmAdjustmentSettingsInstruction, Text.ClickStartInstruction));
              case StandardAdjustmentState.SwitchingMode:
                return (new Instruction(Text.SwitchingToServiceModeInstruction));
              case StandardAdjustmentState.AwaitingApprovedModeSwitch:
                return (new Instruction(Text.AwaitingModeSwitchInstruction));
              case StandardAdjustmentState.UnloadingInternalWeight:
                return (new Instruction(Text.UnloadingInternalWeightInstruction));
              case StandardAdjustmentState.LoadingInternalWeight:
                return (new Instruction(Text.LoadingInternalWeightInstruction));
              case StandardAdjustmentState.LoadExternalWeight:
                // The conventional weight text and the unit abbreviation are joined without a
                // space, e.g. "200.0000" and "g" give "200.0000g", and that string fills the
                // placeholder of the load instruction.
                var externalWeightInputString = ConventionalWeight + DisplayUnit.LocaleInvariantAbbreviation();
                return (new Instruction(string.Format(Text.PleaseLoadReferenceWeightInstruction, externalWeightInputString)));
              case StandardAdjustmentState.UnloadExternalWeight:
                return (new Instruction(Text.EmptyWeighingPanInstruction));
              case StandardAdjustmentState.TakingMeasurement:
                return (new Instruction(Text.TakingMeasurementInstruction));
              case StandardAdjustmentState.TakingMeasurementExt:
                return (new Instruction(Text.TakingExternalMeasurementInstruction));
              case StandardAdjustmentState.TakingMeasurementExtUnload:
                return (new Instruction(Text.TakingMeasurementInstruction));
              case StandardAdjustmentState.Finished:
              // Finished and ReadyToFinish share the result-based text.
              case StandardAdjustmentState.ReadyToFinish:
                switch (Result)
                {
                  case ExecutorResult.Pass:
                    return (new Instruction(Text.AdjustmentResultPassed,
                                            Text.FinishAdjustmentInstruction,
                                            InstructionCharacter.Pass));
                  case ExecutorResult.Cancel:
                    return (new Instruction(Text.AdjustmentResultCancel,
                                            Text.ClickFinishToCloseTheAdjustment,
                                            InstructionCharacter.Error));
                  // Fail and any unlisted result share the failed text. Timeout and None below
                  // still match their own labels, because a C# switch picks the matching case
                  // wherever default sits.
                  case ExecutorResult.Fail:
                  default:
                    return (new Instruction(Text.AdjustmentResultFailed,
                                            Text.FinishAdjustmentInstruction,
                                            InstructionCharacter.Error));
                  case ExecutorResult.Timeout:
                    return (new Instruction(Text.AdjustmentResultTimeout,
                                            Text.FinishAdjustmentInstruction,
                                            InstructionCharacter.Error));
                  case ExecutorResult.None:
                    // No result yet, so the instruction is empty.
                    return (new Instruction(""));
                }

              default:
                // States without their own text, such as SettingsConfirmed, show an empty
                // instruction.
                return (new Instruction(""));
            }
        }
      }
    }

    #endregion

    public StandardAdjustmentActivityViewModel(StandardAdjustmentActivity activity, IEventNotifier eventNotifier)
    {
      // Both dependencies are required; every derived property dereferences _activity.
      if (activity == null) { throw new ArgumentNullException(nameof(activity)); }
      if (eventNotifier == null) { throw new ArgumentNullException(nameof(eventNotifier)); }

      _activity = activity;
      _eventNotifier = eventNotifier;

      // Settings Related Binding
      if (UnitMethods.IsSupported(DisplayUnit))
      {
        // The three edit fields are bound only for a supported display unit; otherwise they stay
        // unregistered. Both weights are parsed from text in DisplayUnit and formatted back with
        // ToString(DisplayUnit, true), and a null Weight formats as null.
        RegisterProperty<Weight, string>(_activity.Settings, "ReferenceWeight",
          str => WeightInputValidation.FromString(str, DisplayUnit, null),
          weight => weight?.ToString(DisplayUnit, true));
        RegisterProperty<Weight, string>(_activity.Settings, "ConventionalWeight",
          str => WeightInputValidation.FromString(str, DisplayUnit, null),
          weight => weight?.ToString(DisplayUnit, true));
        // The weight class is plain text, so it needs no converters.
        RegisterProperty<string>(_activity.Settings, "WeightClassString");
      }

      // Commands
      ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => ReferenceWeight);
      ResetCommand = new DelegateCommand(Reset, CanReset);
      RepeatCommand = new DelegateCommand(Repeat, CanRepeat);

      CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
      SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();

      // Subscribing after the commands are created keeps the handler, which calls
      // RaiseCanExecuteChanged on them, from running while any of them is still null.
      _activity.PropertyChanged += _activity_PropertyChanged;
      // DisplayReady is set only after the bindings, commands and subscription are in place.
      _activity.Settings.DisplayReady = true;
    }

    /// <summary>
    /// Maps each model property name to the view-model names that depend on it; names not listed
    /// are ignored.
    /// </summary>
    private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // A state change affects nearly every derived property, so all of them are refreshed.
        case "State":
          {
            ProceedCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
            RepeatCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("Result");
            RaisePropertyChanged("SettingsVisible");
            RaisePropertyChanged("MeasurementVisible");
            RaisePropertyChanged("ProceedLabel");
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("CanChangeReferenceWeight");
            RaisePropertyChanged("InternalWeightVisible");
            RaisePropertyChanged("InternalWeightVisible2");
            RaisePropertyChanged("ExternalWeightVisible");
            RaisePropertyChanged("ExternalWeightLoadArrow");
            RaisePropertyChanged("ExternalWeightUnloadArrow");
            break;
          }
        case "Result":
          {
            RaisePropertyChanged("Result");
            RaisePropertyChanged("Instruction");
            break;
          }
        case "ConventionalWeight":
          {
            // When the model holds no conventional weight, e.g. after ResetToDefaults with a
            // weight class containing "*", the field text is cleared so old input does not remain.
            // The setter also re-queries Proceed.
            if (_activity.Settings.ConventionalWeight == null)
            {
              ConventionalWeight = string.Empty;
              RaisePropertyChanged("ConventionalWeight");
            }
            break;
          }
        case "ErrorState":
          {
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("Instruction");
            break;
          }
        case "DisplayReady":
          {
            // Same clearing as for ConventionalWeight, so a null conventional weight is also
            // reflected when the activity reports DisplayReady.
            if(_activity.Settings.ConventionalWeight == null)
            {
              ConventionalWeight = string.Empty;
              RaisePropertyChanged("ConventionalWeight");
            }
            break;
          }
      }
    }

    /// <summary>
    /// Executes the proceed action.
    /// </summary>
    async protected virtual void Proceed()
    {
      // The method is async void, so the try/catch must enclose the await; an exception escaping
      // here would not reach any caller.
      try
      {
        if (_activity.State == StandardAdjustmentState.Activated)
        {
          // Only the settings-confirmation branch starts asynchronously; Start and Finish are
          // called synchronously.
          _activity.Start();
        }
        else if (_activity.State == StandardAdjustmentState.AwaitingSettingsConfirmation)
        {
          // If the settings differ from their defaults, the inherited ResetToModelValues runs
          // before the awaited start.
          if(_activity.Settings.HasModifications)
          {
            ResetToModelValues();
          }
          await _activity.StartAsync();
        }
        else if (_activity.State == StandardAdjustmentState.ReadyToFinish)
        {
          _activity.Finish();
        }
      }
      catch (PRIRONOR.Calralio.Connector.ConnectorException ex)
      {
        // A connector failure publishes a request for a connection through the event notifier, in
        // addition to logging.
        _eventNotifier.Publish(new ConnectionRequiredEvent());
        Logger.Error(ex);
      }
      catch (Exception ex)
      {
        // Any other failure is only logged, not rethrown.
        Logger.Error(ex);
      }
    }

    private void Reset()
    {
      try
      {
        // Unsaved data triggers a retry/cancel confirmation first, and the reset then happens only
        // inside the callback when the user confirms.
        if (_activity.HasUnsavedData)
        {
          CancelConfirmationRequest.Raise(
              new Confirmation(Confirmation.ConfirmationMode.QuestionRetryCancel)
              {
                Title = Calralio.Properties.Text.CancelConfirmationTitle,
                Content = Calralio.Properties.Text.CancelConfirmationMessage
              },
            r =>
            {
              if (r.Confirmed)
              {
                // The model is reset before the view-model values are reloaded from it, so the
                // fields show the reset settings.
                _activity.Reset();
                base.ResetToModelValues();
              }
            });
        }
        else
        {
          // No unsaved data: the same reset sequence runs without asking.
          _activity.Reset();
          base.ResetToModelValues();
        }
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
      }
    }

    private void Repeat()
    {
      // Not wrapped in try/catch, unlike Proceed and Reset, so an exception from the activity
      // propagates to the command invoker.
      _activity.Repeat();
    }
  }
}
