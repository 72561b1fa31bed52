/*
 * Backs a confirmation dialog in which the user identifies the connected device by serial number
 * and model name. Setting a non-empty SerialNumber, including in the constructor, starts a DSM
 * lookup that refills Devices and clears the selection. Picking a supported device enables Accept.
 * Content and SelectionError compute their texts from the connection, the found devices and the
 * selection. Accept, Cancel, or the core leaving IdentifyingDevice ends the interaction, sets
 * Confirmed and unsubscribes from the core.
 */
namespace PRIRONOR.Calralio.Shell
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using DSM;
    using PRIRONOR.Calralio.Shell.Properties;
    using Prism.Interactivity.InteractionRequest;
    using Prism.Commands;

    public class IdentificationRequestViewModel : ValidatableObservableObject, IInteractionRequestAware, IConfirmation
    {
        private readonly ICore _core;
        private readonly IDsmService _dsmService;
        private IDsmDevice _selectedDevice;

        /// <summary>
        /// Without a connection this gives the offline text. If devices were found but none has the
        /// connection's model name, it gives the no-model-match text, and if one has that name, the
        /// multiple-matches text. If no devices were found, it gives the no-serial-match text when
        /// the connection reports a serial number, and the invalid-serial text when it does not.
        /// Assignments are ignored.
        /// </summary>
        public object Content
        {
            get
            {
                if (this._core.Connection is object)
                {
                    if (this.Devices.Any())
                    {
                        if(this.Devices.All(_ => _.ModelName != _core.Connection.DeviceIdentification.ModelName))
                        {                      
                            return LarsText.DeviceIdentificationNoModelMatchInfo;
                        }
                        else
                        {                   
                            return LarsText.DeviceIdentificationMultipleSerialNumberMatchesInfo;
                        }
                           
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(this._core.Connection.DeviceIdentification.SerialNumber))
                            return LarsText.DeviceIdentificationNoSerialNumberMatchInfo;
                        else
                            return LarsText.DeviceIdentificationSerialNumberInvalidInfo;
                    }
                        
                }
                else
                {
                    return LarsText.DeviceIdentificationOfflineInfo;
                }
            }

            set { }
        }
        
        public DelegateCommand AcceptCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        public string Title { get; set; } = LarsText.DeviceIdentificationTitle;

        /// <summary>
        /// Compared with the upper-cased SerialNumber, so notindsm or NotInDsm also match. It lets
        /// Accept go ahead without a device from the lookup.
        /// </summary>
        private readonly string _notInDsmText = "NOTINDSM";

        public ObservableCollection<IDsmDevice> Devices { get; } = new ObservableCollection<IDsmDevice>();
        public IdentificationRequestViewModel(ICore core, IDsmService dsmService)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (dsmService == null)
            {
                throw new ArgumentNullException(nameof(dsmService));
            }

            this._core = core;
            this._dsmService = dsmService;

            // Created before SerialNumber and ModelName are first set below, because both setters
            // reach AcceptCommand.RaiseCanExecuteChanged, directly or through UpdateDevices.
            this.AcceptCommand = new DelegateCommand(this.Accept, this.CanAccept);
            this.CancelCommand = new DelegateCommand(this.Cancel);

            // Each holder is paired with the property of the same name; the holders reject values
            // longer than 40 characters.
            this.RegisterProperty<string>(this._serialNumberHolder, nameof(this.SerialNumber));
            this.RegisterProperty<string>(this._modelNameHolder, nameof(this.ModelName));
            
            if (core.Connection is object)
            {
                this.SerialNumber = core.Connection.DeviceIdentification.SerialNumber ?? "";
                this.ModelName = core.Connection.DeviceIdentification.ModelName ?? "";
            }
            else
            {
                this.SerialNumber = "";
                this.ModelName = "";
            }

            this._core.CoreStateChanged += this._core_CoreStateChanged;
        }

        /// <summary>
        /// Leaving IdentifyingDevice while the dialog is open ends it unconfirmed; unsubscribing
        /// first makes this happen only once.
        /// </summary>
        private void _core_CoreStateChanged(object sender, EventArgs e)
        {
            if (this._core.CoreState != CoreState.IdentifyingDevice)
            {
                this._core.CoreStateChanged -= this._core_CoreStateChanged;

                this.Confirmed = false;
                this.FinishInteraction.Invoke();
            }
        }

        private readonly ModelNameHolder _modelNameHolder = new ModelNameHolder();
        private readonly SerialNumberHolder _serialNumberHolder = new SerialNumberHolder();
        
        /// <summary>
        /// Changing the model name only re-queries Accept, which depends on it through the marker
        /// path; it starts no lookup.
        /// </summary>
        public string ModelName
        {
            get => this.GetProperty<string>();
            set
            {
                this.SetProperty(value);
                this.AcceptCommand.RaiseCanExecuteChanged();
            }
        }

        public string SerialNumber
        {
            get => this.GetProperty<string>();
            set
            {
                this.SetProperty(value);
                // The returned task is not awaited, so the setter returns before the lookup ends.
                this.UpdateDevices();
            }
        }

        public IDsmDevice SelectedDevice
        {
            get => this._selectedDevice;
            set
            {
                // SelectionError is computed on read, so it is raised here to stay in step with
                // the selection.
                this._selectedDevice = value;
                this.RaisePropertyChanged(nameof(this.SelectedDevice));
                this.RaisePropertyChanged(nameof(this.SelectionError));
                this.AcceptCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectionError
        {
            get
            {
                // For an unsupported selection, a device is rebuilt from the typed model name and
                // the connection's serial, or a single space when there is none. If the core
                // supports that device, the model name is reported as wrong; otherwise the device
                // is reported as unsupported. Lookup errors show only when no unsupported device
                // is selected.
                if (this.SelectedDevice is object && !this._core.IsSupportedDevice(this.SelectedDevice))
                {
                    IDsmDevice notInDsmDevice = this._dsmService.CreateDsmServiceFromModelNameAndSerialNr(this.ModelName, _core.Connection?.DeviceIdentification?.SerialNumber ?? " ");

                    if (this._core.IsSupportedDevice(notInDsmDevice))
                    {
                        return LarsText.DeviceIdentificationModelNameIncorrect;
                    }
                    else
                    {
                        return LarsText.DeviceIdentificationDeviceNotSupportedError;
                    }

                }
                else if (!string.IsNullOrEmpty(this._dsmError))
                {
                    return this._dsmError;
                }
                return "";
            }
        }

        private string _dsmError;

        /// <summary>
        /// Runs the same lookup as the SerialNumber setter, for a caller that awaits it.
        /// </summary>
        public Task Initialize()
        {

            return this.UpdateDevices();
        }

        /// <summary>
        /// An empty serial skips the lookup and leaves _dsmError as it was. A failed lookup stores
        /// the message and leaves the list empty; the selection is reset on every refresh. A lookup
        /// that ends after the serial has changed again is dropped, as a newer one has started.
        /// </summary>
        private async Task UpdateDevices()
        {
            IDsmDevice[] devices = null;
            // For example, typing AB then ABC: if the AB lookup ends later, it returns without
            // touching Devices or the error.
            string serialNumber = this.SerialNumber;
            if (!string.IsNullOrEmpty(serialNumber))
            {
                try
                {
                    devices = await this._dsmService.GetDsmDevices(serialNumber);
                    if (serialNumber != this.SerialNumber)
                        return;
                    this._dsmError = "";
                }
                catch (Exception ex)
                {
                    if (serialNumber != this.SerialNumber)
                        return;
                    this._dsmError = ex.Message;
                }
            }

            // Reached on success, on a failure for the current serial with devices still null, and
            // for an empty serial. In the last two cases the list ends up empty.
            this.Devices.Clear();

            if (devices is object)
            {
                this.Devices.AddRange(devices);
            }

            this.SelectedDevice = null;
        }

        /// <summary>
        /// True only when the serial is the marker, the model name is non-empty, and the core
        /// supports a device built from that model name and the connection's serial. The device is
        /// built on every call, before any of those checks.
        /// </summary>
        private bool NotInDsmTest()
        {
            IDsmDevice notInDsmDevice = this._dsmService.CreateDsmServiceFromModelNameAndSerialNr(ModelName ?? " ", _core.Connection?.DeviceIdentification?.SerialNumber ?? " ");
            if (SerialNumber.ToUpper().Equals(_notInDsmText))
                if (ModelName?.Length > 0)
                    return _core.IsSupportedDevice(notInDsmDevice);
            return false;
        }

        private bool CanAccept()
        {
            // && binds tighter than ||, so this reads as (a supported device is selected and there
            // is no lookup error) or the marker test passes.
            return this.SelectedDevice is object && this._core.IsSupportedDevice(this.SelectedDevice) && string.IsNullOrEmpty(this._dsmError) || NotInDsmTest();
        }

        private void Accept()
        {
            // With the marker serial, the selection is replaced by a device built from the model
            // name and the connection's serial, so SelectedDevice holds that device once Confirmed
            // is set.
            if (SerialNumber.ToUpper().Equals(_notInDsmText))
                SelectedDevice = this._dsmService.CreateDsmServiceFromModelNameAndSerialNr(ModelName, _core.Connection?.DeviceIdentification?.SerialNumber ?? " ");

            // Unsubscribing before finishing keeps a later state change from setting Confirmed
            // back to false and finishing a second time.
            this._core.CoreStateChanged -= this._core_CoreStateChanged;
            this.Confirmed = true;
            this.FinishInteraction.Invoke();
        }

        private void Cancel()
        {
            this._core.CoreStateChanged -= this._core_CoreStateChanged;
            this.Confirmed = false;
            this.FinishInteraction.Invoke();
        }

        #region IInteractionRequestAware
        /// <summary>
        /// The view model is its own notification; assignments are ignored.
        /// </summary>
        public INotification Notification
        {
            get => this;
            set { }
        }

        public Action FinishInteraction { get; set; }
        #endregion

        #region IConfirmation
        public bool Confirmed { get; set; }
        #endregion

        private class ModelNameHolder : ObservableObject
        {
            private string _modelName = "";

            public string ModelName
            {
                get => this._modelName;
                set
                {
                    // A value of 40 characters passes and one of 41 throws; SerialNumberHolder
                    // applies the same limit.
                    if(value.Length > 40)
                    {
                        throw new ArgumentException(string.Format(Calralio.Properties.Text.ArgumentExceptionMaxCharacters,40));
                    }
                    this._modelName = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        private class SerialNumberHolder : ObservableObject
        {
            private string _serialNumber = "";

            public string SerialNumber
            {
                get => this._serialNumber;
                set
                {
                    if (value.Length > 40)
                    {
                        throw new ArgumentException(string.Format(Calralio.Properties.Text.ArgumentExceptionMaxCharacters, 40));
                    }
                    this._serialNumber = value;
                    this.RaisePropertyChanged();
                }
            }
        }
    }
}
