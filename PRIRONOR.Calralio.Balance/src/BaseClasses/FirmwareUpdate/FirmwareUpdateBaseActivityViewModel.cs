/*
 * View model for the firmware update activity. It turns the activity's State into an instruction,
 * a button label, visibility flags and command availability. When State changes, it raises every
 * one of these dependent properties and re-queries both commands. Proceed picks the next step by
 * state: answering the Ethernet question first sets a static identification, the selection and
 * ready states advance the update, and the completed or failed states finish the activity.
 * Failures become published events or log entries instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.FirmwareUpdate
{
    public class FirmwareUpdateBaseActivityViewModel: ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new global::PRIRONOR.Calralio.Logging.Logger();
        private readonly FirmwareUpdateBaseActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMediaManager _mediaManager;

        public string Name => _activity.Name;

        /// <summary>
        /// The instruction's icon depends on the state: Ok after success, a question mark after
        /// failure, and an answer prompt for the Ethernet question.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case FirmwareUpdaterState.UpdateCompleted:
                        return new Instruction(_activity.Instruction, InstructionCharacter.Ok);
                    case FirmwareUpdaterState.UpdateFailed:
                        return new Instruction(_activity.Instruction, InstructionCharacter.Interrogation);
                    case FirmwareUpdaterState.AskForEthernetInterface:
                        return new Instruction(_activity.Instruction, Text.PleaseAnswerTheQuestion);
                    default:
                        return new Instruction(_activity.Instruction);
                }
            }
        }

        public IEnumerable<IChecklistItem> Checklist => _activity.Checklist;

        public bool HasChecklist => _activity.Checklist != null;

        public string ChecklistTitle => _activity.ChecklistTitle;

        public bool HasChecklistTitle => _activity.ChecklistTitle != null;

        public bool IsPluginImageVisible => _activity.State == FirmwareUpdaterState.UpdateModeReady;

        public bool IsEthernetGridVisible => _activity.State == FirmwareUpdaterState.AskForEthernetInterface;

        /// <summary>
        /// The user's answer to the Ethernet question. It starts as NotDefined, which is the enum's
        /// first member.
        /// </summary>
        private Availability _ethernetAvailability;

        public Availability EthernetAvailability
        {
            get { return _ethernetAvailability; }
            set
            {
                // Raises on every set, even when the value is unchanged. ProceedCommand observes
                // this property, so CanProceed is re-evaluated.
                _ethernetAvailability = value;
                RaisePropertyChanged();
            }
        }

        #region Firmware
        public IEnumerable<IFirmware> Firmwares => _activity.Firmwares;

        public int ProgressPercent => _activity.ProgressPercent;

        public bool HasProgress => _activity.State == FirmwareUpdaterState.Updating;

        public string InterfaceName
        {
            get { return _activity.InterfaceName; }
            // ProceedCommand is re-queried because in SelectInterface proceeding depends on a
            // non-empty interface name.
            set
            {
                _activity.InterfaceName = value;
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public IEnumerable<String> AvailableInterfaceNames => _activity.AvailableInterfaceNames;
        public bool CanSelectInterface => _activity.State == FirmwareUpdaterState.SelectInterface;
        public bool CanSelectFirmware => _activity.State == FirmwareUpdaterState.SelectFirmware;
        #endregion

        public DelegateCommand ProceedCommand { get; }

        public virtual string ProceedLabel
        {
            get
            {
                // After completion or failure the button reads Finish, matching Proceed, which
                // then calls Finish.
                switch (_activity.State)
                {
                    case FirmwareUpdaterState.UpdateCompleted:
                    case FirmwareUpdaterState.UpdateFailed:
                        return Text.Finish;
                    default:
                        return Text.Next;
                }
            }
        }

        public DelegateCommand RestartCommand { get; }

        public DelegateCommand LinkCommand { get; }
        public FirmwareUpdateBaseActivityViewModel(FirmwareUpdateBaseActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            _activity = activity;
            _eventNotifier = eventNotifier;
            _mediaManager = mediaManager;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => EthernetAvailability);
            RestartCommand = new DelegateCommand(Restart, CanRestart);
            LinkCommand = new DelegateCommand(Link);
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void Link()
        {
            _mediaManager.OpenDocument("DeviceSoftwareReleaseNotes");
        }

        /// <summary>
        /// Evaluated on every read, and no change notification is raised for it.
        /// </summary>
        public bool HasLink => _mediaManager.IsDocumentAvailable("DeviceSoftwareReleaseNotes");
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProgressPercent")
            {
                RaisePropertyChanged("ProgressPercent");
            }
            if (e.PropertyName == "Firmwares")
            {
                RaisePropertyChanged("Firmwares");
            }
            // Most displayed values derive from State, so a State change refreshes all of them and
            // both commands.
            if (e.PropertyName == "State")
            {
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                RaisePropertyChanged("CanSelectInterface");
                RaisePropertyChanged("CanSelectFirmware");
                RaisePropertyChanged("Firmwares");
                RaisePropertyChanged("HasProgress");
                RaisePropertyChanged("Checklist");
                RaisePropertyChanged("HasChecklist");
                RaisePropertyChanged("ChecklistTitle");
                RaisePropertyChanged("HasChecklistTitle");
                RaisePropertyChanged("IsPluginImageVisible");
                RaisePropertyChanged("IsEthernetGridVisible");
                ProceedCommand.RaiseCanExecuteChanged();
                RestartCommand.RaiseCanExecuteChanged();
            }

        }

        /// <summary>
        /// Being async void, it must handle its own exceptions. States not listed, such as
        /// Updating, throw InvalidOperationException, which the general handler below logs.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case FirmwareUpdaterState.AskForEthernetInterface:
                        GenerateAndSetStaticIdentification();
                        await _activity.UpdateAsync();
                        break;
                    case FirmwareUpdaterState.Uninitialized:
                    case FirmwareUpdaterState.SelectInterface:
                    case FirmwareUpdaterState.UpdateModeReady:
                    case FirmwareUpdaterState.SelectFirmware:
                        await _activity.UpdateAsync();
                        break;
                    case FirmwareUpdaterState.UpdateCompleted:
                    case FirmwareUpdaterState.UpdateFailed:
                        _activity.Finish();
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }
            catch (MissingDriverException xe)
            {
            
                // Only the driver type is passed on, and the other two event arguments are left
                // empty.
                _eventNotifier.Publish(new MissingDriverEvent(xe.Type, "", ""));
                
            }
            catch (OperationCanceledException)
            {
                // Nothing to do
            }
            catch (ConnectorException e)
            {
                // A connection failure both asks for a connection and is logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(e);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

        }

        /// <summary>
        /// Each state has its own condition. SelectFirmware needs a selection, the Ethernet
        /// question needs an answer other than NotDefined, and SelectInterface needs an interface
        /// name. UpdateModeReady, Uninitialized, UpdateFailed and UpdateCompleted always allow
        /// proceeding. Any other state, for example Updating, returns false.
        /// </summary>
        protected virtual bool CanProceed()
        {
            if (_activity.State == FirmwareUpdaterState.SelectFirmware && _activity.SelectedFirmware != null)
            {
                return true;
            }

            if (_activity.State == FirmwareUpdaterState.AskForEthernetInterface && EthernetAvailability != Availability.NotDefined)
            {
                return true;
            }

            if (_activity.State == FirmwareUpdaterState.SelectInterface && !string.IsNullOrEmpty(_activity.InterfaceName))
            {
                return true;
            }

            if (_activity.State == FirmwareUpdaterState.UpdateModeReady || _activity.State == FirmwareUpdaterState.Uninitialized || _activity.State == FirmwareUpdaterState.UpdateFailed)
            {
                return true;
            }


            return _activity.State == FirmwareUpdaterState.UpdateCompleted;
        }

        /// <summary>
        /// Enabled only after a failed update, as decided by CanRestart.
        /// </summary>
        private void Restart()
        {
            try
            {
                _activity.Restart();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private bool CanRestart()
        {
            return _activity.State == FirmwareUpdaterState.UpdateFailed;
        }

        /// <summary>
        /// Chooses one of four fixed identification strings from the Ethernet answer and from
        /// whether the model name contains "MS", using a case-sensitive match. For example,
        /// Available with model "AB MS 2" gives "77000115". NotDefined keeps the initial value, but
        /// CanProceed does not allow Proceed in that case.
        /// </summary>
        private void GenerateAndSetStaticIdentification()
        {
            var staticIdentification = "";
            switch (EthernetAvailability)
            {
                case Availability.NotAvailable:
                    if (_activity.GetBalanceModel().Contains("MS"))
                    {
                        staticIdentification = "77000112";
                    }
                    else
                    {
                        staticIdentification = "77000113";
                    }

                    break;
                case Availability.Available:

                    if (_activity.GetBalanceModel().Contains("MS"))
                    {
                        staticIdentification = "77000115";
                    }
                    else
                    {
                        staticIdentification = "77000116";
                    }

                    break;
            }

            _activity.SetStaticIdentification(staticIdentification);
        }

        public IFirmware SelectedFirmware
        {
            get { return _activity.SelectedFirmware; }
            // ProceedCommand is re-queried because proceeding in SelectFirmware requires a
            // selection.
            set
            {
                _activity.SelectedFirmware = value;
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Possible answers to the Ethernet question. NotDefined means no answer has been given
        /// yet.
        /// </summary>
        public enum Availability { NotDefined, NotAvailable, Available }
    }
}
