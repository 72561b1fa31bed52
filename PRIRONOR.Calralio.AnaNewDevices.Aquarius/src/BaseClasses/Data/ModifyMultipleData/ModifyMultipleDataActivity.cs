/*
 * Runs a device activity that reads a set of properties from a connected device, lets the user
 * edit them, writes the new values back and files a record of the result. Initialization reads
 * every property and checks the device registry for the module's serial number, then sets the
 * state to Ready. Execute writes the values in list order and creates the record, then moves to
 * ReadyToFinish or Error. Calling Execute again in either of those states raises completion
 * instead of running again. The serial number read during the registry checks is kept in a field
 * and reused when the record is finished.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.DSM.Arm.V1;
using System.Linq;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData
{
    public abstract class ModifyMultipleDataActivity : BaseActivity
    {
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IRecordService _recordService;
        private readonly IArmService _armService;

        private ModifyMultipleDataState _state;

        Logger _logger = new Logger();
        /// <summary>
        /// Filled by the registry checks during initialization and read later by CreateRecord,
        /// which does not read it from the device again.
        /// </summary>
        string _serialNumber = string.Empty;

        #region Abstract Properties

        public abstract string ActivityNameTextId { get; }

        public abstract IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify { get; }

        #endregion Abstract Properties

        #region Properties

        protected virtual bool IsMainDevice => false;
        protected virtual string SerialNumberPropertyAddress => string.Empty;

        public sealed override string Name => LocalizationManager.Translate(ActivityNameTextId);

        /// <summary>
        /// Editing is allowed only in Ready, so it stays off until initialization ends and turns
        /// off as soon as Execute starts downloading.
        /// </summary>
        public bool CanEdit => State == ModifyMultipleDataState.Ready;

        public ModifyMultipleDataState State
        {
            get { return _state; }
            protected set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        /// <summary>
        /// Both flags start true, so they stay true while the checks have not run or when the
        /// checks throw.
        /// </summary>
        bool _modulesAreInDsm = true;
        public bool ModulesAreInDsm
        {
            get => _modulesAreInDsm;
            private set
            {
                _modulesAreInDsm = value;
                RaisePropertyChanged(nameof(ModulesAreInDsm));
            }
        }

        bool _modulesHaveSameCustomerIdAsEva = true;
        public bool ModulesHaveSameCustomerIdAsEva
        {
            get => _modulesHaveSameCustomerIdAsEva;
            private set
            {
                _modulesHaveSameCustomerIdAsEva = value;
                RaisePropertyChanged(nameof(ModulesHaveSameCustomerIdAsEva));
            }
        }
        #endregion Properties

        public ModifyMultipleDataActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
        {
            if (core is null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (deviceCommunication is null)
            {
                throw new ArgumentNullException(nameof(deviceCommunication));
            }

            if (recordService is null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            if (armService is null)
            {
                throw new ArgumentNullException(nameof(armService));
            }

            _recordService = recordService;
            _core = core;
            _deviceCommunication = deviceCommunication;
            _armService = armService;
        }

        /// <summary>
        /// Fails at once without a connection. Otherwise each property is read and reset to the
        /// device value, and a failed single read is ignored so that property keeps its earlier
        /// value.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            foreach (var propertyToModify in PropertiesToModify)
            {
                foreach (var property in GetPropertiesToRead(propertyToModify))
                {
                    try
                    {
                        property.UpdateCurrentValueFromDevice(await _deviceCommunication.GetProperty(cancellationToken, property.PropertyAddress));
                        property.Reset();
                    }
                    catch { }
                }
            }

            // A failure in the registry checks is swallowed; if the first check succeeds and the
            // second throws, only the first flag changes.
            try
            {
                ModulesAreInDsm = await AllModulesAreInDsm(cancellationToken);
                ModulesHaveSameCustomerIdAsEva = await AllModulesHaveSameCustomerIdAsEva(cancellationToken);
            }
            catch { }

            await base.OnInitializeAsync(cancellationToken);

            // Ready is set last, so an exception from the base initialization leaves the state
            // unchanged and editing off.
            State = ModifyMultipleDataState.Ready;
        }

        public virtual async Task Execute()
        {
            // After a finished or failed run, a further call only closes the activity.
            if (State == ModifyMultipleDataState.Error || State == ModifyMultipleDataState.ReadyToFinish)
            {
                RaiseCompleted();
                return;
            }

            try
            {
                State = ModifyMultipleDataState.Downloading;

                await UpdateProperties(CancellationTokenSource.Token);

                // Result is set before the record is created; if recording throws, the catch
                // replaces it with Error.
                Result = ExecutorResult.Completed;
                // The record is awaited, so its exceptions reach this catch.
                await CreateRecord();

                State = ModifyMultipleDataState.ReadyToFinish;
            }
            catch (Exception)
            {
                Result = ExecutorResult.Error;
                State = ModifyMultipleDataState.Error;
            }

        }

        /// <summary>
        /// Hooks that let a subclass narrow which properties are read at start or written in
        /// Execute; by default the whole list is used.
        /// </summary>
        protected virtual IReadOnlyList<SingleStringBaseDeviceProperty> GetPropertiesToRead(IDevicePropertiesBaseList propertiesList)
        {
            return propertiesList.List;
        }

        protected virtual IReadOnlyList<SingleStringBaseDeviceProperty> GetPropertiesToModify(IDevicePropertiesBaseList propertiesList)
        {
            return propertiesList.List;
        }

        /// <summary>
        /// Awaited by Execute; the record finishes only after the registry lookup returns.
        /// </summary>
        protected virtual async Task CreateRecord()
        {
            string customerId = _core.Context.DsmDevice.DsmCustomer.Id;
            Device device = null;

            // For a non-main device, the registry lookup uses the serial number stored during
            // initialization. A failed lookup leaves device null, and the record is still finished
            // with it.
            if (!IsMainDevice)
            {
                try
                {
                    device = await _armService.GetDeviceAsync(customerId, _serialNumber);
                }
                catch { }
            }

            // The record holds one formatted part: a title keyed by the activity name text,
            // followed by the parameters from AddResultsToRecord.
            _recordService.StartRecord(GetType().FullName);
            FormattedResult resultElement = new FormattedResult();
            resultElement.AppendTitle(new Title { Key = ActivityNameTextId });
            AddResultsToRecord(resultElement);

            _recordService.AppendPart(resultElement);

            _recordService.FinishRecord(device, null);
        }

        protected virtual void AddResultsToRecord(FormattedResult formattedResult)
        {
            // Only the first list in PropertiesToModify is recorded; with no lists First throws,
            // and Execute then ends in Error.
            foreach (var item in PropertiesToModify.First().List)
            {
                formattedResult.AppendParameter(new TranslatableParameter
                {
                    Key = item.PropertyNameKey,
                    Value = item.NewValue
                });
            }
        }

        /// <summary>
        /// Writes run one at a time in list order, each awaited before the next starts.
        /// </summary>
        protected virtual async Task UpdateProperties(CancellationToken cancellationToken)
        {
            foreach (var propertiesList in PropertiesToModify)
            {
                foreach (var property in GetPropertiesToModify(propertiesList))
                {
                    await SetPropertyValue(property, cancellationToken);
                }
            }
        }

        async Task SetPropertyValue(SingleStringBaseDeviceProperty property, CancellationToken cancellationToken)
        {
            _logger.Debug($"Set property address: {property.PropertyAddress}, value: {property.NewValue}");
            // The text value is parsed into the device's type; unsupported types are skipped
            // without a write.
            // A choice sends the number its value stands for (the millilitres of a burette volume), not its shown text.
            if (property.PropertyType == typeof(int))
                await _deviceCommunication.SetProperty(cancellationToken, property.PropertyAddress, property is SingleEnumBaseDeviceProperty choice ? Convert.ToInt32(choice.NewSelectedValue) : int.Parse(property.NewValue));
            else if (property.PropertyType == typeof(double))
            {
                // Parsed with the current culture, so under a culture using a comma as decimal
                // separator "2,5" gives 2.5. Text that does not parse throws FormatException,
                // which Execute turns into Error.
                double value = double.Parse(property.NewValue, CultureInfo.CurrentCulture);
                await _deviceCommunication.SetProperty(cancellationToken, property.PropertyAddress, value);
            }
            else if (property.PropertyType == typeof(string))
                await _deviceCommunication.SetProperty(cancellationToken, property.PropertyAddress, property.NewValue);
        }

        /// <summary>
        /// Reads the serial number from the device and keeps it for CreateRecord. It reports false
        /// only when the registry has no device with that number, and a main device or an empty
        /// address skips the check as true.
        /// </summary>
        protected virtual async Task<bool> AllModulesAreInDsm(CancellationToken cancellationToken)
        {
            if (IsMainDevice || string.IsNullOrEmpty(SerialNumberPropertyAddress))
                return true;

            _serialNumber = (string)await _deviceCommunication.GetProperty(cancellationToken, SerialNumberPropertyAddress);
            Device[] devices = await _armService.GetDevicesAsync(_serialNumber);

            if (devices.Length == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Reads the serial number again and lists the current customer's devices of the two given
        /// model types. It reports false when none of them has that serial number, which includes
        /// an empty list.
        /// </summary>
        protected virtual async Task<bool> AllModulesHaveSameCustomerIdAsEva(CancellationToken cancellationToken)
        {
            if (IsMainDevice || string.IsNullOrEmpty(SerialNumberPropertyAddress))
                return true;

            _serialNumber = (string)await _deviceCommunication.GetProperty(cancellationToken, SerialNumberPropertyAddress);
            string customerId = _core.Context.DsmDevice.DsmCustomer.Id;
            Device[] otherDevices = await _armService.GetDevicesByCustomerIdAndModelTypesAsync(customerId, new string[] { "Titrator", "Accessories" }, false);
            if (otherDevices.All(x => x.SerialNumber != _serialNumber))
                return false;

            return true;
        }
    }

}
