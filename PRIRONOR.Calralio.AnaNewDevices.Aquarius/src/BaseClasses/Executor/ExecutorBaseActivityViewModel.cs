/*
 * View model for an executor activity. It exposes the ExecutorBaseActivity's state, tool texts and
 * file signatures to the view, and builds the instruction text and the proceed button label from
 * AquariusExecutorState. File selections, the run-without-reference-file option and the selected
 * method are registered against the activity under matching names. Any activity property change is
 * relayed as change notifications. Three commands drive the work: Proceed calls the activity's
 * Proceed, Refresh calls UpdateContent, and Reconnect asks ICore to reconnect and is enabled only
 * while the core is in its error state.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using Prism.Commands;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.Style.Controls;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    public abstract class ExecutorBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Source of nearly all displayed state; most read-only properties below simply read
        /// through to it.
        /// </summary>
        private readonly ExecutorBaseActivity _activity;
        private readonly ICore _core;

        /// <summary>
        /// Gets the name of the associated activity.
        /// </summary>
        public string Name => _activity.Name;

        public DelegateCommand ReconnectCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand ProceedCommand { get; }

        public AquariusExecutorState AquariusExecutorState => _activity.AquariusExecutorState;

        public IList<AquariusMethods> AquariusMethodList => _activity.AquariusMethodsList;

        public int AmountOfToolFiles => _activity.AmountOfToolFiles;

        /// <summary>
        /// Subclasses override this to show the run-without-reference-file choice, which stays
        /// hidden by default.
        /// </summary>
        public virtual bool ShowRunWithoutRefFileOption => false;

        /// <summary>
        /// The file name properties hold values in the base property store and are filled by the
        /// view's file dialogs; slot N pairs FileNameN with FullFileNameN.
        /// </summary>
        public string FileName
        {
            get => GetProperty<string>();

            set => SetProperty(value);
        }

        public string FullFileName
        {
            get => GetProperty<string>();

            set => SetProperty(value);
        }

        public string FileName2
        {
            get => GetProperty<string>();

            set => SetProperty(value);
        }

        public string FullFileName2
        {
            get => GetProperty<string>();

            set => SetProperty(value);
        }

        public string FileName3
        {
            get => GetProperty<string>();

            set => SetProperty(value);
        }

        public string FullFileName3
        {
            get => GetProperty<string>();

            set => SetProperty(value);
        }

        public bool RunWithoutRefFile
        {
            get => GetProperty<bool>();

            set => SetProperty(value);
        }

        public AquariusMethods SelectedAquariusMethod
        {
            get => GetProperty<AquariusMethods>();

            set => SetProperty(value);
        }

        /// <summary>
        /// Empty after a successful reconnect, or the formatted connection error after a failed
        /// one. The setter raises a notification only when the text actually changes.
        /// </summary>
        private string _reconnectStatus = "";
        public string ReconnectStatus
        {
            get => _reconnectStatus;

            private set
            {
                if (_reconnectStatus != value)
                {
                    _reconnectStatus = value;
                    RaisePropertyChanged(nameof(ReconnectStatus));
                }
            }
        }

        public bool IsConnected => _activity.IsConnected;

        /// <summary>
        /// Inverse of IsConnected, so bindings can show disconnected-only content without a
        /// converter.
        /// </summary>
        public bool IsNotConnected => !_activity.IsConnected;

        public IInstrumentInfo InstrumentInfo => _activity.InstrumentInfo;
        public string ToolText1 => _activity.ToolText1;
        public string ToolText2 => _activity.ToolText2;
        public string ToolText3 => _activity.ToolText3;
        public string FileSignature1 => _activity.FileSignature1;
        public string FileSignature2 => _activity.FileSignature2;
        public string FileSignature3 => _activity.FileSignature3;


        /// <summary>
        /// Picks the instruction text, a hint and a visual character from the activity state. For
        /// MethodFinishedState a Passed result gives a success instruction and NA gives a warning.
        /// Any other result gives the failed text with an error character.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.AquariusExecutorState)
                {
                    case AquariusExecutorState.InitializeState:
                        return new Instruction(CommonBaseClassesText.InitMethod);

                    case AquariusExecutorState.FinishedState:
                        return new Instruction("");

                    case AquariusExecutorState.MethodFinishedState:
                        if (_activity.Result == ExecutorResult.Passed)
                        {
                            return new Instruction($"{CommonBaseClassesText.TestFinished}\r\n{AquariusText.TestResultIsPassed}",
                                CommonBaseClassesText.ClickFinishToCompleteTheTask, InstructionCharacter.Success);
                        }

                        if (_activity.Result == ExecutorResult.NA)
                        {
                            return new Instruction($"{CommonBaseClassesText.TestFinished}\r\n{AquariusText.TestResultIsNa}",
                                CommonBaseClassesText.ClickFinishToCompleteTheTask, InstructionCharacter.Warning);
                        }

                        return new Instruction($"{CommonBaseClassesText.TestFinished}\r\n{AquariusText.TestResultIsFailed}",
                            CommonBaseClassesText.ClickFinishToCompleteTheTask, InstructionCharacter.Error);

                        // Error detected communicating with device
                    case AquariusExecutorState.ErrorState:
                        return new Instruction($"{CommonBaseClassesText.AnErrorOccured}\n{_activity.ErrorMessageFromDevice}",
                            AquariusText.PleaseMakeSureInstrumentIsReady2, InstructionCharacter.Error);
                    case AquariusExecutorState.ExecuteMethodErrorState:
                        return new Instruction($"{CommonBaseClassesText.AnErrorOccured}\n{_activity.ErrorMessageFromDevice}",
                            AquariusText.PleaseMakeSureInstrumentIsReady, InstructionCharacter.Error);

                    case AquariusExecutorState.StartMethodErrorState:
                        return new Instruction($"{CommonBaseClassesText.AnErrorOccured}\n{_activity.ErrorMessageFromDevice}",
                            AquariusText.PleaseMakeSureInstrumentIsReady, InstructionCharacter.Error);
                    case AquariusExecutorState.ReadingResultError:
                        return new Instruction($"{CommonBaseClassesText.AnErrorOccured}\n{_activity.ErrorMessageFromDevice}",
                            AquariusText.CancelTheTaskAndRepeatTheTest, InstructionCharacter.Error);

                    // Running states
                    case AquariusExecutorState.ReadyState:
                        return new Instruction(CommonBaseClassesText.Ready);

                    case AquariusExecutorState.ReadyToFinishState:
                        return new Instruction(CommonBaseClassesText.ReadyToFinish);

                    case AquariusExecutorState.RunningState:
                        return new Instruction(CommonBaseClassesText.TestIsRunning,
                            CommonBaseClassesText.PleaseFollowTheInstructionsAndProceedFromThere);

                    case AquariusExecutorState.MethodCancelledState:
                        return new Instruction(CommonBaseClassesText.MethodCancelled);

                    // With zero tool files only the start prompt is shown. For example, with
                    // AmountOfToolFiles 2 the user is first told to browse the reference material
                    // file.
                    case AquariusExecutorState.PreparingDeviceBeforeExecuting:
                    case AquariusExecutorState.SelectConfigFileState:
                        if (_activity.AmountOfToolFiles == 0)
                        {
                            return new Instruction(CommonBaseClassesText.ClickStartToStartTheTest);
                        }

                        return new Instruction(AquariusText.BrowseTheReferenceMaterialFile,
                            CommonBaseClassesText.ClickStartToStartTheTest);

                    case AquariusExecutorState.OpenAndSendConfigFileState:
                        return new Instruction(CommonBaseClassesText.SendingTheReferenceMaterialFileToTheDevice);

                    case AquariusExecutorState.ReadingResultState:
                        return new Instruction(CommonBaseClassesText.ReadingTheResultFiles,
                            CommonBaseClassesText.ThisMayTakeSeveralSeconds);

                    case AquariusExecutorState.MissingFileError:
                        return new Instruction("We have to implement this text (MissingFileError)",
                            CommonBaseClassesText.ClickFinishToCloseTheActivity, InstructionCharacter.Error);

                    // States not listed above, for example ReadyToStartState, make this getter
                    // throw ArgumentOutOfRangeException.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }


        /// <summary>
        /// States not listed fall to Next, for example ReadyState, InitializeState and
        /// OpenAndSendConfigFileState.
        /// </summary>
        public virtual string ProceedLabel
        {
            get
            {
                switch (_activity.AquariusExecutorState)
                {
                    case AquariusExecutorState.PreparingDeviceBeforeExecuting:
                    case AquariusExecutorState.SelectConfigFileState:
                    case AquariusExecutorState.ReadyToStartState:
                        return CommonBaseClassesText.Start;

                    case AquariusExecutorState.ErrorState:
                    case AquariusExecutorState.MissingFileError:
                    case AquariusExecutorState.ReadingResultError:
                    case AquariusExecutorState.MethodCancelledState:
                    case AquariusExecutorState.StartMethodErrorState:
                    case AquariusExecutorState.ExecuteMethodErrorState:
                        return CommonBaseClassesText.Close;

                    case AquariusExecutorState.RunningState:
                    case AquariusExecutorState.FinishedState:
                    case AquariusExecutorState.ReadyToFinishState:
                    case AquariusExecutorState.MethodFinishedState:
                    case AquariusExecutorState.ReadingResultState:
                        return CommonBaseClassesText.Finish;

                    default:
                        return CommonBaseClassesText.Next;
                }
            }
        }

        /// <summary>
        /// Both dependencies are required. ObservesProperty makes the proceed command re-query
        /// CanProceed whenever Instruction or the activity's AquariusExecutorState raises a change
        /// notification.
        /// </summary>
        public ExecutorBaseActivityViewModel(ExecutorBaseActivity activity, ICore core)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            _activity = activity;
            _core = core;

            ReconnectCommand = new DelegateCommand(Reconnect, CanReconnect);
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed)
                .ObservesProperty(() => Instruction)
                .ObservesProperty(() => _activity.AquariusExecutorState);

            // Each registration pairs a view model property with the activity under the same name,
            // so the GetProperty and SetProperty calls above work on these names.
            RegisterProperty<string>(_activity, nameof(FileName));
            RegisterProperty<string>(_activity, nameof(FullFileName));
            RegisterProperty<string>(_activity, nameof(FileName2));
            RegisterProperty<string>(_activity, nameof(FullFileName2));
            RegisterProperty<string>(_activity, nameof(FileName3));
            RegisterProperty<string>(_activity, nameof(FullFileName3));
            RegisterProperty<bool>(_activity, nameof(RunWithoutRefFile));
            RegisterProperty<AquariusMethods>(_activity, nameof(SelectedAquariusMethod));

            // Subscribing here lets every activity change refresh the bindings through
            // _activity_PropertyChanged.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Awaited inside the command's async lambda, so a failure inside the activity does not
        /// escape the command.
        /// </summary>
        private async Task Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception)
            {
                // Errors are ignored here.
            }
        }

        /// <summary>
        /// Blocks proceeding while validation errors exist or the activity is busy. For example,
        /// PreparingDeviceBeforeExecuting disables the button even though its label reads Start,
        /// while SelectConfigFileState without errors enables it.
        /// </summary>
        protected virtual bool CanProceed()
        {
            return !HasErrors && _activity.AquariusExecutorState != AquariusExecutorState.RunningState &&
                   _activity.AquariusExecutorState != AquariusExecutorState.ReadingResultState &&
                   _activity.AquariusExecutorState != AquariusExecutorState.OpenAndSendConfigFileState &&
                   _activity.AquariusExecutorState != AquariusExecutorState.PreparingDeviceBeforeExecuting;
        }

        /// <summary>
        /// A state change first raises Instruction and AquariusExecutorState. Every change,
        /// whatever its name, then raises all properties plus several named ones. The reconnect
        /// command is also re-queried, because the core may have changed state in the meantime.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AquariusExecutorState))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(AquariusExecutorState));
            }

            RaiseAllPropertiesChanged();
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(AquariusMethodList));
            RaisePropertyChanged(nameof(AmountOfToolFiles));
            RaisePropertyChanged(nameof(SelectedAquariusMethod));
            ReconnectCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs as async void from the command, so every exception is caught here and shown through
        /// ReconnectStatus instead of escaping.
        /// </summary>
        private async void Reconnect()
        {
            try
            {
                await _core.ReconnectAsync(CancellationToken.None);
                ReconnectStatus = "";
            }
            catch (Exception e)
            {
                ReconnectStatus =
                    string.Format(CommonBaseClassesText.ConnectionAttemptError, e.Message);
            }
        }

        /// <summary>
        /// Reconnecting is offered only while the core reports CoreState.Error.
        /// </summary>
        private bool CanReconnect()
        {
            return _core.CoreState == CoreState.Error;
        }

        /// <summary>
        /// Keeps the refresh command disabled while an update is running; the finally block
        /// re-enables it even when UpdateContent fails.
        /// </summary>
        private bool _canRefresh = true;
        private async void Refresh()
        {
            try
            {
                _canRefresh = false;
                RefreshCommand.RaiseCanExecuteChanged();
                await _activity.UpdateContent(CancellationToken.None);
            }
            catch
            {
                // handle error on device or time out etc.
            }
            finally
            {
                _canRefresh = true;
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanRefresh()
        {
            return _canRefresh;
        }
    }
}
