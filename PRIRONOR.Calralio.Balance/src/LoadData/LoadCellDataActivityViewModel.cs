/*
 * Links the view to the cell data activity: every activity property change is raised again here,
 * and a State change also refreshes the instruction, the Next/Finish label and the proceed
 * command. Setting FileName passes the path to the activity and opens it. States that need no
 * answer from the technician are advanced here by calling the activity's Proceed. All other states
 * wait for the command.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.LoadData
{
    /// <summary>
    /// View model of the cell data load: a chosen file is opened by the activity, and the states
    /// that need no answer of the technician are passed on at once.
    /// </summary>
    public class LoadCellDataActivityViewModel : ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();
        private readonly LoadCellDataActivity _activity;

        public LoadCellDataActivityViewModel(LoadCellDataActivity activity)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            // The activity's Proceed is the command action itself, and CanProceed is re-queried
            // only after a State change.
            ProceedCommand = new DelegateCommand(_activity.Proceed, CanProceed);
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        public string Name => _activity.Name;

        public DelegateCommand ProceedCommand { get; }

        public string ActCellId => _activity.ActCellId;

        public string XmlCellId => _activity.XmlCellId;

        /// <summary>
        /// Setting a file opens it.
        /// </summary>
        public string FileName
        {
            get { return _activity.FileName; }
            set
            {
                // Any failure from storing or opening the file is logged and swallowed, so no
                // exception escapes the binding; the view then shows whatever state the activity
                // has reached.
                try
                {
                    _activity.FileName = value;
                    _activity.OpenFile(value);
                }
                catch (Exception exception)
                {
                    Logger.Error(exception);
                }
            }
        }

        public Instruction Instruction
        {
            get
            {
                // Some states share one instruction. Any state not listed, such as SwitchingMode
                // or None, shows the wait text.
                switch (_activity.State)
                {
                    case LoadCellDataState.AwaitingFileName:
                    case LoadCellDataState.AwaitingWrongFileTypeConfirmation:
                        return new Instruction(Text.BrowseToFolderAndSelectTheFile);
                    case LoadCellDataState.AwaitingWrongIdConfirmation:
                        return new Instruction(Text.IdDoesNotMatchForDownloadData, InstructionCharacter.Warning);
                    case LoadCellDataState.AwaitingLoadFileConfirmation:
                        return new Instruction(Text.ClickNextToLoadTheFile);
                    case LoadCellDataState.ReadyToFinish:
                    case LoadCellDataState.FileLoadedToDevice:
                        return new Instruction(Text.FileIsLoaded, Text.ClickFinishToCloseTheActivity, InstructionCharacter.Information);
                    case LoadCellDataState.LoadedWithWarnings:
                        return new Instruction(Text.TheCellParametersHaveBeenSavedWithWarnings, InstructionCharacter.Warning);
                    case LoadCellDataState.NotPossibleToContinue:
                        return new Instruction(Text.SwitchingToServiceModeNotPossible, Text.ClickFinishToCloseTheActivity);
                    case LoadCellDataState.AwaitingApprovedModeSwitch:
                    case LoadCellDataState.AwaitingWeighingPanRemoval:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    default:
                        return new Instruction(Text.PleaseWait);
                }
            }
        }

        /// <summary>
        /// Finish is shown only for ReadyToFinish, LoadedWithWarnings and NotPossibleToContinue.
        /// Every other state, including FileLoadedToDevice, shows Next.
        /// </summary>
        public string ProceedLabel => _activity.State == LoadCellDataState.ReadyToFinish ||
                                      _activity.State == LoadCellDataState.LoadedWithWarnings ||
                                      _activity.State == LoadCellDataState.NotPossibleToContinue
            ? Calralio.Properties.Text.Finish
            : Calralio.Properties.Text.Next;

        /// <summary>
        /// The technician answers the wrong file type and id warnings, the load and the finish;
        /// an opened file is checked at once.
        /// </summary>
        private bool CanProceed()
        {
            // States this class advances by itself, and states that wait on the scale, return
            // false, so the button stays disabled while they pass.
            switch (_activity.State)
            {
                case LoadCellDataState.AwaitingWrongIdConfirmation:
                case LoadCellDataState.AwaitingWrongFileTypeConfirmation:
                case LoadCellDataState.AwaitingLoadFileConfirmation:
                case LoadCellDataState.ReadyToFinish:
                case LoadCellDataState.LoadedWithWarnings:
                case LoadCellDataState.NotPossibleToContinue:
                    return true;
                default:
                    return false;
            }
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each activity property is raised under the same name, so bindings to ActCellId,
            // XmlCellId and FileName refresh. This only reaches properties that this class also
            // exposes.
            RaisePropertyChanged(e.PropertyName);
            if (e.PropertyName == nameof(LoadCellDataActivity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ProceedLabel));
                ProceedCommand.RaiseCanExecuteChanged();
                // These three states need no answer, so each one advances at once. This call runs
                // inside the State notification, so a Proceed that sets State again re-enters this
                // handler and can chain several steps in a row.
                if (_activity.State == LoadCellDataState.FileIsOpen || _activity.State == LoadCellDataState.AwaitingFinishLoadFile ||
                    _activity.State == LoadCellDataState.FileLoadedToDevice)
                {
                    _activity.Proceed();
                }
            }
        }
    }
}
