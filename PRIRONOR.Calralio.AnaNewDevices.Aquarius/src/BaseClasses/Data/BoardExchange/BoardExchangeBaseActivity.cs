/*
 * Runs a board exchange on top of the modify-multiple-data flow. Initialization checks that the
 * device has a DSM entry, optionally compares the instrument type reported by the device with the
 * DSM model name, and then checks the initial data. The first check that fails sets its own error
 * flag and the Error state. Reads use the exchange data's properties marked Read. Writes use the
 * Selected ones, plus a generated factory-value write when UpdateFactoryValues is set and the
 * board counts as exchanged. Data changes are re-raised as PropertyChanged. Completion is raised
 * once Execute reaches ReadyToFinish, and the record gets the data's values plus module serial
 * numbers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using ServiceInterface;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange
{
    public abstract class BoardExchangeBaseActivity : ModifyMultipleDataActivity
    {
        private readonly IBoardExchangeBaseData _boardExchangeData;
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        /// <summary>
        /// Assigned only at the end of OnInitializeAsync, after every check has passed, and
        /// dereferenced in AddResultsToRecord, so recording depends on a successful initialization.
        /// </summary>
        private IInstrumentInfo _instrumentInfo;

        /// <summary>
        /// When true, initialization reads the instrument type from the device and stops with
        /// DeviceDoesNotMatchDsmEntryError if it differs from the DSM model name.
        /// </summary>
        protected abstract bool CheckCurrentModelType { get; }
        /// <summary>
        /// When true, GetPropertiesToModify may append a write of the new value to the factory
        /// address of an exchanged list.
        /// </summary>
        protected abstract bool UpdateFactoryValues { get; }
        
        public IBoardExchangeBaseData BoardExchangeData
        {
            get { return _boardExchangeData; }
        }

        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify
        {
            get { return _boardExchangeData.PropertiesList; }
        }

        public override bool HasUnsavedData
        {
            get { return BoardExchangeData.HasUnsavedData; }
        }

        /// <summary>
        /// Each of these three flags is set only by OnInitializeAsync, and at most one per run
        /// because each check returns after setting its flag; the view model reads them to pick the
        /// error instruction.
        /// </summary>
        public bool InitialDataError { get; private set; }
        public bool DeviceNotInDsmError { get; private set; }
        public bool DeviceDoesNotMatchDsmEntryError { get; private set; }

        public BoardExchangeBaseActivity(IBoardExchangeBaseData boardExchangeData, ICore core,
            IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
            _boardExchangeData = boardExchangeData;

            // Re-raising data changes on the activity lets the view model, which listens only to
            // the activity, re-evaluate its proceed command and instruction.
            _boardExchangeData.PropertyChanged += Data_PropertyChanged;
            
            _core = core;
            _deviceCommunication = deviceCommunication;
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name passed is the handler's own name rather than a property; the view model's
            // handler shown ignores the name and refreshes on any change.
            RaisePropertyChanged("Data_PropertyChanged");
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            // An empty customer id or a device id of 0 both count as the device not being
            // registered, and this check runs before any device communication.
            if (_core.Context.DsmDevice.DsmCustomer.Id == string.Empty || _core.Context.DsmDevice.Id == 0)
            {
                DeviceNotInDsmError = true;
                State = ModifyMultipleDataState.Error;
                return;
            }

            if (CheckCurrentModelType)
            {
                string modelTypeLoadedInDsm = _core.Context.DsmDevice.ModelName;

                // The value read from the device is cast to string, so a non-string result throws
                // instead of being compared.
                var mainDeviceInstrumentType = (string)await _deviceCommunication.GetProperty(cancellationToken,
                    AquariusConstants.MainDeviceInstrumentTypePropertyAddress);

                // An empty reported type skips the comparison, so only a non-empty differing value
                // is an error; with DSM model "A" and device type "" initialization continues.
                if (mainDeviceInstrumentType != string.Empty && modelTypeLoadedInDsm != mainDeviceInstrumentType)
                {
                    DeviceDoesNotMatchDsmEntryError = true;
                    State = ModifyMultipleDataState.Error;
                    return;
                }
            }

            // Runs after the DSM checks, so InitialDataError is only reported when the device
            // matches its DSM entry.
            if (!BoardExchangeData.IsInitialDataValid)
            {
                InitialDataError = true;
                State = ModifyMultipleDataState.Error;
                return;
            }

            _instrumentInfo = await _deviceCommunication.GetInstrumentInfoAsync(cancellationToken);
        }

        protected override IReadOnlyList<SingleStringBaseDeviceProperty> GetPropertiesToRead(
            IDevicePropertiesBaseList propertiesList)
        {
            // In the serial number and type property sets only ActualValue and FactoryValue are
            // marked Read.
            return propertiesList.List
                .Where(x => x.Read)
                .ToList();
        }

        protected override IReadOnlyList<SingleStringBaseDeviceProperty> GetPropertiesToModify(
            IDevicePropertiesBaseList propertiesList)
        {
            // By default only the NewValue of each list is Selected.
            var propertiesToModify = propertiesList.List
                .Where(x => x.Selected)
                .ToList();

            // Lists that are not exchange lists never get the extra factory write.
            var exchangeList = propertiesList as IBoardExchangeDevicePropertyList;

            if (exchangeList != null && UpdateFactoryValues)
            {
                // Returns null when the factory value equals the DSM value, so nothing is appended
                // for a board that was not exchanged.
                SingleStringBaseDeviceProperty newFactoryValue = exchangeList.BoardExchangeData
                    .GetNewFactoryDevicePropertyIfExchanged();

                if (newFactoryValue != null)
                {
                    propertiesToModify.Add(newFactoryValue);
                }
            }

            return propertiesToModify;
        }

        public override async Task Execute()
        {
            await base.Execute();

            // If base Execute leaves any other state, no completion is raised and the activity
            // stays open.
            if (State == ModifyMultipleDataState.ReadyToFinish)
            {
                RaiseCompleted();
            }
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult)
        {
            BoardExchangeData.AddResultsToRecord(formattedResult);

            formattedResult.AppendTitle(new Title {Key = "Aquarius:AvailableBoardSerialNumber"});

            // Only modules whose name starts with one of the prefixes in BoardNamesForRecord are
            // recorded, each as its name paired with its serial number.
            foreach (IModuleInfo moduleInfo in _instrumentInfo.ModuleInfos.Where(
                        moduleInfo => AquariusConstants.BoardNamesForRecord.Any(boardName => moduleInfo.Name.StartsWith(boardName))))
            {
                formattedResult.AppendParameter(new TranslatableParameter { Key = moduleInfo.Name, Value = moduleInfo.SerialNumber });
            }
        }
    }
}
