/*
 * Presents SwUpdateActivity to the view and drives it forward automatically. On every activity
 * State change it refreshes Instruction and ProceedLabel and calls ProceedFromProperty, which
 * calls Proceed at once for transitional states. As a result, only confirmation, transfer and
 * finishing states wait for the user's Proceed command. FileName is registered with the activity;
 * when the activity reports a FileName change and the name is not empty, OpenFile is called.
 * Evaluating the command's CanProceed also updates CanSelectFile as a side effect.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SwUpdate
{
    public class SwUpdateActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region fields
        private SwUpdateActivity _activity;
        private readonly Logger _logger = new Logger();
        /// <summary>
        /// ProceedFromProperty sets this back to true on every state change.
        /// </summary>
        private bool _showInputGui = true;
        private readonly IMediaManager _mediaManager;
        /// <summary>
        /// Stays false until Prism first evaluates CanProceed.
        /// </summary>
        private bool _canSelectFile;
        #endregion fields

        #region Constructor
        public InteractionRequest<IConfirmation> OkWrongIdConfirmationRequest { get; }
        public InteractionRequest<IConfirmation> OkWrongFileTypeConfirmationRequest { get; }
        public DelegateCommand OpenServiceManualCommand { get; }

        public SwUpdateActivityViewModel(SwUpdateActivity activity, IMediaManager mediaManager)
        {
            if (activity == null)
                throw new ArgumentNullException("activity");
            if (mediaManager == null)
                throw new ArgumentNullException("mediaManager");


            _activity = activity;
            _mediaManager = mediaManager;
            // Prism re-evaluates CanProceed whenever an Instruction change is raised. The state
            // handler raises one on every State change, so the command's enabled state and
            // CanSelectFile follow State.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => Instruction);

            RegisterProperty<string>(_activity, "FileName");
            OkWrongIdConfirmationRequest = new InteractionRequest<IConfirmation>();
            OkWrongFileTypeConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Subscribing after the commands and requests are created means the handler never runs
            // against a half-built view model.
            _activity.PropertyChanged += _activity_PropertyChanged;

            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Example trace: OpenFile sets FileIsOpen, this handler calls ProceedFromProperty, and
            // the default case calls Proceed. That sets AwaitingLoadFileConfirmation, which
            // re-enters this handler and stops at the break, waiting for the user.
            if (e.PropertyName == "State")
            {
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                ProceedFromProperty();
            }
            else if (e.PropertyName == "FileName" && !string.IsNullOrEmpty(FileName))
            {
                // Empty names never reach this call, which matters because OpenFile throws on an
                // empty name.
                _activity.OpenFile(FileName);
            }
        }
        #endregion Constructor

        #region Properties
        public bool ShowInputGui
        {
            get { return _showInputGui; }
            set
            {
                _showInputGui = value;
                RaisePropertyChanged("ShowInputGui");
            }
        }

        public string Name => _activity.Name;
        /// <summary>
        /// File name of the file where the new firmware resides
        /// </summary>
        public string FileName
        {
            get { return GetProperty<string>("FileName"); }
            set { SetProperty("FileName", value); }
        }
        /// <summary>
        /// The content type of the swu file.
        /// </summary>
        public string ContentType
        {
            get { return GetProperty<string>("ContentType"); }
            set { SetProperty("ContentType", value); }
        }

        public DelegateCommand ProceedCommand { get; }
        #endregion Properties

        #region private functions
        /// <summary>
        /// Runs re-entrantly: each Proceed call in the default case changes State and calls back
        /// into this method. The chain stops at a listed waiting state, or at a state for which
        /// Proceed changes nothing, such as AwaitingFileName.
        /// </summary>
        private void ProceedFromProperty()
        {
            ShowInputGui = true;
            switch (_activity.State)
            {
                // These states wait for the user or for the transfer, so no automatic Proceed is
                // made.
                case LoadSoftwareState.AwaitingLoadFileConfirmation:
                case LoadSoftwareState.ReadyToFinish:
                case LoadSoftwareState.LoadedWithWarnings:
                case LoadSoftwareState.AwaitingFinishLoadFile:

                    break;
                case LoadSoftwareState.AwaitingWrongFileTypeConfirmation:
                    // The file name is cleared first, and the later Proceed returns the activity
                    // to AwaitingFileName. Proceed is called right after Raise, not from the
                    // dialog callback.
                    FileName = "";
                    DoWrongFileTypeConfirmation();
                    _activity.Proceed();
                    break;
                // Covers FileIsOpen, FileLoadedToDevice, AwaitingFileName, None and Finished.
                // FileLoadedToDevice moves on to LoadedWithWarnings or ReadyToFinish;
                // AwaitingFileName, None and Finished have no case in Proceed and stay as they
                // are.
                default:
                    _activity.Proceed();
                    break;
            }

        }
        protected virtual void Proceed()
        {
            // This is the user-driven path; ProceedFromProperty is the automatic one.
            _activity.Proceed();


        }

        /// <summary>
        /// File selection is allowed only outside the listed states. Proceed is enabled only in the
        /// three states where ProceedFromProperty waits for the user; in AwaitingFinishLoadFile it
        /// stays disabled during the transfer.
        /// </summary>
        private bool CanProceed()
        {
            //When the progress bar is under update or finished we do not want the user to be able to select a new file.
            CanSelectFile = ! (_activity.State == LoadSoftwareState.AwaitingFinishLoadFile ||
                                 _activity.State == LoadSoftwareState.ReadyToFinish ||
                                 _activity.State == LoadSoftwareState.FileLoadedToDevice ||
                                 _activity.State == LoadSoftwareState.LoadedWithWarnings ||
                                 _activity.State == LoadSoftwareState.None ||
                                 _activity.State == LoadSoftwareState.Finished);

            return  _activity.State == LoadSoftwareState.ReadyToFinish ||
                    _activity.State == LoadSoftwareState.AwaitingLoadFileConfirmation || 
                    _activity.State == LoadSoftwareState.LoadedWithWarnings;
        
                
           
        }

        public Instruction Instruction
        {
            get
            {
                // Rebuilt on each read. Any state without a case throws
                // ArgumentOutOfRangeException, so a new LoadSoftwareState value needs a case both
                // here and in ProceedLabel.
                switch (_activity.State)
                {
                    case LoadSoftwareState.None:
                        return new Instruction("");

                    case LoadSoftwareState.AwaitingFileName:
                    case LoadSoftwareState.FileIsOpen:
                    case LoadSoftwareState.AwaitingWrongFileTypeConfirmation:
                        return new Instruction(CommonBaseClasses.Properties.CommonBaseClassesText.BrowseAndSelectTheSoftwareFile);
                    case LoadSoftwareState.AwaitingLoadFileConfirmation:
                        return new Instruction(Balance.Properties.Text.ClickNextToLoadTheFile);
                    case LoadSoftwareState.ReadyToFinish:
                    case LoadSoftwareState.FileLoadedToDevice:
                    case LoadSoftwareState.LoadedWithWarnings:
                        return new Instruction(Properties.AquariusText.UpdateFinished + "\n" + Properties.AquariusText.PleaseCheckTheSoftwareVersionOnTheDevice, Balance.Properties.Text.ClickFinishToCloseTheActivity);
                    case LoadSoftwareState.AwaitingFinishLoadFile:
                        return new Instruction(Properties.AquariusText.SeeTheUpdateStatusOnTheDeviceDisplay, Properties.AquariusText.DoNotCloseThisTaskUntilTheUpdateHasFinished, InstructionCharacter.Exclamation);
                    case LoadSoftwareState.Finished:
                        return new Instruction(Balance.Properties.Text.ReportExportedInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string ProceedLabel
        {
            get
            {
                // Returns Next for states that move forward and Finish for states that end the
                // activity; the split is only in the switch.
                switch (_activity.State)
                {
                    case LoadSoftwareState.AwaitingFileName:
                    case LoadSoftwareState.FileIsOpen:
                    case LoadSoftwareState.AwaitingLoadFileConfirmation:
                    case LoadSoftwareState.AwaitingFinishLoadFile:
                    case LoadSoftwareState.None:
                    case LoadSoftwareState.AwaitingWrongFileTypeConfirmation:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                    case LoadSoftwareState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    case LoadSoftwareState.FileLoadedToDevice:
                    case LoadSoftwareState.LoadedWithWarnings:
                    case LoadSoftwareState.Finished:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                        
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        private void DoWrongFileTypeConfirmation()
        {
            try

            {
                // The callback does nothing. Any exception is logged and swallowed, so
                // ProceedFromProperty still goes on to call Proceed.
                OkWrongFileTypeConfirmationRequest.Raise(new OkDialog
                {
                    Title = Balance.Properties.Text.LoadCellData,
                    Content = Balance.Properties.Text.TheSelectedFileDoesNotMatch
                },r => { });
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        public bool CanSelectFile
        {
            get { return _canSelectFile; }
            set
            {
                // Set only from CanProceed, during Prism's evaluation of the command.
                _canSelectFile = value;
                RaisePropertyChanged("CanSelectFile");
            }
        }
        #endregion private functions

        #region OpenServiceManual
        private void OpenServiceManual()
        {
            // HasOpenServiceManual uses the same key string, so the two must change together to
            // keep availability and opening consistent.
            _mediaManager.OpenDocument("MarcoPoloSvcManualDocumentNumber");
        }

        public bool HasOpenServiceManual => _mediaManager.IsDocumentAvailable("MarcoPoloSvcManualDocumentNumber");
        #endregion OpenServiceManual
    }
}
