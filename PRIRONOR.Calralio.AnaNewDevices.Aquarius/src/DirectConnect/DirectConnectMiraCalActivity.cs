/*
 * Adapts the balance MiraCal direct-connect activity to an Aquarius device. It builds the
 * direct-connect service around the D-drive calibration executor and the calibration tool data. It
 * validates the connection by comparing the DSM device's serial number and model with values read
 * from the device. The state machine reacts to the core state: while idle it re-validates
 * connected activities or resets the activity to Idle, and when disconnected it finishes only from
 * the Idle state. Balance-specific steps such as mode switching, power-on, level, unit and
 * readability checks are turned into no-ops or reported as NotChecked.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.DirectConnect.v2;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using System;
    using AquariusData = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data;
    using BalanceData = PRIRONOR.Calralio.Balance.DirectConnect;
    using System.Threading.Tasks;
    using System.Threading;
    using PRIRONOR.Calralio.Record;

    public class DirectConnectMiraCalActivity : BalanceData.DirectConnectMiraCalActivity
    {
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IAquariusBaseModuleManager _moduleManager;
        private readonly AquariusData.ServiceTools.CalibrationTestTools.ICalibrationToolsDataList _calibrationToolsDataList;
        private readonly IDirectConnectDDriveCalibrationMethodExecutor _directConnectMethodExecutor;

        public DirectConnectMiraCalActivity(
            IDirectConnectServerV2 server,
            IArmService armService,
            ICore core,
            IDeviceCommunication deviceCommunication,
            IConnectedModuleManager moduleManager,
            IDirectConnectDDriveCalibrationMethodExecutor directConnectMethodExecutor,
            AquariusData.ServiceTools.CalibrationTestTools.ICalibrationToolsDataList calibrationToolsDataList,
            IEventNotifier eventNotifier,
            IRecordService recordService) :
            base(server, armService, core, eventNotifier, recordService)
        {
            // Only the module manager is stored without a null check. The other three dependencies
            // throw ArgumentNullException when they are null.
            _moduleManager = moduleManager;
            _deviceCommunication = deviceCommunication ?? throw new ArgumentNullException(nameof(deviceCommunication));
            _directConnectMethodExecutor = directConnectMethodExecutor ?? throw new ArgumentNullException(nameof(directConnectMethodExecutor));
            _calibrationToolsDataList = calibrationToolsDataList ?? throw new ArgumentNullException(nameof(calibrationToolsDataList));
        }

        /// <summary>
        /// Initializes the service.
        /// </summary>
        protected override void InitializeService(System.Threading.CancellationToken cancellationToken)
        {
            // Do not break the Init order
            ((PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ServiceTools.IServiceToolDataList)_calibrationToolsDataList).InitializeData();

            // The service receives the tool data list that was initialised in the step above.
            // PropertyChanged is subscribed only after the service exists.
            _service = new DirectConnectService(_core, _deviceCommunication, _directConnectMethodExecutor, _moduleManager, _calibrationToolsDataList, cancellationToken);

            _service.PropertyChanged += _service_PropertyChanged;
        }

        protected override async Task Validation(CancellationToken cancellationToken)
        {
            // After each failed check State is set to FailedValidation at once, and the final
            // assignment below then settles the outcome.
            SerialNumberStatus = await GetSerialNumberStatus(cancellationToken);
            if (SerialNumberStatus == BalanceData.VerifyStatus.Failed)
            {
                State = BalanceData.DirectConnectMiraCalState.FailedValidation;
            }

            InstrumentTypeStatus = await GetInstrumentTypeStatus(cancellationToken);
            if (InstrumentTypeStatus == BalanceData.VerifyStatus.Failed)
            {
                State = BalanceData.DirectConnectMiraCalState.FailedValidation;
            }

            // Level, unit and readability always come back NotChecked, so they never affect the
            // pass or fail result.
            _measurementUnitStatus = BalanceData.VerifyStatus.None;
            var levelStatue = GetLevelStatus();
            var unitAndReadablity = GetUnitandReadabilityStatus();
            LevelStatus = levelStatue;
            MeasurementUnitStatus = unitAndReadablity.Item1;
            ReadabilityStatus = unitAndReadablity.Item2;

            // Only the serial number and instrument type decide the result. For example, a
            // matching serial number with a different model gives FailedValidation.
            State = (SerialNumberStatus == BalanceData.VerifyStatus.Failed ||
                    InstrumentTypeStatus == BalanceData.VerifyStatus.Failed) ?
                BalanceData.DirectConnectMiraCalState.FailedValidation : BalanceData.DirectConnectMiraCalState.PassedValidation;
        }

        private async Task<BalanceData.VerifyStatus> GetSerialNumberStatus(CancellationToken cancellationToken)
        {
            SerialNumberDSM = _core.Context.DsmDevice.SerialNumber;
            SerialNumberBal = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceSerialNumberPropertyAddress);
            // The comparison ignores letter case through ToUpper, so "ab12" and "AB12" pass.
            return SerialNumberDSM.ToUpper() != SerialNumberBal.ToUpper() ? BalanceData.VerifyStatus.Failed : BalanceData.VerifyStatus.Pass;
        }

        private async Task<BalanceData.VerifyStatus> GetInstrumentTypeStatus(CancellationToken cancellationToken)
        {
            ModelDsm = _core.Context.DsmDevice.ModelName;
            ModelBal = (string)await _deviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceInstrumentTypePropertyAddress);
            // Unlike the serial number check, this is an exact, case-sensitive string comparison.
            return ModelDsm != ModelBal ? BalanceData.VerifyStatus.Failed : BalanceData.VerifyStatus.Pass;
        }

        private BalanceData.VerifyStatus GetLevelStatus()
        {
            return BalanceData.VerifyStatus.NotChecked;
        }

        private Tuple<BalanceData.VerifyStatus, BalanceData.VerifyStatus> GetUnitandReadabilityStatus()
        {
            return Tuple.Create(BalanceData.VerifyStatus.NotChecked, BalanceData.VerifyStatus.NotChecked);
        }

        /// <summary>
        /// Reports success without contacting the device, so the base flow continues as if the mode
        /// switch had succeeded.
        /// </summary>
        protected override Task<bool> SwitchBalanceMode(CancellationToken cancellationToken)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Completes immediately and sends no power-on command.
        /// </summary>
        protected override Task SwitchBalanceOn(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        protected override async Task RunStateMachine(CancellationToken cancellationToken)
        {
            switch (_core.CoreState)
            {
                case CoreState.Idle:
                    // In any of these three states, validation runs again each time the state
                    // machine runs while the core is idle. As a result, a device change is picked
                    // up as a new pass or fail.
                    if (State == BalanceData.DirectConnectMiraCalState.Connected ||
                        State == BalanceData.DirectConnectMiraCalState.FailedValidation ||
                        State == BalanceData.DirectConnectMiraCalState.PassedValidation)
                    {
                        await Validation(cancellationToken);
                    }
                    else
                    {
                        MeasurementUnitStatus = BalanceData.VerifyStatus.None;
                        // The guard prevents reassigning Idle when the state is already Idle.
                        if (State != BalanceData.DirectConnectMiraCalState.Idle)
                        {
                            State = BalanceData.DirectConnectMiraCalState.Idle;
                        }
                    }

                    break;
                // Nothing is done while a method is executing, so State is left as it is.
                case CoreState.ExecuteMethod:
                    break;
                case CoreState.Disconnected:
                    // Disconnection is acted on only once the activity is Idle. In any other state
                    // this branch does nothing.
                    if (State == BalanceData.DirectConnectMiraCalState.Idle)
                    {
                        Disconnected();
                    }

                    break;
                default:
                    break;
            }
        }
    }
}
