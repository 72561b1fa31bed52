/*
 * Exposes an executor activity to its view. Tool texts, file signatures and connection state pass
 * straight through from the activity. The chosen file names and the run-without-file flag are
 * registered on the activity, and the instruction text and proceed button label are worked out
 * from the activity's executor state. When the activity reports a change of that state, the view
 * model re-raises Instruction and ProceedLabel and re-queries the proceed command, so all three
 * follow each state change. Proceeding goes to the activity's Proceed, and any exception from it
 * is dropped.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor
{
    /// <summary>
    /// The view model for the <see cref="ExecutorBaseActivity"/>: the reference material files the
    /// method needs, the instruction for the executor state and the proceed button.
    /// </summary>
    public class ExecutorBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Set once in the constructor, and every property, the command and the change handler read
        /// through it.
        /// </summary>
        private readonly ExecutorBaseActivity _activity;

        public ExecutorBaseActivityViewModel(ExecutorBaseActivity activity, ICore core)
        {
            // Both arguments must be non-null; the activity is then read everywhere without
            // further checks.
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));
            if (core == null)
                throw new ArgumentNullException(nameof(core));

            _activity = activity;
            // CanProceed is only asked again when the executor state changes, through
            // RaiseCanExecuteChanged in the change handler.
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed);

            // The chosen files and the run-without-file option are the activity's own values.
            RegisterProperty<string>(_activity, nameof(FileName));
            RegisterProperty<string>(_activity, nameof(FullFileName));
            RegisterProperty<string>(_activity, nameof(FileName2));
            RegisterProperty<string>(_activity, nameof(FullFileName2));
            RegisterProperty<string>(_activity, nameof(FileName3));
            RegisterProperty<string>(_activity, nameof(FullFileName3));
            RegisterProperty<bool>(_activity, nameof(RunWithoutRefFile));

            // This handler is what keeps Instruction, ProceedLabel and the command's enabled state
            // in step with the activity. It is never removed, so the activity keeps this view
            // model reachable.
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        public string Name => _activity.Name;

        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// A count above zero, with RunWithoutRefFile off, makes Instruction ask for a reference
        /// material in the select and ready-to-start states.
        /// </summary>
        public int AmountOfToolFiles => _activity.AmountOfToolFiles;

        public string ToolText1 => _activity.ToolText1;

        public string ToolText2 => _activity.ToolText2;

        public string ToolText3 => _activity.ToolText3;

        public string FileSignature1 => _activity.FileSignature1;

        public string FileSignature2 => _activity.FileSignature2;

        public string FileSignature3 => _activity.FileSignature3;

        public bool IsConnected => _activity.IsConnected;

        /// <summary>
        /// Only the tests that can measure without a reference material offer the option.
        /// </summary>
        public virtual bool ShowRunWithoutRefFileOption => false;

        public bool RunWithoutRefFile
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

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

        /// <summary>
        /// Built fresh from the current executor state on each read. It is raised again only when
        /// that state changes.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.OsmanthusExecutorState)
                {
                    case OsmanthusExecutorState.InitializeState:
                        return new Instruction(CommonBaseClassesText.InitMethod);
                    case OsmanthusExecutorState.SelectConfigFileState:
                    case OsmanthusExecutorState.ReadyToStartState:
                        // Example: with 2 tool files and RunWithoutRefFile false, the instruction
                        // is select-the-material, then click start. With 0 files, or with the flag
                        // true, it is only click start.
                        return _activity.AmountOfToolFiles > 0 && !_activity.RunWithoutRefFile
                            ? new Instruction(CommonBaseClassesText.SelectTheReferenceMaterialInstruction, CommonBaseClassesText.ClickStartToStartTheTest)
                            : new Instruction(CommonBaseClassesText.ClickStartToStartTheTest);
                    case OsmanthusExecutorState.PreparingDeviceBeforeExecuting:
                        return new Instruction(CommonBaseClassesText.PleaseWait);
                    case OsmanthusExecutorState.OpenConfigFile:
                    case OsmanthusExecutorState.OpenAndSendConfigFileState:
                        return new Instruction(CommonBaseClassesText.SendingTheReferenceMaterialFileToTheDevice);
                    case OsmanthusExecutorState.RunningState:
                        return new Instruction(CommonBaseClassesText.TestIsRunning, CommonBaseClassesText.PleaseFollowTheInstructions);
                    case OsmanthusExecutorState.ReadingResultState:
                        return new Instruction(CommonBaseClassesText.ReadingTheResultFileFromTheDevice, CommonBaseClassesText.PleaseWait);
                    case OsmanthusExecutorState.MethodFinishedState:
                        // Only Passed gives the passed text with Success. Every other result value
                        // gives the failed text with Warning.
                        return _activity.Result == ExecutorResult.Passed
                            ? new Instruction(OsmanthusText.TestResultIsPassed, CommonBaseClassesText.ClickFinishToCloseTheActivity, InstructionCharacter.Success)
                            : new Instruction(OsmanthusText.TestResultIsFailed, CommonBaseClassesText.ClickFinishToCloseTheActivity, InstructionCharacter.Warning);
                    case OsmanthusExecutorState.MethodCancelledState:
                        return new Instruction(CommonBaseClassesText.MethodCancelled);
                    case OsmanthusExecutorState.MissingFileError:
                        // A null missing-file list becomes an empty array, so Join returns an
                        // empty name list instead of throwing. Two names a and b show as "a, b".
                        return new Instruction(string.Format(CommonBaseClassesText.MissingMultipleServiceToolInstruction,
                            string.Join(", ", _activity.MissingConfigFileList ?? new string[0])), InstructionCharacter.Warning);
                    case OsmanthusExecutorState.ErrorState:
                    case OsmanthusExecutorState.StartMethodErrorState:
                    case OsmanthusExecutorState.ExecuteMethodErrorState:
                        // The device's error text follows the generic error line on a new line.
                        // These three states ask the user to check the instrument, while
                        // ReadingResultError below asks to cancel and repeat.
                        return new Instruction(CommonBaseClassesText.AnErrorOccured + "\n" + _activity.ErrorMessageFromDevice,
                            OsmanthusText.PleaseMakeSureInstrumentIsReady, InstructionCharacter.Warning);
                    case OsmanthusExecutorState.ReadingResultError:
                        return new Instruction(CommonBaseClassesText.AnErrorOccured + "\n" + _activity.ErrorMessageFromDevice,
                            OsmanthusText.CancelTheTaskAndRepeatTheTest, InstructionCharacter.Warning);
                    case OsmanthusExecutorState.ReadyState:
                        return new Instruction(CommonBaseClassesText.Ready);
                    case OsmanthusExecutorState.ReadyToFinishState:
                        return new Instruction(CommonBaseClassesText.ReadyToFinish);
                    default:
                        // Any state not listed gets an instruction with empty text.
                        return new Instruction("");
                }
            }
        }

        /// <summary>
        /// Start in the select and ready-to-start states, Close in the error and cancelled states,
        /// and Finish in every other state. That includes the busy states, where the command is
        /// disabled anyway.
        /// </summary>
        public virtual string ProceedLabel
        {
            get
            {
                switch (_activity.OsmanthusExecutorState)
                {
                    case OsmanthusExecutorState.SelectConfigFileState:
                    case OsmanthusExecutorState.ReadyToStartState:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case OsmanthusExecutorState.ErrorState:
                    case OsmanthusExecutorState.ReadingResultError:
                    case OsmanthusExecutorState.MethodCancelledState:
                    case OsmanthusExecutorState.StartMethodErrorState:
                    case OsmanthusExecutorState.ExecuteMethodErrorState:
                        return PRIRONOR.Calralio.Properties.Text.Close;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                }
            }
        }

        /// <summary>
        /// Not while the device works (prepared, sent a file, running, read), nor while a chosen
        /// value has an error.
        /// </summary>
        protected virtual bool CanProceed()
        {
            // HasErrors comes from the validation base, so an invalid registered value blocks
            // proceeding in every state. The four listed states block it regardless of errors.
            return !HasErrors
                   && _activity.OsmanthusExecutorState != OsmanthusExecutorState.PreparingDeviceBeforeExecuting
                   && _activity.OsmanthusExecutorState != OsmanthusExecutorState.OpenAndSendConfigFileState
                   && _activity.OsmanthusExecutorState != OsmanthusExecutorState.RunningState
                   && _activity.OsmanthusExecutorState != OsmanthusExecutorState.ReadingResultState;
        }

        /// <summary>
        /// Called from the command's async lambda. Any exception from the activity's Proceed is
        /// caught and dropped, so it never leaves the command, and the user sees only whatever
        /// state the activity moves to.
        /// </summary>
        private async Task Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception)
            {
            }
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the executor state is acted on here. Changes to other activity
            // properties do not re-raise Instruction, ProceedLabel or the command.
            if (e.PropertyName == nameof(ExecutorBaseActivity.OsmanthusExecutorState))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                // Without this call the button's enabled state would stay as it was before the
                // state change, because CanProceed is not polled.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
