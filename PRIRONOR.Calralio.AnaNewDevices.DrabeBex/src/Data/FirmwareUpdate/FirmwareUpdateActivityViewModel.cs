/*
 * Presents a FirmwareUpdateActivity to the view: firmware list, selection, state and error list
 * are passed straight through to the activity. Every activity PropertyChanged re-raises
 * Instruction, ActFirmwareUpdateState and ProceedLabel and re-evaluates ProceedCommand, so state
 * changes made by the activity drive the instruction text, the button label and whether the button
 * is enabled. ProceedCommand forwards to the activity's Proceed; LinkCommand opens the release
 * notes document through the media manager, and HasLink tells whether that document exists.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.FirmwareUpdate;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.FirmwareUpdate
{
    public class FirmwareUpdateActivityViewModel : ValidatableObservableObject, IViewModel
    { 
        #region Private data

        /// <summary>
        /// FirmwareUpdateActivity
        /// </summary>
        private FirmwareUpdateActivity _activity;
        private IMediaManager _mediaManager;

        #endregion // End of private data

        #region Properties

        public String Name => _activity.Name;

        public ObservableCollection<IFirmware> Firmwares => _activity.Firmwares;

        public FirmwareUpdateState ActFirmwareUpdateState => _activity.ActFirmwareUpdateState;

        public DelegateCommand ProceedCommand { get; }

        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        public DelegateCommand LinkCommand { get; private set; }

        /// <summary>
        /// Raised for any activity property, so the three dependent properties and the command's
        /// enabled state are refreshed together.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("ActFirmwareUpdateState");
            RaisePropertyChanged("ProceedLabel");
            ProceedCommand.RaiseCanExecuteChanged();
        }

        public IFirmware SelectedFirmware
        {
            get => _activity.SelectedFirmware;
            set
            {
                _activity.SelectedFirmware = value;
                // Writes through to the activity and re-evaluates whether Proceed may run.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public Instruction Instruction
        {
            get
            {
                // Each update state gets its own text; warning states use
                // InstructionCharacter.Warning, and an unknown state shows an empty instruction.
                switch (ActFirmwareUpdateState)
                {
                    case FirmwareUpdateState.WaitFirmwareSelectionState:
                        return new Instruction(DrabeBexText.SelectSoftware);
                    case FirmwareUpdateState.DownloadFirmwareState:
                        return new Instruction(DrabeBexText.Updating, DrabeBexText.PleaseWait);
                    case FirmwareUpdateState.FirmWareSelectedState:
                        return new Instruction(DrabeBexText.ClickNextToStartTheSoftwareUpdate);
                    case FirmwareUpdateState.FirmwareDownloadDoneState:
                        return new Instruction(DrabeBexText.UpdateCompleted, DrabeBexText.ClickFinishToEndTheTask);
                    case FirmwareUpdateState.DownloadErrorState:
                        return new Instruction(DrabeBexText.UpdateFailed, DrabeBexText.ClickFinishToEndTheTask, InstructionCharacter.Warning);
                    case FirmwareUpdateState.NoFirmwareFoundState:
                        return new Instruction(DrabeBexText.NoSuitableSwFound, DrabeBexText.ClickFinishToEndTheTask, InstructionCharacter.Warning);
                    default:
                        return new Instruction("");
                }
            }
        }

        public string ProceedLabel
        {
            get
            {
                // The three end states show Finish, every other state shows Next.
                switch (_activity.ActFirmwareUpdateState)
                {
                    case FirmwareUpdateState.DownloadErrorState:
                    case FirmwareUpdateState.FirmwareDownloadDoneState:
                    case FirmwareUpdateState.NoFirmwareFoundState:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }

        /// <summary>
        /// Proceed is blocked while waiting for a firmware selection and while downloading; every
        /// other state, including the error and end states, allows it.
        /// </summary>
        protected virtual bool CanProceed()
        {
            if (ActFirmwareUpdateState != FirmwareUpdateState.WaitFirmwareSelectionState
                && ActFirmwareUpdateState != FirmwareUpdateState.DownloadFirmwareState)
                return true;

            return false;
        }

        private async Task Proceed()
        {
            await _activity.Proceed();
        }

        #endregion // End of properties

        /// <summary>
        /// FirmwareUpdateActivityViewModel
        /// </summary>
        public FirmwareUpdateActivityViewModel(FirmwareUpdateActivity activity, IMediaManager mediaManager)
        { 
            _activity = activity;
            _mediaManager = mediaManager;
            LinkCommand = new DelegateCommand(() => Link());

            // CanProceed is passed as the can-execute check, so the button follows
            // RaiseCanExecuteChanged calls from the property handlers.
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed);
                       
            // Subscribes to the activity so its state changes reach the bound properties.
            _activity.PropertyChanged += new PropertyChangedEventHandler(_activity_PropertyChanged);
        }

        private void Link()
        {
            // The document is looked up by this key; HasLink checks the same key for availability.
            _mediaManager.OpenDocument("DrabeBexFirmwareReleaseNotesDocumentNumber");
        }

        public bool HasLink => _mediaManager.IsDocumentAvailable("DrabeBexFirmwareReleaseNotesDocumentNumber");
        
    } // End of class FirmwareUpdateActivityViewModel

} // End of namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.FirmwareUpdate
