/*
 * Exposes FirmwareUpdateActivity to the view. Most properties read straight through to the
 * activity, while Instruction and ProceedLabel turn its current state into text. Each
 * PropertyChanged from the activity re-raises those derived properties and re-evaluates
 * ProceedCommand, so the UI follows the activity's state without polling. ProceedCommand calls the
 * activity's Proceed, and LinkCommand opens a release notes document through the media manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Commands;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.FirmwareUpdate
{
    /// <summary>
    /// Represents a view model for firmware update activities that contain the visualization logic for the activity and the data it presents.
    /// </summary>
    public class FirmwareUpdateActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region fields

        private readonly FirmwareUpdateActivity _activity;
        private readonly IMediaManager _mediaManager;

        #endregion fields

        #region properties

        /// <summary>
        /// Name of the activity.
        /// </summary>
        public string Name
        {
            get { return _activity.Name; }
        }

        public ObservableCollection<IFirmware> Firmwares
        {
            get { return _activity.Firmwares; }
        }

        public FirmwareUpdateState ActFirmwareUpdateState
        {
            get { return _activity.ActFirmwareUpdateState; }
        }

        /// <summary>
        /// Proceed to next page command.
        /// </summary>
        public DelegateCommand ProceedCommand { get; private set; }

        /// <summary>
        /// Link on information page
        /// </summary>
        public DelegateCommand LinkCommand { get; private set; }

        /// <summary>
        /// Runs for any activity property, not only the state, so all derived values refresh on
        /// each change.
        /// </summary>
        void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActFirmwareUpdateState));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// SelectedFirmware
        /// </summary>
        public IFirmware SelectedFirmware
        {
            get { return _activity.SelectedFirmware; }
            set
            {
                _activity.SelectedFirmware = value;
                // The activity's setter also changes the state, which reaches the handler above;
                // this call re-checks the command directly as well.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Instruction
        /// </summary>
        public Instruction Instruction
        {
            get
            {
                // Both selection states share one prompt, the three failure states are marked with
                // InstructionCharacter.Error, and any state not listed gets an empty instruction.
                switch (ActFirmwareUpdateState)
                {
                    case FirmwareUpdateState.WaitFirmwareSelectionState:
                    case FirmwareUpdateState.FirmWareSelectedState:
                        return new Instruction(MarcoPoloText.UpdatePackageInstruction, MarcoPoloText.ClickNextToCopyTheSoftware);
                    case FirmwareUpdateState.DownloadFirmwareState:
                        return new Instruction(MarcoPoloText.Updating, MarcoPoloText.PleaseWait);
                    case FirmwareUpdateState.FirmwareDownloadDoneState:
                        return new Instruction(MarcoPoloText.SoftwareIsCopied, MarcoPoloText.ClickFinishToEndTheTask);
                    case FirmwareUpdateState.DownloadErrorState:
                        return new Instruction(MarcoPoloText.UpdateFailed, MarcoPoloText.ClickFinishToEndTheTask, InstructionCharacter.Error);
                    case FirmwareUpdateState.NoFirmwareFoundState:
                        return new Instruction(MarcoPoloText.NoSuitableSwFound, MarcoPoloText.ClickFinishToEndTheTask, InstructionCharacter.Error);
                    case FirmwareUpdateState.FileAlreadyExistState:
                        return new Instruction(MarcoPoloText.FileAlreadyExistsInTheTargetStoragePlace, MarcoPoloText.ClickFinishToEndTheTask, InstructionCharacter.Error);
                    default:
                        return new Instruction("");

                }

            }
        }
        /// <summary>
        /// ProceedLabel
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                // Terminal states show Finish because Proceed ends the activity from them; every
                // other state shows Next.
                switch (_activity.ActFirmwareUpdateState)
                {
                    case FirmwareUpdateState.DownloadErrorState:
                    case FirmwareUpdateState.FirmwareDownloadDoneState:
                    case FirmwareUpdateState.NoFirmwareFoundState:
                    case FirmwareUpdateState.FileAlreadyExistState:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }

        /// <summary>
        /// Check whether the activity can proceed
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanProceed()
        {
            // Because && binds tighter than ||, this reads as: (not waiting, not downloading and
            // no validation errors) or no firmware found or file already exists. For example,
            // FirmWareSelectedState with no errors gives true, while WaitFirmwareSelectionState
            // gives false.
            return ActFirmwareUpdateState != FirmwareUpdateState.WaitFirmwareSelectionState &&
                ActFirmwareUpdateState != FirmwareUpdateState.DownloadFirmwareState &&
                !HasErrors || ActFirmwareUpdateState == FirmwareUpdateState.NoFirmwareFoundState ||
                ActFirmwareUpdateState == FirmwareUpdateState.FileAlreadyExistState;
        }

        /// <summary>
        /// Proceed to next activity.
        /// </summary>
        /// <returns>Task is result of asynchronous operation.</returns>
        async Task Proceed()
        {
            await _activity.Proceed();
        }

        public string TargetPathName
        {
            // Kept in the base class's property store, registered in the constructor against the
            // activity's TargetPathName.
            get { return GetProperty<string>(nameof(TargetPathName));  }
            set
            {
                SetProperty(nameof(TargetPathName), value );
                RaisePropertyChanged( nameof( TargetPathName ) );
            }
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// FirmwareUpdateActivityViewModel constructor.
        /// </summary>
        /// <param name="activity">Related activity.</param>
        /// <param name="mediaManager">Media manager.</param>
        public FirmwareUpdateActivityViewModel(FirmwareUpdateActivity activity, IMediaManager mediaManager)
        {
            _activity = activity;
            _mediaManager = mediaManager;
            LinkCommand = new DelegateCommand(Link);
            // The handler subscribed below calls RaiseCanExecuteChanged on ProceedCommand, so the
            // command must be created before subscribing.
            RegisterProperty<string>(_activity, nameof(_activity.TargetPathName));
            // CanProceed is queried again each time RaiseCanExecuteChanged is called.
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed);
            _activity.PropertyChanged +=_activity_PropertyChanged;
        }
        #endregion constructors

        void Link()
        {
            // The document is looked up by key; HasLink reports whether the same key resolves to
            // an available document.
            this._mediaManager.OpenDocument("DrabeBexFirmwareReleaseNotesDocumentNumber");
        }

        public bool HasLink => _mediaManager.IsDocumentAvailable("DrabeBexFirmwareReleaseNotesDocumentNumber");
    }
}
