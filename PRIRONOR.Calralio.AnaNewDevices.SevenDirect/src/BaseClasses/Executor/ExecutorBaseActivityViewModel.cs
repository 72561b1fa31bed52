/*
 * Exposes an ExecutorBaseActivity and an ICore to the view for binding. Most getters read straight
 * through to the activity. The file-name and method selections are registered properties kept by
 * name. Instruction and ProceedLabel are computed from the activity's AnaSevenExecutorState each
 * time they are read. Every PropertyChanged from the activity is turned into a burst of change
 * notifications, so the view re-reads these computed values. Three Prism commands drive the work:
 * Proceed hands off to the activity, Reconnect to the core, and Refresh to the activity's
 * UpdateContent, with Refresh disabled while it runs.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;


using System.Linq;
using ServiceInterface;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor
{
  /// <summary>
  ///     The view model for the <see cref="ExecutorBaseActivity"/>
  /// </summary>
  public class ExecutorBaseActivityViewModel : ValidatableObservableObject, IViewModel
  {
    /// <summary>
    /// An empty string means no reconnect error to show. After a failed Reconnect it holds the
    /// formatted error message.
    /// </summary>
    private string _reconnectStatus = "";
    /// <summary>
    /// False only while Refresh is awaiting UpdateContent, so a second click cannot start a
    /// parallel refresh.
    /// </summary>
    private bool _canRefresh = true;
    /// <summary>
    /// These flags are assigned only in the constructor, so later change notifications re-announce
    /// the same captured values.
    /// </summary>
    private bool _isDeveloperMode;
    private bool _isNotDeveloperMode;

    /// <summary>
    ///     Constructor
    /// </summary>
    /// <param name="activity">The <see cref="ExecutorBaseActivity"/></param>
    /// <param name="core">The core</param>
    public ExecutorBaseActivityViewModel(ExecutorBaseActivity activity, ICore core)
    {
      // Both dependencies are checked before anything is stored or subscribed, so a null fails
      // fast with ArgumentNullException.
      if (activity == null)
        throw new ArgumentNullException("activity");
      if (core == null)
        throw new ArgumentNullException("core");

      _activity = activity;
      _core = core;

      // Prism only re-queries CanReconnect when RaiseCanExecuteChanged is called, which happens in
      // _activity_PropertyChanged.
      ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);

      RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

      // ObservesProperty makes Prism re-evaluate CanProceed when Instruction or the activity's
      // AnaSevenExecutorState raises a change. The async lambda awaits Proceed, which catches its
      // own exceptions.
      ProceedCommand =
        new DelegateCommand(async () => await Proceed(),
                            CanProceed).ObservesProperty(() => Instruction).ObservesProperty(() => _activity.AnaSevenExecutorState);

      // The string keys registered here are the same keys used by GetProperty and SetProperty in
      // the properties below, so the spelling must match on both sides.
      RegisterProperty<string>(_activity, "FileName");
      RegisterProperty<string>(_activity, "FullFileName");
      RegisterProperty<string>(_activity, "FileName2");
      RegisterProperty<string>(_activity, "FullFileName2");
      RegisterProperty<string>(_activity, "FileName3");
      RegisterProperty<string>(_activity, "FullFileName3");
      RegisterProperty<SevenDirectMethods>(_activity, "SelectedSevenDirectMethod");

      // From here on, any property change on the activity refreshes this view model's bindings.
      _activity.PropertyChanged += _activity_PropertyChanged;
      // Both flags are set from one read of the activity's IsDeveloperMode, so they are always
      // opposite.
      IsDeveloperMode = _activity.IsDeveloperMode;
      IsNotDeveloperMode = !_activity.IsDeveloperMode;
    }

    /// <summary>
    ///     Represents the Name of the Activity.
    /// </summary>
    public string Name
    {
      get { return _activity.Name; }
    }

    /// <summary>
    ///     Returns the reconnect command
    /// </summary>
    public DelegateCommand ReconnectCommand { get; }

    /// <summary>
    ///     Returns the Refresh command
    /// </summary>
    public DelegateCommand RefreshCommand { get; }

    /// <summary>
    ///     Returns the proceed command
    /// </summary>
    public DelegateCommand ProceedCommand { get; }

    /// <summary>
    ///     Represents the Executor State of the Activity.
    /// </summary>
    public AnaSevenExecutorState ActAnaSevenExecutorState
    {
      get { return _activity.AnaSevenExecutorState; }
    }

    /// <summary>
    ///     Represents the SevenDirectMethodList of the Activity.
    /// </summary>
    public IList<SevenDirectMethods> SevenDirectMethodList
    {
      get { return _activity.SevenDirectMethodsList; }
    }

    /// <summary>
    ///     Represents the number of tool files of the Activity.
    /// </summary>
    public int AmountOfToolFiles
    {
      // Read by Instruction in SelectConfigFileState: more than zero selects the prompt to choose
      // a configuration tool file.
      get { return _activity.AmountOfToolFiles; }
    }


    /// <summary>
    ///     Gets the FileName for the first File
    /// </summary>
    public string FileName
    {
      get { return GetProperty<string>("FileName"); }
      set { SetProperty("FileName", value); }
    }

    /// <summary>
    ///     Gets the FullFileName for the first File
    /// </summary>
    public string FullFileName
    {
      get { return GetProperty<string>("FullFileName"); }
      set { SetProperty("FullFileName", value); }
    }


    /// <summary>
    ///     Gets the FileName for the second File
    /// </summary>
    public string FileName2
    {
      get { return GetProperty<string>("FileName2"); }
      set { SetProperty("FileName2", value); }
    }

    /// <summary>
    ///     Gets the FullFileName for the second File
    /// </summary>
    public string FullFileName2
    {
      get { return GetProperty<string>("FullFileName2"); }
      set { SetProperty("FullFileName2", value); }
    }


    /// <summary>
    ///     Gets the FileName for the third File
    /// </summary>
    public string FileName3
    {
      get { return GetProperty<string>("FileName3"); }
      set { SetProperty("FileName3", value); }
    }

    /// <summary>
    ///     Gets the FullFileName for the third File
    /// </summary>
    public string FullFileName3
    {
      get { return GetProperty<string>("FullFileName3"); }
      set { SetProperty("FullFileName3", value); }
    }


    /// <summary>
    ///     Gets the <see cref="SelectedSevenDirectMethod"/>.
    /// </summary>
    public SevenDirectMethods SelectedSevenDirectMethod
    {
      get { return GetProperty<SevenDirectMethods>("SelectedSevenDirectMethod"); }
      set { SetProperty("SelectedSevenDirectMethod", value); }
    }

    /// <summary>
    ///     Gets the ReconnectStatus 
    /// </summary>
    public string ReconnectStatus
    {
      get { return _reconnectStatus; }
      // Private setter that raises the change only when the text actually differs, so repeated
      // identical messages cause no rebind.
      private set
      {
        if (_reconnectStatus != value)
        {
          _reconnectStatus = value;
          RaisePropertyChanged("ReconnectStatus");
        }
      }
    }

    /// <summary>
    ///     Gets whether the ActivityView in developer mode 
    /// </summary>
    public bool IsDeveloperMode
    {
      get { return _isDeveloperMode; }
      private set
      {
        // Unlike ReconnectStatus, this raises the change even when the value is unchanged.
        _isDeveloperMode = value;
        RaisePropertyChanged("IsDeveloperMode");
      }
    }

    /// <summary>
    ///     Gets whether the ActivityView not in developer mode 
    /// </summary>
    public bool IsNotDeveloperMode
    {
      get
      {
        return _isNotDeveloperMode;
      }
      private set
      {
        _isNotDeveloperMode = value;
        RaisePropertyChanged("IsNotDeveloperMode");
      }
    }


    /// <summary>
    ///     Gets whether the activity is connected.
    /// </summary>
    public bool IsConnected
    {
      get { return _activity.IsConnected; }
    }


    /// <summary>
    ///     Gets whether the activity is not connected.
    /// </summary>
    public bool IsNotConnected
    {
      // Plain negation of the activity's IsConnected, for bindings that need the inverse.
      get { return !_activity.IsConnected; }
    }

    /// <summary>
    ///     Gets whether the InstrumentInfo.
    /// </summary>
    public IInstrumentInfo InstrumentInfo
    {
      get { return _activity.InstrumentInfo; }
    }

    /// <summary>
    ///     Gets the ToolText1.
    /// </summary>
    public string ToolText1
    {
      get { return _activity.ToolText1; }
    }

    /// <summary>
    ///     Gets the ToolText2.
    /// </summary>
    public string ToolText2
    {
      get { return _activity.ToolText2; }
    }

    /// <summary>
    ///     Gets the ToolText3.
    /// </summary>
    public string ToolText3
    {
      get { return _activity.ToolText3; }
    }

    /// <summary>
    ///     Gets the FileSignature1.
    /// </summary>
    public string FileSignature1
    {
      get { return _activity.FileSignature1; }
    }

    /// <summary>
    ///     Gets the FileSignature2.
    /// </summary>
    public string FileSignature2
    {
      get { return _activity.FileSignature2; }
    }

    /// <summary>
    ///     Gets the FileSignature3.
    /// </summary>
    public string FileSignature3
    {
      get { return _activity.FileSignature3; }
    }

    /// <summary>
    ///     Gets the <see cref="ExecutorBaseActivity"/>.
    /// </summary>
    protected ExecutorBaseActivity Activity
    {
      get { return _activity; }
    }

    /// <summary>
    ///     Gets the Instruction for the current state.
    /// </summary>
    public virtual Instruction Instruction
    {
      get
      {
        // Builds a new Instruction on every read, based on the current state. A state with no case
        // throws ArgumentOutOfRangeException.
        switch (_activity.AnaSevenExecutorState)
        {
          case AnaSevenExecutorState.InitializeState:
            return new Instruction(AnaSevenText.InitMethod);
          case AnaSevenExecutorState.FinishedState:
            return new Instruction("");

          case AnaSevenExecutorState.MethodFinishedState:
            // Only ExecutorResult.Passed gives the Success style. Any other result gives the
            // failed text with the Warning style.
            if (_activity.Result == ExecutorResult.Passed)
            {
              return new Instruction(AnaSevenText.MethodFinished + "\r\n" + AnaSevenText.ResultIsPassed, Balance.Properties.Text.ClickFinishToCloseTheActivity, InstructionCharacter.Success);
            }
            return new Instruction(AnaSevenText.MethodFinished + "\r\n" + AnaSevenText.ResultIsFailed, Balance.Properties.Text.ClickFinishToCloseTheActivity, InstructionCharacter.Warning);

          case AnaSevenExecutorState.ErrorState:
            // The three error states share the heading and the device's error message, and differ
            // only in the follow-up hint.
            return new Instruction(CommonBaseClasses.Properties.CommonBaseClassesText.AnErrorOccured + "\n" + _activity.ErrorMessageFromDevice, AnaSevenText.PleaseMakeSureInstrumentIsReady2, InstructionCharacter.Warning);

          case AnaSevenExecutorState.StartMethodErrorState:
            return new Instruction(CommonBaseClasses.Properties.CommonBaseClassesText.AnErrorOccured + "\n" + _activity.ErrorMessageFromDevice, AnaSevenText.PleaseMakeSureInstrumentIsReady, InstructionCharacter.Warning);

          case AnaSevenExecutorState.ReadingResultError:
            return new Instruction(CommonBaseClasses.Properties.CommonBaseClassesText.AnErrorOccured + "\n" + _activity.ErrorMessageFromDevice, AnaSevenText.CancelTheTaskAndRepeatTheTest, InstructionCharacter.Warning);


          case AnaSevenExecutorState.SendingConfigFileError:
            return new Instruction(AnaSevenText.SendingConfigFileErrorInstruction, InstructionCharacter.Warning);

          case AnaSevenExecutorState.OpenConfigFile:
            return new Instruction(AnaSevenText.OpenConfigurationToolFile);

          case AnaSevenExecutorState.ReadyState:
            return new Instruction(AnaSevenText.Ready);

          case AnaSevenExecutorState.ReadyToStartState:
            return new Instruction(AnaSevenText.PressStartToExecuteTheSelectedMethod);

          case AnaSevenExecutorState.ReadyToFinishState:
            return new Instruction(AnaSevenText.ReadyToFinish);

          case AnaSevenExecutorState.RunningState:
            return new Instruction(AnaSevenText.TestIsRunning, AnaSevenText.PleaseFollowTheInstructions);

          case AnaSevenExecutorState.MethodCancelledState:
            return new Instruction(AnaSevenText.MethodCancelled);


          // Checks run in order: developer mode first, then tool files, then the activity name.
          // For example, with developer mode off, AmountOfToolFiles 0 and Name equal to
          // FunctionalTestInterface, only the press-start text is shown.
          case AnaSevenExecutorState.SelectConfigFileState:
            {
              if (IsDeveloperMode)
              {
                return new Instruction("For test and development purposes only\r\nUse this activity carefully.\r\n",
              "1: Select the method\r\n2: Select the corresponding config file(s) (if needed)\r\n3: Press Start to execute the selected method", InstructionCharacter.Funnel);
              }
              if (AmountOfToolFiles > 0)
              {
                return new Instruction(AnaSevenText.PleaseSelectTheConfigurationtoolFile, AnaSevenText.PressStartToExecuteTheSelectedMethod);
              }
              if (Name != AnaSevenText.FunctionalTestInterface)
              {
                return new Instruction(AnaSevenText.PleaseConnectCstToTheMeter, AnaSevenText.PressStartToExecuteTheSelectedMethod);
              }
              return new Instruction(AnaSevenText.PressStartToExecuteTheSelectedMethod);
            }

          case AnaSevenExecutorState.OpenAndSendConfigFileState:
            return new Instruction(AnaSevenText.SendingTheConfigurationtoolFileToTheDevice);

          case AnaSevenExecutorState.ReadingResultState:
            return new Instruction(AnaSevenText.ReadingTheResultFileFromTheDevice, AnaSevenText.PleaseWait);


          case AnaSevenExecutorState.MissingFileError:
            // Exactly one missing file uses the singular text with item 0. Any other count joins
            // the names with ", ", so ["a.xml","b.xml"] becomes "a.xml, b.xml".
            if (_activity.MissingConfigFileList.Count == 1)
            {
              return new Instruction(string.Format(AnaSevenText.MissingSingleServiceToolInstructionForActivity, _activity.MissingConfigFileList[0]), InstructionCharacter.Warning);
            }
            return new Instruction(string.Format(AnaSevenText.MissingMultipleServiceToolInstructionForActivity, string.Join(", ", _activity.MissingConfigFileList)), InstructionCharacter.Warning);

          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }


    /// <summary>
    ///     Gets the label for the proceed button
    /// </summary>
    public virtual string ProceedLabel
    {
      get
      {
        // States not listed, such as InitializeState, ReadyState, OpenConfigFile,
        // OpenAndSendConfigFileState and MissingFileError, fall through to Next.
        switch (_activity.AnaSevenExecutorState)
        {
          case AnaSevenExecutorState.SelectConfigFileState:
          case AnaSevenExecutorState.ReadyToStartState:
            return PRIRONOR.Calralio.Properties.Text.Start;

          case AnaSevenExecutorState.ErrorState:
          case AnaSevenExecutorState.ReadingResultError:
          case AnaSevenExecutorState.MethodCancelledState:
          case AnaSevenExecutorState.StartMethodErrorState:
            return PRIRONOR.Calralio.Properties.Text.Close;

          case AnaSevenExecutorState.RunningState:
          case AnaSevenExecutorState.SendingConfigFileError:
          case AnaSevenExecutorState.FinishedState:
          case AnaSevenExecutorState.ReadyToFinishState:
          case AnaSevenExecutorState.MethodFinishedState:
          case AnaSevenExecutorState.ReadingResultState:
            return PRIRONOR.Calralio.Properties.Text.Finish;

          default:
            return PRIRONOR.Calralio.Properties.Text.Next;
        }
      }
    }


    private async Task Proceed()
    {
      try
      {
        // Any exception from the activity's Proceed is caught here and goes no further, so the
        // command's task always completes normally.
        await _activity.Proceed();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    ///     Returns true if the activity can proceed
    /// </summary>
    protected virtual bool CanProceed()
    {
      // In developer mode, validation errors and OpenAndSendConfigFileState do not block. Only
      // RunningState and ReadingResultState disable the button.
      if (IsDeveloperMode)
      {
        return _activity.AnaSevenExecutorState != AnaSevenExecutorState.RunningState && _activity.AnaSevenExecutorState != AnaSevenExecutorState.ReadingResultState;
      }
      // Outside developer mode, any validation error, or the running, reading-result or
      // sending-config state, disables the button.
      return !HasErrors && _activity.AnaSevenExecutorState != AnaSevenExecutorState.RunningState && _activity.AnaSevenExecutorState != AnaSevenExecutorState.ReadingResultState && _activity.AnaSevenExecutorState != AnaSevenExecutorState.OpenAndSendConfigFileState;
    }

    /// <summary>
    ///     Make sure to update the Instruction when the ImstructionType Changes
    /// </summary>
    protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // A state change also announces Instruction, which is computed from that state and has no
      // other notification of its own.
      if (e.PropertyName == "AnaSevenExecutorState")
      {
        RaisePropertyChanged("Instruction");
        RaisePropertyChanged("AnaSevenExecutorState");
      }
      // Runs for every property name the activity raises, not only state changes, followed by
      // explicit notifications for the listed names.
      RaiseAllPropertiesChanged();
      RaisePropertyChanged("Name");
      RaisePropertyChanged("SevenDirectMethodList");
      RaisePropertyChanged("IsDeveloperMode");
      RaisePropertyChanged("IsNotDeveloperMode");
      RaisePropertyChanged("AmountOfToolFiles");
      RaisePropertyChanged("SelectedSevenDirectMethod");

      // CanReconnect depends on the core's state, so it is re-queried whenever the activity
      // reports any change.
      ReconnectCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    ///     Reconnects the core
    /// </summary>
    private async void Reconnect()
    {
      try
      {
        // async void: failures are caught here, since no caller awaits this method. Success clears
        // the status; failure shows ex.Message inside the ConnectionAttemptError text.
        await _core.ReconnectAsync(CancellationToken.None);
        ReconnectStatus = "";
      }
      catch (Exception ex)
      {
        ReconnectStatus = string.Format(PRIRONOR.Calralio.Properties.Text.ConnectionAttemptError, ex.Message);
      }
    }

    /// <summary>
    ///     Returns true if core can reconnect
    /// </summary>
    private bool CanReconnect()
    {
      // Reconnect is enabled only while the core reports StateNotConnected.
      return _core.CoreState == CoreState.StateNotConnected;
    }

    /// <summary>
    ///   Hadles the refresh when the button is clicked
    /// </summary>
    private async void Refresh()
    {
      try
      {
        // The button is disabled before the await. The finally block re-enables it whether
        // UpdateContent succeeds or throws.
        _canRefresh = false;
        RefreshCommand.RaiseCanExecuteChanged();
        await _activity.UpdateContent(CancellationToken.None);
      }
      catch (Exception)
      {
      }
      finally
      {
        _canRefresh = true;
        RefreshCommand.RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    ///     Returns the refresh button is enabled or not
    /// </summary>
    private bool CanRefresh()
    {
      return _canRefresh;
    }

    #region Fields

    /// <summary>
    /// Assigned once in the constructor after the null checks, so both are non-null for the life of
    /// the view model.
    /// </summary>
    private readonly ExecutorBaseActivity _activity;
    private readonly ICore _core;

    #endregion
  }
}
