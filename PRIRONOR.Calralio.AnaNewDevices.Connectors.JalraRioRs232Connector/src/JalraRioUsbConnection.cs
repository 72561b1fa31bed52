/*
 * Wraps one instrument library object in task-returning methods grouped as instrument data,
 * hardware presence, mechanics, peripherals, adjustments, KF and PX. The same object is passed in
 * at construction and shared with the base RS232 connection. Nearly every method hands a lambda to
 * Run, which calls the library on a thread-pool thread and returns its result unchanged. Four PX
 * tests instead hand the token to the library's own asynchronous methods. The class keeps no state
 * beyond the library object, so the caller must keep any order of start, step, save and reset
 * calls, and nothing here orders or locks concurrent calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioRs232Connector;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioUsbConnector
{
    /// <summary>
    /// The connection to a sample changer that the connector hands to the core: the RS232
    /// connection, giving the device classes access to the instrument library it drives. The
    /// asynchronous members run the library's blocking calls on the thread pool; the token only
    /// keeps a call from starting.
    /// </summary>
    public class JalraRioUsbConnection : JalraRioRs232Connection
    {
        /// <summary>
        /// The accessory ports of the pump channels (0 to 5) that one-wire accessories are looked
        /// for on.
        /// </summary>
        private static readonly uint[] AccessoryPorts = { 0, 1, 2, 3, 4, 5 };

        /// <summary>
        /// Holds the six pump values in order. GetPumpCounterAsync asks the library about each one,
        /// so its count runs from 0 to 6. RunPumpTestAsync does not use this array.
        /// </summary>
        private static readonly EDrabeBexPump[] Pumps =
        {
            EDrabeBexPump.eDrabeBexPump_Pump1, EDrabeBexPump.eDrabeBexPump_Pump2, EDrabeBexPump.eDrabeBexPump_Pump3,
            EDrabeBexPump.eDrabeBexPump_Pump4, EDrabeBexPump.eDrabeBexPump_Pump5, EDrabeBexPump.eDrabeBexPump_Pump6
        };

        /// <summary>
        /// The six stirrer values, used only by GetStirrerCounterAsync to count present stirrers.
        /// </summary>
        private static readonly EDrabeBexStirrer[] Stirrers =
        {
            EDrabeBexStirrer.eDrabeBexStirrer_Stirrer1, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer2, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer3,
            EDrabeBexStirrer.eDrabeBexStirrer_Stirrer4, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer5, EDrabeBexStirrer.eDrabeBexStirrer_Stirrer6
        };

        /// <summary>
        /// This is the same object the base connection received, and every Run call and the four PX
        /// tests work on it.
        /// </summary>
        private readonly CJalraRio _jalraRio;

        /// <summary>
        /// Passes the library object to the base connection and keeps the same reference here, so
        /// both sides drive one library instance.
        /// </summary>
        public JalraRioUsbConnection(DeviceIdentification deviceIdentification, CJalraRio jalraRio)
            : base(deviceIdentification, jalraRio)
        {
            _jalraRio = jalraRio;
        }

        /// <summary>
        /// Returns the shared object itself. Calls made on it directly run on the caller's thread
        /// and go around Run and its token.
        /// </summary>
        public CJalraRio GetJalraRio()
        {
            return _jalraRio;
        }

        /// <summary>
        /// Wraps a blocking library call in Task.Run. If the token is cancelled before the task
        /// starts, awaiting it throws an OperationCanceledException and call never runs. An
        /// exception thrown by the library faults the task and reaches the caller that awaits it.
        /// No lock is taken, so two calls started without awaiting the first reach the library at
        /// the same time.
        /// </summary>
        private Task<T> Run<T>(Func<CJalraRio, T> call, CancellationToken cancellationToken)
        {
            return Task.Run(() => call(_jalraRio), cancellationToken);
        }

        #region Instrument data
        /// <summary>
        /// Each method in this group forwards one library getter or setter and returns its value or
        /// DrabeBexError unchanged. The setters pass the date or serial number text on without
        /// checking it.
        /// </summary>
        public Task<DrabeBexInstrumentInfo> GetInstrumentInfoAsync(CancellationToken cancellationToken) => Run(j => j.getInstrumentInfo(), cancellationToken);
        public Task<DrabeBexDiagnosticsResults> GetInstrumentDiagnosticsResultsAsync(CancellationToken cancellationToken) => Run(j => j.runDiagnostics(), cancellationToken);
        public Task<DrabeBexProductionInfo> GetProductionInfoAsync(CancellationToken cancellationToken) => Run(j => j.getProductionInfo(), cancellationToken);
        public Task<string> GetNextServiceDateAsync(CancellationToken cancellationToken) => Run(j => j.getNextServiceDate(), cancellationToken);
        public Task<string> GetLastServiceDateAsync(CancellationToken cancellationToken) => Run(j => j.getLastServiceDate(), cancellationToken);
        public Task<DrabeBexError> SetNextServiceDateAsync(CancellationToken cancellationToken, string nextServiceDate) => Run(j => j.setNextServiceDate(nextServiceDate), cancellationToken);
        public Task<DrabeBexError> SetLastServiceDateAsync(CancellationToken cancellationToken, string lastServiceDate) => Run(j => j.setLastServiceDate(lastServiceDate), cancellationToken);
        /// <summary>
        /// Makes the same getBeakerHeightInMM call as the method on the next line; only the name's
        /// spelling differs.
        /// </summary>
        public Task<uint> GetBeakerHeightInMmAsync(CancellationToken cancellationToken) => Run(j => j.getBeakerHeightInMM(), cancellationToken);
        public Task<uint> GetBeakerHeightInMMAsync(CancellationToken cancellationToken) => Run(j => j.getBeakerHeightInMM(), cancellationToken);
        public Task<DrabeBexError> SetSerialNumberAsync(CancellationToken cancellationToken, string serialNumber) => Run(j => j.setSerialNumber(serialNumber), cancellationToken);
        public Task<EModernTimes_RackType> GetRackType(CancellationToken cancellationToken) => Run(j => j.getRackType(), cancellationToken);
        /// <summary>
        /// Makes the same getRackType call as GetRackType; no separate detection call is made.
        /// </summary>
        public Task<EModernTimes_RackType> DetectRackType(CancellationToken cancellationToken) => Run(j => j.getRackType(), cancellationToken);
        public Task<DrabeBexRackType> GetRackTypeAndInfo(CancellationToken cancellationToken) => Run(j => j.getRackTypeAndInfo(), cancellationToken);
        public Task<EModernTimes_DeviceType> DetectDeviceType(CancellationToken cancellationToken) => Run(j => j.detectDeviceType(), cancellationToken);
        public Task<DrabeBexError> SetRackType(CancellationToken cancellationToken, EModernTimes_RackType rackType) => Run(j => j.setRackType(rackType), cancellationToken);
        public Task<DrabeBexError> SetDeviceType(CancellationToken cancellationToken, EModernTimes_DeviceType deviceType) => Run(j => j.setDeviceType(deviceType, true), cancellationToken);
        public Task<DrabeBexTolerances> GetTolerances(CancellationToken cancellationToken) => Run(j => j.getTolerances(), cancellationToken);
        public Task<DrabeBexError> GetLastError(CancellationToken cancellationToken) => Run(j => j.getLastError(), cancellationToken);
        public Task<int> GetOperatingHours(CancellationToken cancellationToken) => Run(j => j.getOperatingHours(), cancellationToken);
        public Task<int> GetNrOfArmCycles(CancellationToken cancellationToken) => Run(j => j.getNrOfArmCycles(), cancellationToken);
        public Task<int> GetNrOfLiftCycles(CancellationToken cancellationToken) => Run(j => j.getNrOfLiftCycles(), cancellationToken);
        public Task<int> GetNrOfRackMovements(CancellationToken cancellationToken) => Run(j => j.getNrOfRackMovements(), cancellationToken);
        /// <summary>
        /// Makes three library calls in one pool task. C# evaluates arguments left to right, so
        /// runDiagnostics runs first, then detectDeviceType, then hwDetectionCheck with both
        /// results. The task lasts as long as all three, and an exception in either argument call
        /// keeps hwDetectionCheck from running.
        /// </summary>
        public Task<DrabeBexHWDetectionResults> HwDetectionCheck(CancellationToken cancellationToken) => Run(j => j.hwDetectionCheck(j.runDiagnostics(), j.detectDeviceType()), cancellationToken);
        /// <summary>
        /// Unlike most methods above, the token comes last here. The file name goes to the library
        /// unchecked.
        /// </summary>
        public Task<DrabeBexError> UpdateFirmware(string fileName, CancellationToken cancellationToken) => Run(j => j.updateFirmware(fileName), cancellationToken);
        #endregion

        #region Hardware present
        public Task<bool> HasFunctionBoard1Async(CancellationToken cancellationToken) => Run(j => j.isFunctionOptionBoard1Available(), cancellationToken);
        public Task<bool> HasFunctionBoard2Async(CancellationToken cancellationToken) => Run(j => j.isFunctionOptionBoard2Available(), cancellationToken);
        public Task<bool> HasKfFunctionBoardAsync(CancellationToken cancellationToken) => Run(j => j.isKFTypeDetected(), cancellationToken);
        public Task<bool> HasPxFunctionBoardAsync(CancellationToken cancellationToken) => Run(j => j.isPXTypeDetected(), cancellationToken);
        /// <summary>
        /// Counts option boards 1 and 2, so the result is 0, 1 or 2; for example, board 1 present
        /// and board 2 missing gives 1. Both checks run one after the other in the same pool task.
        /// </summary>
        public Task<uint> GetFunctionBoardCounterAsync(CancellationToken cancellationToken) => Run(j => (uint)((j.isFunctionOptionBoard1Available() ? 1 : 0) + (j.isFunctionOptionBoard2Available() ? 1 : 0)), cancellationToken);
        /// <summary>
        /// Turns the data board's presence into a count of 0 or 1, matching the other counter
        /// methods.
        /// </summary>
        public Task<uint> GetDataBoardCounterAsync(CancellationToken cancellationToken) => Run(j => j.isDataOptionBoardAvailable() ? 1u : 0u, cancellationToken);
        /// <summary>
        /// Passes isPumpPresent as the predicate, so the library is asked once per element of Pumps
        /// and the true answers are counted; for example, pumps 1, 2 and 4 present gives 3.
        /// </summary>
        public Task<uint> GetPumpCounterAsync(CancellationToken cancellationToken) => Run(j => (uint)Pumps.Count(j.isPumpPresent), cancellationToken);
        public Task<uint> GetStirrerCounterAsync(CancellationToken cancellationToken) => Run(j => (uint)Stirrers.Count(j.isStirrerPresent), cancellationToken);
        public Task<bool> IsRackDriveAvailable(CancellationToken cancellationToken) => Run(j => j.isRackDriveAvailable(), cancellationToken);
        public Task<bool> IsTowerAvailable(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.isTowerAvailable(tower), cancellationToken);
        public Task<bool> IsArmAvailable(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.isArmAvailable(tower), cancellationToken);
        public Task<bool> IsCoverUpPresent(CancellationToken cancellationToken, EDrabeBexCoverUp coverUp) => Run(j => j.isCoverUpPresent(coverUp), cancellationToken);
        public Task<bool> IsDataReaderPresent(CancellationToken cancellationToken, EDrabeBexDataOptionReader optionReader) => Run(j => j.isDataReaderPresent(optionReader), cancellationToken);
        public Task<bool> IsNormalPumpPresentAsync(CancellationToken cancellationToken, EDrabeBexPump pump) => Run(j => j.isPumpPresent(pump), cancellationToken);
        public Task<bool> IsStirrerPresentAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer) => Run(j => j.isStirrerPresent(stirrer), cancellationToken);
        /// <summary>
        /// The index is passed on as the accessory port without a range check, and only that one
        /// port is asked, unlike the KF checks below.
        /// </summary>
        public Task<bool> IsSpr200PumpAvailable(CancellationToken cancellationToken, uint index) => Run(j => j.isAccessoryPresent(EModernTimes_ChannelType.eModernTimes_ChannelTypeSPR200, index), cancellationToken);
        /// <summary>
        /// Any asks port 0 first and stops at the first port that reports the accessory. A stop
        /// valve on port 2 gives true after three calls, while false always takes six. The heating
        /// tube and air pump checks below work the same way.
        /// </summary>
        public Task<bool> IsStopValveKfAvailable(CancellationToken cancellationToken) => Run(j => AccessoryPorts.Any(port => j.isAccessoryPresent(EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_StopValve, port)), cancellationToken);
        public Task<bool> IsHeatingTubeKfAvailable(CancellationToken cancellationToken) => Run(j => AccessoryPorts.Any(port => j.isAccessoryPresent(EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_HeatingTube, port)), cancellationToken);
        public Task<bool> IsAirPumpKfAvailable(CancellationToken cancellationToken) => Run(j => AccessoryPorts.Any(port => j.isAccessoryPresent(EModernTimes_ChannelType.eModernTimes_ChannelTypeKF_AirPump, port)), cancellationToken);
        #endregion

        #region Mechanics
        /// <summary>
        /// Makes the same resetMechanics call as ResetMechanics on the next line.
        /// </summary>
        public Task<DrabeBexError> ResetMechanicsAsync(CancellationToken cancellationToken) => Run(j => j.resetMechanics(), cancellationToken);
        public Task<DrabeBexError> ResetMechanics(CancellationToken cancellationToken) => Run(j => j.resetMechanics(), cancellationToken);
        public Task<DrabeBexPowerSupplyResults> CheckPowerSupply(CancellationToken cancellationToken) => Run(j => j.checkPowerSupply(), cancellationToken);
        public Task<DrabeBexUsbResults> RunUsbTest(CancellationToken cancellationToken) => Run(j => j.runUsbTest(), cancellationToken);
        public Task<DrabeBexError> RunStatusTest(CancellationToken cancellationToken) => Run(j => j.runStatusTest(), cancellationToken);
        /// <summary>
        /// beep returns nothing, so the lambda returns true to fit Run. The true only means the
        /// call returned without throwing.
        /// </summary>
        public Task<bool> BeepAsync(CancellationToken cancellationToken) => Run(j => { j.beep(); return true; }, cancellationToken);
        public Task<DrabeBexError> ManOpRackAsync(CancellationToken cancellationToken, bool isCCW) => Run(j => j.manOpRack(isCCW), cancellationToken);
        public Task<bool> StopRackDriveAsync(CancellationToken cancellationToken) => Run(j => j.stopRackDrive(), cancellationToken);
        public Task<DrabeBexTowerResults> RunTowerTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.runTowerTest(tower), cancellationToken);
        public Task<DrabeBexArmResults> RunArmTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.runArmTest(tower), cancellationToken);
        public Task<DrabeBexRackDriveResults> RunRackTestAsync(CancellationToken cancellationToken) => Run(j => j.runRackDriveTest(), cancellationToken);
        public Task<DrabeBexError> ManOpArmAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.manOpArm(tower), cancellationToken);
        public Task<DrabeBexError> ManOpTowerAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.manOpTower(tower), cancellationToken);
        public Task<bool> MoveTowerUpAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.moveTowerUp(tower), cancellationToken);
        /// <summary>
        /// Calls the library's checkAndMoveTowerDown, not a plain counterpart of the moveTowerUp
        /// call that MoveTowerUpAsync makes.
        /// </summary>
        public Task<bool> MoveTowerDownAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.checkAndMoveTowerDown(tower), cancellationToken);
        public Task<DrabeBexError> MoveTowerToPosition(EDrabeBexTowerPositionLARS towerPosition, EDrabeBexTower tower, CancellationToken cancellationToken) => Run(j => j.manOpTowerPos(towerPosition, tower), cancellationToken);
        public Task<DrabeBexRackResults> RunRackDetectionTestAsync(CancellationToken cancellationToken) => Run(j => j.checkRackDetection(), cancellationToken);
        public Task<DrabeBexError> RunBeakerDetectionTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.checkBeakerDetection(tower), cancellationToken);
        public Task<DrabeBexError> RunSmartSensorDetectionTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower) => Run(j => j.checkSmartSensor(tower), cancellationToken);
        public Task<DrabeBexError> CheckOppositeBeakerPosition(CancellationToken cancellationToken) => Run(j => j.checkOppositeBeakerPosition(), cancellationToken);
        public Task<DrabeBexError> CheckLastBeakerPosition(CancellationToken cancellationToken) => Run(j => j.checkLastBeakerPosition(), cancellationToken);
        #endregion

        #region Peripherals
        /// <summary>
        /// The index is cast straight to EDrabeBexPump, so it must be the enum's numeric value, not
        /// a position in Pumps, and an out-of-range value is passed on as it is. The test always
        /// runs in the all mode. The stirrer and cover-up tests below cast their index the same
        /// way.
        /// </summary>
        public Task<DrabeBexPumpResults> RunPumpTestAsync(CancellationToken cancellationToken, int index) => Run(j => j.pumpTestSingle(EDrabeBexPumpTestMode.eDrabeBexPumpTestMode_all, (EDrabeBexPump)index), cancellationToken);
        public Task<DrabeBexStirrerResults> RunStirrerTestAsync(CancellationToken cancellationToken, int index) => Run(j => j.stirrerTestSingle((EDrabeBexStirrer)index), cancellationToken);
        public Task<DrabeBexCoverUpResults> RunCoverUpTestAsync(CancellationToken cancellationToken, int index) => Run(j => j.runCoverUpTest((EDrabeBexCoverUp)index), cancellationToken);
        /// <summary>
        /// A null speed is sent as 0 through GetValueOrDefault rather than left out, and direction
        /// goes to the library unchecked.
        /// </summary>
        public Task<bool> StartPumpWithDirection(CancellationToken cancellationToken, EDrabeBexPump pump, uint? speed, uint direction) => Run(j => j.startPumpWithDirection(pump, speed.GetValueOrDefault(), direction), cancellationToken);
        /// <summary>
        /// stopPump receives false as its second argument on every call from here.
        /// </summary>
        public Task<bool> StopPump(CancellationToken cancellationToken, EDrabeBexPump pump) => Run(j => j.stopPump(pump, false), cancellationToken);
        /// <summary>
        /// As with the pump, a null speed reaches the library as 0.
        /// </summary>
        public Task<bool> StartStirrerAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer, uint? speed) => Run(j => j.startStirrer(stirrer, speed.GetValueOrDefault()), cancellationToken);
        public Task<bool> StopStirrerAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer) => Run(j => j.stopStirrer(stirrer), cancellationToken);
        public Task<DrabeBexDataOptionResults> RunBarcodeReaderTestAsync(CancellationToken cancellationToken, EDrabeBexDataOptionReader reader) => Run(j => j.runBarcodeTest(reader), cancellationToken);
        public Task<DrabeBexDataOptionResults> RunRfIdReaderTestAsync(CancellationToken cancellationToken, EDrabeBexDataOptionReader reader) => Run(j => j.runRfidTest(reader), cancellationToken);
        #endregion

        #region Adjustments
        /// <summary>
        /// Each adjustment method below makes one library call and keeps nothing between calls.
        /// Nothing here checks that a step or save follows its start call.
        /// </summary>
        public Task<DrabeBexError> StartXyAdjustment(CancellationToken cancellationToken) => Run(j => j.startXYAdjustmentFromLARS(), cancellationToken);
        public Task<DrabeBexError> SaveXyAdjustment(CancellationToken cancellationToken) => Run(j => j.saveXYAdjustmentFromLARS(), cancellationToken);
        public Task<DrabeBexError> ResetXyAdjustment(CancellationToken cancellationToken) => Run(j => j.resetXYAdjustment(), cancellationToken);
        /// <summary>
        /// A given height is used as it is. Only a null beakerHeight makes ?? call
        /// getBeakerHeightInMM first, in the same pool task, so a null costs two library calls; for
        /// example, a stored height of 120 becomes the argument.
        /// </summary>
        public Task<DrabeBexError> StartZAdjustment(CancellationToken cancellationToken, uint? beakerHeight) => Run(j => j.startZAdjustmentFromLARS(beakerHeight ?? j.getBeakerHeightInMM()), cancellationToken);
        /// <summary>
        /// A null beaker position becomes 0 through GetValueOrDefault, and no position is
        /// range-checked here.
        /// </summary>
        public Task<DrabeBexError> ZAdjustmentMoveToBeaker(CancellationToken cancellationToken, uint? beakerPosition) => Run(j => j.zAdjustmentMoveToBeaker(beakerPosition.GetValueOrDefault()), cancellationToken);
        public Task<DrabeBexError> SaveZAdjustment(CancellationToken cancellationToken) => Run(j => j.saveZAdjustmentFromLARS(), cancellationToken);
        public Task<DrabeBexError> ResetZAdjustment(CancellationToken cancellationToken) => Run(j => j.resetZAdjustment(), cancellationToken);
        public Task<FinalInspectionMotorAdjustmentResults> ArmAdjustmentStep(CancellationToken cancellationToken, EDrabeBexTower tower, bool moveArmIn) => Run(j => j.armAdjustmentStep(tower, moveArmIn), cancellationToken);
        public Task<FinalInspectionMotorAdjustmentResults> RackAdjustmentStep(CancellationToken cancellationToken, bool rotateCCW) => Run(j => j.rackAdjustmentStep(rotateCCW), cancellationToken);
        public Task<DrabeBexError> StartRotationAdjustment(CancellationToken cancellationToken) => Run(j => j.startRotationAdjustmentFromLARS(), cancellationToken);
        public Task<FinalInspectionMotorAdjustmentResults> RotationAdjustmentStep(CancellationToken cancellationToken, bool moveUp) => Run(j => j.rotationAdjustmentStep(moveUp), cancellationToken);
        public Task<DrabeBexError> SaveRotationAdjustment(CancellationToken cancellationToken) => Run(j => j.saveRotationAdjustmentFromLARS(), cancellationToken);
        public Task<DrabeBexError> ResetRotationAdjustment(CancellationToken cancellationToken) => Run(j => j.resetRotationAdj(), cancellationToken);
        public Task<DrabeBexError> CheckRotationAdjustment(CancellationToken cancellationToken) => Run(j => j.checkRotationAdjustment(), cancellationToken);
        public Task<DrabeBexError> StartPxRotationAdjustment(CancellationToken cancellationToken) => Run(j => j.startRotationAdjustmentPX(), cancellationToken);
        public Task<FinalInspectionMotorAdjustmentResults> PxRotationAdjustmentStep(CancellationToken cancellationToken, bool moveUp) => Run(j => j.rotationAdjustmentStepPX(moveUp), cancellationToken);
        /// <summary>
        /// This save returns the library's PX rotation result type instead of a DrabeBexError, as
        /// the rinsing station save below returns its own type.
        /// </summary>
        public Task<DrabeBexPXRotationAdjRes> SavePxRotationAdjustment(CancellationToken cancellationToken) => Run(j => j.saveRotationAdjPX(), cancellationToken);
        public Task<DrabeBexError> StartPxRinsingStationAdjustment(CancellationToken cancellationToken) => Run(j => j.startRinsingStationAdj(), cancellationToken);
        public Task<FinalInspectionMotorAdjustmentResults> PxRinsingStationArmAdjustmentStep(CancellationToken cancellationToken, bool moveArmIn) => Run(j => j.rinsingStationAdjustmentStep(moveArmIn), cancellationToken);
        public Task<DrabeBexRinsingStationAdjRes> SavePxRinsingStationAdjustment(CancellationToken cancellationToken) => Run(j => j.saveRinsingStationAdj(), cancellationToken);
        public Task<DrabeBexError> ResetPxRinsingStationAdjustment(CancellationToken cancellationToken) => Run(j => j.resetRinsingStationAdj(), cancellationToken);
        /// <summary>
        /// Step 1 sets the flow to the first adjustment point, step 2 (part two) to the second.
        /// </summary>
        public Task<DrabeBexError> StartGasFlowAdjustment(CancellationToken cancellationToken) => Run(j => j.startGasFlowAdjustment(1), cancellationToken);
        /// <summary>
        /// Passes 2 where StartGasFlowAdjustment passes 1; both make the same library call.
        /// </summary>
        public Task<DrabeBexError> StartGasFlowAdjustmentPartTwo(CancellationToken cancellationToken) => Run(j => j.startGasFlowAdjustment(2), cancellationToken);
        /// <summary>
        /// The step goes to the library as given, and a null value becomes 0 instead of skipping
        /// the call.
        /// </summary>
        public Task<DrabeBexError> PerformGasFlowAdjustment(CancellationToken cancellationToken, int step, float? value) => Run(j => j.performGasFlowAdjustment(step, value.GetValueOrDefault()), cancellationToken);
        public Task<DrabeBexError> SaveGasFlowAdjustment(CancellationToken cancellationToken) => Run(j => j.saveGasFlowAdjustment(), cancellationToken);
        #endregion

        #region KF
        /// <summary>
        /// The temperature starts at 0 and the library writes into it through ref, so if the
        /// library leaves it untouched the tuple carries 0. This method does not look at the error;
        /// it only pairs it with the number. GetActGasFlowRate works the same way for the flow
        /// rate.
        /// </summary>
        public Task<Tuple<DrabeBexError, float>> GetActOvenTemperature(CancellationToken cancellationToken) => Run(j => { float temperature = 0; var error = j.getCurrentTemperature(ref temperature); return Tuple.Create(error, temperature); }, cancellationToken);
        public Task<Tuple<DrabeBexError, float>> GetActGasFlowRate(CancellationToken cancellationToken) => Run(j => { float rate = 0; var error = j.getGasFlowRate(ref rate); return Tuple.Create(error, rate); }, cancellationToken);
        /// <summary>
        /// A temperature is approached without a ramp (slope 0, as the library heats the PX unit);
        /// null ends the temperature control: the oven is stopped.
        /// </summary>
        public Task<DrabeBexError> SetTargetTemperatureAndSlope(CancellationToken cancellationToken, float? temperature) => Run(j => temperature.HasValue ? j.setTargetTemperatureAndSlope(temperature.Value, 0) : j.stopOven(), cancellationToken);
        /// <summary>
        /// Null ends the flow regulation: the gas flow is stopped.
        /// </summary>
        public Task<DrabeBexError> SetGasFlowRate(CancellationToken cancellationToken, float? gasFlowRate) => Run(j => gasFlowRate.HasValue ? j.setGasFlowRate(gasFlowRate.Value) : j.stopGasFlow(), cancellationToken);
        /// <summary>
        /// These make the same calls that SetTargetTemperatureAndSlope and SetGasFlowRate make for
        /// a null value.
        /// </summary>
        public Task<DrabeBexError> StopOven(CancellationToken cancellationToken) => Run(j => j.stopOven(), cancellationToken);
        public Task<DrabeBexError> StopGasFlow(CancellationToken cancellationToken) => Run(j => j.stopGasFlow(), cancellationToken);
        public Task<DrabeBexError> StartKfAirPump(CancellationToken cancellationToken) => Run(j => j.startAirPump(), cancellationToken);
        public Task<DrabeBexError> StopKfAirPump(CancellationToken cancellationToken) => Run(j => j.stopAirPump(), cancellationToken);
        public Task<DrabeBexError> StartKfOvenFan(CancellationToken cancellationToken) => Run(j => j.startOvenFan(), cancellationToken);
        public Task<DrabeBexError> StopKfOvenFan(CancellationToken cancellationToken) => Run(j => j.stopOvenFan(), cancellationToken);
        public Task<DrabeBexError> StartKfHeatingTube(CancellationToken cancellationToken) => Run(j => j.startHeatingTube(), cancellationToken);
        public Task<DrabeBexError> StopKfHeatingTube(CancellationToken cancellationToken) => Run(j => j.stopHeatingTube(), cancellationToken);
        /// <summary>
        /// Start opens the stop valve and Stop closes it.
        /// </summary>
        public Task<DrabeBexError> StartKfStopValve(CancellationToken cancellationToken) => Run(j => j.openStopValve(), cancellationToken);
        public Task<DrabeBexError> StopKfStopValve(CancellationToken cancellationToken) => Run(j => j.closeStopValve(), cancellationToken);
        #endregion

        #region PX
        /// <summary>
        /// Two spellings of the same openPXValve call; ClosePXValve and ClosePxValve below are the
        /// same kind of pair.
        /// </summary>
        public Task<DrabeBexError> OpenPXValve(EDrabeBexPXValve valve, CancellationToken cancellationToken) => Run(j => j.openPXValve(valve), cancellationToken);
        public Task<DrabeBexError> OpenPxValve(EDrabeBexPXValve valve, CancellationToken cancellationToken) => Run(j => j.openPXValve(valve), cancellationToken);
        public Task<DrabeBexError> ClosePXValve(EDrabeBexPXValve valve, CancellationToken cancellationToken) => Run(j => j.closePXValve(valve), cancellationToken);
        public Task<DrabeBexError> ClosePxValve(EDrabeBexPXValve valve, CancellationToken cancellationToken) => Run(j => j.closePXValve(valve), cancellationToken);
        /// <summary>
        /// This method returns the library's dictionary without adding or removing entries.
        /// </summary>
        public Task<Dictionary<EDrabeBexPXValve, bool>> GetPxAllValveStates(CancellationToken cancellationToken) => Run(j => j.getPXValveState(), cancellationToken);
        public Task<DrabeBexPXStats> GetPxStatistics(CancellationToken cancellationToken) => Run(j => j.getDeviceStats_PX(), cancellationToken);
        /// <summary>
        /// A null speed calls the library overload without a speed, unlike StartPumpWithDirection,
        /// which sends 0 for null.
        /// </summary>
        public Task<DrabeBexError> StartPxPump(EDrabeBexPXPump pump, uint? speed, CancellationToken cancellationToken) => Run(j => speed.HasValue ? j.startPXPump(pump, speed.Value) : j.startPXPump(pump), cancellationToken);
        public Task<DrabeBexError> StopPxPump(EDrabeBexPXPump pump, CancellationToken cancellationToken) => Run(j => j.stopPXPump(pump), cancellationToken);
        /// <summary>
        /// These four tests do not go through Run. The library's own asynchronous methods are
        /// called on the caller's thread and receive the token, so those methods, not Task.Run,
        /// decide how cancellation acts.
        /// </summary>
        public Task<DrabeBexPXVialDetectionResults> RunPxVialDetectionTestAsync(CancellationToken cancellationToken) => _jalraRio.startPXVialDetectionCheck(cancellationToken);
        public Task<DrabeBexPXFillPumpResults> StartPxStandardTest(CancellationToken cancellationToken) => _jalraRio.startPXFillPumpTest(cancellationToken);
        public Task<DrabeBexPXPressureLeakageResults> StartPxExtendedTest(CancellationToken cancellationToken) => _jalraRio.startPXPressureLeakageTest(cancellationToken);
        public Task<DrabeBexPXSafetyCoverResults> StartPxSafetyCoverTest(CancellationToken cancellationToken) => _jalraRio.startPXSafetyCoverCheck(cancellationToken);

        /// <summary>
        /// Ends the PX test that is running.
        /// </summary>
        public Task<DrabeBexError> StopPxTest(CancellationToken cancellationToken) => Run(j => { j.stopTest(); return new DrabeBexError(); }, cancellationToken);

        /// <summary>
        /// Clears the counters of one unit of the statistics: the lift (tower A), the arm, the rack
        /// drive, or the PX pump or valve that the source names.
        /// </summary>
        public Task<DrabeBexError> ResetDeviceStats_PX(CancellationToken cancellationToken, EDrabeBexErrorSource source)
        {
            // Runs in one pool task and picks the reset by source: the three fixed cases first,
            // then every PX pump, then every PX valve, in the order Enum.GetValues returns them
            // (sorted by numeric value). The first pump or valve whose error source equals source
            // is reset, so a pump would win over a valve that shared its source.
            return Run(j =>
            {
                switch (source)
                {
                    // TowerA resets the lift cycle counter and ArmA the arm cycles. Other towers
                    // and arms have no case here and fall through to the pump and valve searches.
                    case EDrabeBexErrorSource.eDrabeBexErrorSource_TowerA:
                        return j.resetNrOfLiftCycles();
                    case EDrabeBexErrorSource.eDrabeBexErrorSource_ArmA:
                        return j.resetNrOfArmCycles();
                    case EDrabeBexErrorSource.eDrabeBexErrorSource_Rack:
                        return j.resetNrOfRackMovements();
                }
                foreach (EDrabeBexPXPump pump in Enum.GetValues(typeof(EDrabeBexPXPump)))
                {
                    if (DrabeBexError.getDrabeBexErrorSource(pump) == source)
                    {
                        return j.resetPXPumpStats(pump);
                    }
                }
                foreach (EDrabeBexPXValve valve in Enum.GetValues(typeof(EDrabeBexPXValve)))
                {
                    if (DrabeBexError.getDrabeBexErrorSource(valve) == source)
                    {
                        return j.resetPXValveStats(valve);
                    }
                }
                // A source that matches no case, pump or valve is not thrown. The task completes
                // normally with an error holding InvalidParam, the text Source and the source's
                // enum name.
                var error = new DrabeBexError();
                error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "Source", source.ToString());
                return error;
            }, cancellationToken);
        }
        #endregion
    }
}
