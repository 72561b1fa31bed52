/*
 * Connects a view to LoadCellDataBaseActivity and drives its state machine. It mirrors four
 * activity properties by name and listens to the activity's PropertyChanged. A State change
 * refreshes Instruction and ProceedLabel and calls ProceedFromProperty, which advances the flow on
 * its own and raises OK dialogs for mismatches. A FileName change opens the file. ProceedCommand
 * is the user's Next or Finish; evaluating whether it can run also updates CanSelectFile, and a
 * media manager serves the service manual.
 */
using System;
using PRIRONOR.Calralio.Logging;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;
using Prism.Interactivity.InteractionRequest;


namespace PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData
{
    public class LoadCellDataBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {

        #region fields

        /// <summary>
        /// The activity holds all flow state; this class reads State and calls Proceed and OpenFile
        /// on it.
        /// </summary>
        private readonly LoadCellDataBaseActivity _activity;
        private readonly IMediaManager _mediaManager;
        private readonly Logger _logger = new Logger();

        private bool _showInputGui = true;
        private bool _canSelectFile;

        #endregion fields

        #region constructors

        public LoadCellDataBaseActivityViewModel(LoadCellDataBaseActivity activity,IMediaManager mediaManager)
        {
            if (activity == null) throw new ArgumentNullException("activity");
            if (mediaManager == null) throw new ArgumentNullException("mediaManager");
            _activity = activity;
            _mediaManager = mediaManager;
            // ObservesProperty makes the command re-check CanProceed each time Instruction is
            // raised, which happens on every State change.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => Instruction);

            // Registered by name on the activity so the GetProperty and SetProperty calls below
            // use these keys.
            RegisterProperty<string>(_activity, "FileName");
            RegisterProperty<string>(_activity, "ActCellId");
            RegisterProperty<string>(_activity, "XmlCellId");
            RegisterProperty<string>(_activity, "ContentType");


            OkWrongIdConfirmationRequest = new InteractionRequest<IConfirmation>();
            OkWrongFileTypeConfirmationRequest = new InteractionRequest<IConfirmation>();
            // Subscribed after the interaction requests exist, since a State change can raise
            // either dialog.
            _activity.PropertyChanged += _activity_PropertyChanged;
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
        }


        #endregion constructors

        protected LoadCellDataBaseActivity Activity
        {
            get
            {
                return _activity;
            }
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State")
            {
                // Both values are computed from State, so they are refreshed before the flow
                // advances further.
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                ProceedFromProperty();
            }
            if (e.PropertyName == "FileName")
            {
                // Empty names are skipped, for example when ProceedFromProperty clears FileName
                // after a wrong file type.
                if (!string.IsNullOrEmpty(FileName))
                {
                    // OpenFile ends in FileIsOpen or AwaitingWrongFileTypeConfirmation, so the
                    // State branch of this handler runs next.
                    _activity.OpenFile(FileName);
                } 

            }

        }
        
        public bool ShowInputGui                              
        {
            get
            {
                return _showInputGui;
            }
            set
            {
                _showInputGui = value;
                RaisePropertyChanged("ShowInputGui");
            }
        }

        public string Name                              
        {
            get
            {
                return _activity.Name;
            }
        }

        public string FileName
        {
            get
            {
                return GetProperty<string>("FileName");
            }
            set
            {
                SetProperty("FileName", value);
            }
        }

        public string ActCellId
        {
            get
            {
                return GetProperty<string>("ActCellId");
            }
            set
            {
                SetProperty("ActCellId", value);
            }
        }

        public string XmlCellId
        {
            get
            {
                return GetProperty<string>("XmlCellId");
            }
            set
            {
                SetProperty("XmlCellId", value);
            }
        }

        public string ContentType
        {
            get
            {
                return GetProperty<string>("ContentType");
            }
            set
            {
                SetProperty("ContentType", value);
            }
        }

        #region DelegateCommands

        public DelegateCommand ProceedCommand { get; }

        #endregion DelegateCommands

        /// <summary>
        /// Advances automatically in every state except the four that wait for a Next or Finish
        /// click. Because Proceed changes State, this handler runs again, and the chain continues
        /// until a waiting state is reached, e.g. FileIsOpen leads straight to
        /// AwaitingLoadFileConfirmation.
        /// </summary>
        private void ProceedFromProperty()
        {
            // Input is hidden in the three states where the balance is being prepared.
            if (_activity.State == LoadCellDataState.AwaitingApprovedModeSwitch || _activity.State == LoadCellDataState.SwitchingMode ||
                 _activity.State == LoadCellDataState.AwaitBalanceIsReady)
            {
                ShowInputGui = false;
            }
            else
            {
                ShowInputGui = true;
            }

            if (_activity.State != LoadCellDataState.AwaitingLoadFileConfirmation && _activity.State != LoadCellDataState.ReadyToFinish && 
                _activity.State !=LoadCellDataState.LoadedWithWarnings && _activity.State != LoadCellDataState.NotPossibleToContinue)
            {
                if (_activity.State == LoadCellDataState.AwaitingWrongIdConfirmation)
                {
                     // The dialog's callback is empty and Proceed below is called whatever the
                     // answer; for example FileIsOpen, then AwaitingWrongIdConfirmation with its
                     // dialog, then AwaitingLoadFileConfirmation, where the chain stops.
                     DoWrongIdConfirmation();
                }
                if (_activity.State == LoadCellDataState.AwaitingWrongFileTypeConfirmation)
                {
                    // The file name is cleared before the dialog, and Proceed below returns the
                    // activity to AwaitingFileName.
                    FileName = "";
                    DoWrongFileTypeConfirmation();
                }
                // AwaitingFinishLoadFile also passes through here, so the load starts without a
                // second click; in states Proceed does not handle, such as AwaitingFileName,
                // nothing changes and the chain stops.
                _activity.Proceed();
            }
        }

        /// <summary>
        /// From AwaitingLoadFileConfirmation this moves to AwaitingFinishLoadFile, which the State
        /// handler carries into loading; from the three end states it finishes the activity.
        /// </summary>
        protected virtual void Proceed()
        {
            _activity.Proceed();
        }

        private bool CanProceed()
        {
            // Updated as a side effect of each CanProceed check: false while loading, switching
            // mode, waiting for the balance or finished, and true in states such as
            // AwaitingFileName.
            CanSelectFile = _activity.State != LoadCellDataState.AwaitingFinishLoadFile &&
                            _activity.State != LoadCellDataState.ReadyToFinish &&
                            _activity.State != LoadCellDataState.SwitchingMode &&
                            _activity.State != LoadCellDataState.FileLoadedToDevice &&
                            _activity.State != LoadCellDataState.AwaitingApprovedModeSwitch &&
                            _activity.State != LoadCellDataState.LoadedWithWarnings &&
                            _activity.State != LoadCellDataState.AwaitBalanceIsReady &&
                            _activity.State != LoadCellDataState.None &&
                            _activity.State != LoadCellDataState.Finished;

            // The button is enabled only in the four states where ProceedFromProperty stops and
            // waits for the user.
            return _activity.State == LoadCellDataState.AwaitingLoadFileConfirmation ||
                _activity.State == LoadCellDataState.ReadyToFinish ||
                _activity.State == LoadCellDataState.LoadedWithWarnings ||
                _activity.State == LoadCellDataState.NotPossibleToContinue;
        }


        public Instruction Instruction
        {
            get
            {
                // A new Instruction is built on every read; a state not listed throws
                // ArgumentOutOfRangeException.
                switch (_activity.State)
                {
                    case LoadCellDataState.None:
                        return new Instruction("");
                    case LoadCellDataState.AwaitBalanceIsReady:
                        return new Instruction(Text.PleaseWait);
                    case LoadCellDataState.AwaitingFileName:
                    case LoadCellDataState.FileIsOpen:
                    case LoadCellDataState.AwaitingWrongIdConfirmation:
                    case LoadCellDataState.AwaitingWrongFileTypeConfirmation:
                        return new Instruction(Text.BrowseToFolderAndSelectTheFile);
                    case LoadCellDataState.AwaitingLoadFileConfirmation:
                        return new Instruction(Text.ClickNextToLoadTheFile);
                    case LoadCellDataState.ReadyToFinish:
                    case LoadCellDataState.FileLoadedToDevice:
                        return new Instruction(Text.FileIsLoaded + "\n" + Text.AfterCellDataDownload,
                                                Text.ClickFinishToCloseTheActivity, InstructionCharacter.Ok);
                    case LoadCellDataState.AwaitingFinishLoadFile:
                        return new Instruction(Text.PleaseWait);
                    case LoadCellDataState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction, Text.PleaseWait);
                    case LoadCellDataState.NotPossibleToContinue:
                        return new Instruction(Text.SwitchingToServiceModeNotPossible, Text.ClickFinishToCloseTheActivity);
                    case LoadCellDataState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case LoadCellDataState.LoadedWithWarnings:
						// The ErrorCounter value fills the format text, for example a count of 3.
						return new Instruction(string.Format(Text.TheCellParametersHaveBeenSavedWithWarnings,_activity.ErrorCounter),Text.AfterCellDataDownload,InstructionCharacter.Warning);
                    case LoadCellDataState.Finished:
                        return new Instruction(Text.ReportExportedInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string ProceedLabel
        {
            get
            {
                // Next covers the states up to and during loading and Finish covers the later
                // ones; an unlisted state throws ArgumentOutOfRangeException.
                switch (_activity.State)
                {
                    case LoadCellDataState.AwaitingFileName:
                    case LoadCellDataState.FileIsOpen:
                    case LoadCellDataState.AwaitingWrongIdConfirmation:
                    case LoadCellDataState.AwaitingWrongFileTypeConfirmation:
                    case LoadCellDataState.AwaitingLoadFileConfirmation:
                    case LoadCellDataState.AwaitingFinishLoadFile:
                    case LoadCellDataState.SwitchingMode:
                    case LoadCellDataState.AwaitingApprovedModeSwitch:
                    case LoadCellDataState.AwaitBalanceIsReady:
                    case LoadCellDataState.None:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                    case LoadCellDataState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    case LoadCellDataState.FileLoadedToDevice:
                    case LoadCellDataState.NotPossibleToContinue:
                    case LoadCellDataState.LoadedWithWarnings:
                    case LoadCellDataState.Finished:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }


        #region interactionRequest
        private void DoWrongIdConfirmation()
        {
            // Errors from Raise are logged and swallowed so the chain in ProceedFromProperty
            // continues.
            try
            {
                OkWrongIdConfirmationRequest.Raise(new OkDialog
                {
                    Title = Text.LoadCellData,
                    Content = Text.IdDoesNotMatchForDownloadData
                },
                    r =>
                    {

                    });
            }
            catch (Exception x)
            {
                _logger.Error(x);
            }
        }


        #endregion interactionRequest

        private void DoWrongFileTypeConfirmation()
        {
            try
            {
                OkWrongFileTypeConfirmationRequest.Raise(new OkDialog
                {
                    Title = Text.LoadCellData,
                    Content = Text.TheSelectedFileDoesNotMatch
                },
                    r =>
                    {

                    });
            }
            catch (Exception x)
            {
                _logger.Error(x);
            }
        }

        #region interactionRequest

        /// <summary>
        /// Raised by DoWrongIdConfirmation and DoWrongFileTypeConfirmation to show their OK
        /// dialogs.
        /// </summary>
        public InteractionRequest<IConfirmation> OkWrongIdConfirmationRequest { get; }
        public InteractionRequest<IConfirmation> OkWrongFileTypeConfirmationRequest { get; }

        #endregion interactionRequest


        #region ServiceHelp

        public DelegateCommand OpenServiceManualCommand { get; }

        public bool CanSelectFile
        {
            get
            {
                return _canSelectFile;
            }
            set
            {
                _canSelectFile = value;
                RaisePropertyChanged("CanSelectFile");
            }
        }

        private void OpenServiceManual()
        {
            // HasOpenServiceManual checks the same document key, so both strings must stay equal.
            _mediaManager.OpenDocument("MarcoPoloSvcManualDocumentNumber");
        }

        public bool HasOpenServiceManual
        {
            get { return _mediaManager.IsDocumentAvailable("MarcoPoloSvcManualDocumentNumber"); }
        }

        #endregion ServiceHelp
    }
}
