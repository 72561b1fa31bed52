/*
 * Declares the asynchronous contract for talking to the instrument: reading identity, production,
 * service and counter data, running per-part self-tests, switching KF and PX actuators, and
 * driving the stepwise adjustments. Each adjustment is split into separate start, step, check,
 * save and reset calls (XY, Z, rotation, PX rotation, rinsing station, gas flow); an interface
 * enforces no order among them, so sequencing rests with the caller. Results come back as a
 * DrabeBexError, a dedicated results object, or a bare bool carrying no error detail. Most methods
 * take the CancellationToken first, but the PX valve and pump calls, MoveTowerToPosition and
 * UpdateFirmware take it last.
 */
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.JalraRioUsbConnector;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex
{
    /// <summary>
    /// Every call that takes a CancellationToken returns a Task, so callers can abort a hardware
    /// step; only GetDrabeBexConnection is synchronous.
    /// </summary>
    public interface IDrabeBexCommunication
    {
        Task<DrabeBexInstrumentInfo> GetInstrumentInfoAsync(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexDiagnosticsResults> GetInstrumentDiagnosticsResultsAsync(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexProductionInfo> GetProductionInfoAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Service dates travel as plain strings in both directions; the interface fixes no date
        /// format, so callers and the implementation must agree on one.
        /// </summary>
        Task<string> GetNextServiceDateAsync(System.Threading.CancellationToken cancellationToken);

        Task<string> GetLastServiceDateAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Setters take the token first and the new value second and report the outcome as a
        /// DrabeBexError.
        /// </summary>
        Task<DrabeBexError> SetNextServiceDateAsync(System.Threading.CancellationToken cancellationToken, string nextServiceDate);

        Task<DrabeBexError> SetLastServiceDateAsync(System.Threading.CancellationToken cancellationToken, string lastServiceDate);

        /// <summary>
        /// Differs from GetBeakerHeightInMMAsync further down only in letter case; C# treats them
        /// as two members, so every implementation must supply both.
        /// </summary>
        Task<uint> GetBeakerHeightInMmAsync(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexError> SetSerialNumberAsync(System.Threading.CancellationToken cancellationToken, string serialNumber);

        Task<DrabeBexError> ResetMechanicsAsync(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexPowerSupplyResults> CheckPowerSupplyAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Returns a Task despite lacking the Async suffix and must be awaited like the rest; the
        /// same holds for GetRackType, the availability checks and the adjustment calls.
        /// </summary>
        Task<DrabeBexTolerances> GetTolerances(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexUsbResults> RunUsbTestAsync(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexError> RunStatusTestAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// The flag chooses the rotation direction of the manual rack move; StopRackDriveAsync
        /// below reports only a bool, not a DrabeBexError.
        /// </summary>
        Task<DrabeBexError> ManOpRackAsync(System.Threading.CancellationToken cancellationToken, bool isCCW);

        Task<bool> StopRackDriveAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Towers and arms are both addressed by EDrabeBexTower; RunArmTestAsync, ManOpArmAsync and
        /// ArmAdjustmentStep take the same enum.
        /// </summary>
        Task<DrabeBexTowerResults> RunTowerTestAsync(System.Threading.CancellationToken cancellationToken, EDrabeBexTower tower);

        Task<DrabeBexArmResults> RunArmTestAsync(System.Threading.CancellationToken cancellationToken, EDrabeBexTower tower);

        Task<DrabeBexError> ManOpArmAsync(System.Threading.CancellationToken cancellationToken, EDrabeBexTower tower);

        Task<DrabeBexError> ManOpTowerAsync(System.Threading.CancellationToken cancellationToken, EDrabeBexTower tower);

        /// <summary>
        /// Returns only a success flag, not an DrabeBexError, so failure details must be read with
        /// GetLastError.
        /// </summary>
        Task<bool> MoveTowerAsync(System.Threading.CancellationToken cancellationToken, EDrabeBexTower tower, DrabeBexTowerEndPos towerEndPos);

        /// <summary>
        /// Three rack-type reads exist: this and DetectRackType return EModernTimes_RackType, while
        /// GetRackTypeAndInfo returns a DrabeBexRackType instead.
        /// </summary>
        Task<EModernTimes_RackType> GetRackType(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexRackDriveResults> RunRackTestAsync(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexRackResults> RunRackDetectionTestAsync(System.Threading.CancellationToken cancellationToken);

        Task<DrabeBexError> RunBeakerDetectionTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower);

        Task<DrabeBexPXVialDetectionResults> RunPxVialDetectionTestAsync(CancellationToken cancellationToken);

        Task<DrabeBexError> RunSmartSensorDetectionTestAsync(CancellationToken cancellationToken, EDrabeBexTower tower);

        /// <summary>
        /// Pump, stirrer and cover-up tests select the unit by int index, while the presence, start
        /// and stop calls use EDrabeBexPump, EDrabeBexStirrer and EDrabeBexCoverUp; no mapping
        /// between the two is defined here.
        /// </summary>
        Task<DrabeBexPumpResults> RunPumpTestAsync(System.Threading.CancellationToken cancellationToken, int index);

        Task<DrabeBexStirrerResults> RunStirrerTestAsync(System.Threading.CancellationToken cancellationToken, int index);

        Task<DrabeBexCoverUpResults> RunCoverUpTestAsync(System.Threading.CancellationToken cancellationToken, int index);

        Task<bool> BeepAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Board counters come back as uint, while GetOperatingHours and the cycle and movement
        /// counters further down return int.
        /// </summary>
        Task<uint> GetFunctionBoardCounterAsync(System.Threading.CancellationToken cancellationToken);

        Task<uint> GetDataBoardCounterAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Availability probes answer with a bool only and carry no DrabeBexError.
        /// </summary>
        Task<bool> IsTowerAvailable(System.Threading.CancellationToken cancellationToken, EDrabeBexTower eDrabeBexTower);

        Task<bool> IsArmAvailable(System.Threading.CancellationToken cancellationToken, EDrabeBexTower eDrabeBexTower);

        Task<bool> IsRackDriveAvailable(System.Threading.CancellationToken cancellationToken);

        Task<bool> HasFunctionBoard1Async(CancellationToken cancellationToken);

        Task<bool> HasFunctionBoard2Async(CancellationToken cancellationToken);

        Task<bool> HasKfFunctionBoardAsync(CancellationToken cancellationToken);

        Task<bool> HasPxFunctionBoardAsync(CancellationToken cancellationToken);

        /// <summary>
        /// XY adjustment is split into start, save and reset calls around ArmAdjustmentStep and
        /// RackAdjustmentStep plus the two beaker-position checks; ArmRackAdjustmentState has
        /// members with matching names.
        /// </summary>
        Task<DrabeBexError> StartXyAdjustment(CancellationToken cancellationToken);
        
        Task<DrabeBexError> SaveXyAdjustment(CancellationToken cancellationToken);

        /// <summary>
        /// moveArmIn picks the direction of one step on the chosen tower's arm; each of the five
        /// step methods returns FinalInspectionMotorAdjustmentResults.
        /// </summary>
        Task<FinalInspectionMotorAdjustmentResults> ArmAdjustmentStep(CancellationToken cancellationToken, EDrabeBexTower drabeBexTower, bool moveArmIn);

        /// <summary>
        /// rotateCCW picks the direction of one rack step; unlike ArmAdjustmentStep it takes no
        /// tower argument.
        /// </summary>
        Task<FinalInspectionMotorAdjustmentResults> RackAdjustmentStep(CancellationToken cancellationToken, bool rotateCCW);

        Task<DrabeBexError> CheckOppositeBeakerPosition(CancellationToken cancellationToken);

        Task<DrabeBexError> CheckLastBeakerPosition(CancellationToken cancellationToken);

        Task<DrabeBexError> ResetXyAdjustment(CancellationToken cancellationToken);

        /// <summary>
        /// Pairs by name with StartZAdjustment, SaveZAdjustment and ZAdjustmentMoveToBeaker further
        /// down; TowerAdjustmentState carries matching state names.
        /// </summary>
        Task<DrabeBexError> ResetZAdjustment(CancellationToken cancellationToken);

        Task<DrabeBexError> ResetRotationAdjustment(CancellationToken cancellationToken);

        /// <summary>
        /// moveUp picks the step direction; PxRotationAdjustmentStep takes the same flag and pairs
        /// by name with StartPxRotationAdjustment and SavePxRotationAdjustment.
        /// </summary>
        Task<FinalInspectionMotorAdjustmentResults> RotationAdjustmentStep(CancellationToken cancellationToken, bool moveUp);        

        /// <summary>
        /// Standard and PX rotation adjustments have separate start and save calls, but only one
        /// reset and one check for rotation are declared.
        /// </summary>
        Task<DrabeBexError> StartRotationAdjustment(CancellationToken cancellationToken);

        Task<DrabeBexError> StartPxRotationAdjustment(CancellationToken cancellationToken);

        Task<DrabeBexError> SaveRotationAdjustment(CancellationToken cancellationToken);
        
        /// <summary>
        /// The PX save returns its own adjustment result type instead of an DrabeBexError.
        /// </summary>
        Task<DrabeBexPXRotationAdjRes> SavePxRotationAdjustment(CancellationToken cancellationToken);

        Task<FinalInspectionMotorAdjustmentResults> PxRotationAdjustmentStep(CancellationToken cancellationToken, bool moveUp);

        Task<DrabeBexError> CheckRotationAdjustment(CancellationToken cancellationToken);

        /// <summary>
        /// KF actuators come as start/stop pairs for air pump, oven fan, heating tube and stop
        /// valve; availability checks are declared for three of them, none for the oven fan.
        /// </summary>
        Task<bool> IsStopValveKfAvailable(CancellationToken cancellationToken);

        Task<bool> IsHeatingTubeKfAvailable(CancellationToken cancellationToken);

        Task<bool> IsAirPumpKfAvailable(CancellationToken cancellationToken);

        Task<DrabeBexError> StartKfAirPump(CancellationToken cancellationToken);

        Task<DrabeBexError> StopKfAirPump(CancellationToken cancellationToken);

        Task<DrabeBexError> StartKfOvenFan(CancellationToken cancellationToken);

        Task<DrabeBexError> StopKfOvenFan(CancellationToken cancellationToken);

        Task<DrabeBexError> StartKfHeatingTube(CancellationToken cancellationToken);

        Task<DrabeBexError> StopKfHeatingTube(CancellationToken cancellationToken);

        Task<DrabeBexError> StartKfStopValve(CancellationToken cancellationToken);

        Task<DrabeBexError> StopKfStopValve(CancellationToken cancellationToken);

        /// <summary>
        /// Is itself awaited and cancellable, so fetching detail after a bool result costs a second
        /// call.
        /// </summary>
        Task<DrabeBexError> GetLastError(CancellationToken cancellationToken);

        Task<uint> GetPumpCounterAsync(CancellationToken cancellationToken);

        Task<uint> GetStirrerCounterAsync(CancellationToken cancellationToken);

        /// <summary>
        /// This takes a uint index where the other pump methods take EDrabeBexPump.
        /// </summary>
        Task<bool> IsSpr200PumpAvailable(CancellationToken cancellationToken, uint index);

        /// <summary>
        /// speed is nullable and direction is a raw uint; the interface gives no meaning for null
        /// or for direction values, so those come from the implementation.
        /// </summary>
        Task<bool> StartPumpWithDirection(CancellationToken cancellationToken, EDrabeBexPump pump, uint? speed, uint direction);

        Task<bool> IsNormalPumpPresentAsync(CancellationToken cancellationToken, EDrabeBexPump pump);

        Task<bool> StopPump(CancellationToken cancellationToken, EDrabeBexPump pump);

        Task<bool> StopStirrerAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer);

        Task<bool> StartStirrerAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer, uint? speed);

        Task<bool> IsStirrerPresentAsync(CancellationToken cancellationToken, EDrabeBexStirrer stirrer);

        /// <summary>
        /// Barcode and RFID tests take the same reader selector and return the same
        /// DrabeBexDataOptionResults type; IsDataReaderPresent uses that selector too.
        /// </summary>
        Task<DrabeBexDataOptionResults> RunBarcodeReaderTestAsync(CancellationToken cancellationToken, EDrabeBexDataOptionReader dataOptionReader);

        Task<DrabeBexDataOptionResults> RunRfIdReaderTestAsync(CancellationToken cancellationToken, EDrabeBexDataOptionReader dataOptionReader);

        /// <summary>
        /// DetectDeviceType and DetectRackType return enum values, while SetRackType and
        /// SetDeviceType take those enums and report a DrabeBexError.
        /// </summary>
        Task<EModernTimes_DeviceType> DetectDeviceType(CancellationToken cancellationToken);

        Task<EModernTimes_RackType> DetectRackType(CancellationToken cancellationToken);

        Task<DrabeBexError> SetRackType(CancellationToken cancellationToken, EModernTimes_RackType rackType);

        Task<DrabeBexError> SetDeviceType(CancellationToken cancellationToken, EModernTimes_DeviceType deviceType);

        /// <summary>
        /// Same name as GetBeakerHeightInMmAsync apart from case; its uint result fits the nullable
        /// beakerHeight that StartZAdjustment takes.
        /// </summary>
        Task<uint> GetBeakerHeightInMMAsync(CancellationToken cancellationToken);

        /// <summary>
        /// beakerHeight here and beakerPosition in ZAdjustmentMoveToBeaker are nullable; what
        /// passing null selects is left to the implementation.
        /// </summary>
        Task<DrabeBexError> StartZAdjustment(CancellationToken cancellationToken, uint? beakerHeight);

        Task<DrabeBexError> SaveZAdjustment(CancellationToken cancellationToken);

        Task<DrabeBexError> ZAdjustmentMoveToBeaker(CancellationToken cancellationToken, uint? beakerPosition);

        /// <summary>
        /// The float is meaningful only when the paired DrabeBexError reports no error.
        /// </summary>
        Task<Tuple<DrabeBexError, float>> GetActOvenTemperature(CancellationToken cancellationToken);

        /// <summary>
        /// Same tuple shape as GetActOvenTemperature: check the DrabeBexError in Item1 before using
        /// the float in Item2.
        /// </summary>
        Task<Tuple<DrabeBexError, float>> GetActGasFlowRate(CancellationToken cancellationToken);

        /// <summary>
        /// Takes only a nullable target temperature; there is no separate slope argument.
        /// </summary>
        Task<DrabeBexError> SetTargetTemperatureAndSlope(CancellationToken cancellationToken, float? temperature);

        Task<DrabeBexError> SetGasFlowRate(CancellationToken cancellationToken, float? gasFlowRate);

        Task<DrabeBexError> StopOven(CancellationToken cancellationToken);

        Task<DrabeBexError> StopGasFlow(CancellationToken cancellationToken);

        /// <summary>
        /// Gas flow adjustment is spread over StartGasFlowAdjustment, PerformGasFlowAdjustment,
        /// StartGasFlowAdjustmentPartTwo and SaveGasFlowAdjustment; GasFlowAdjustmentState names a
        /// first and a second entered value.
        /// </summary>
        Task<DrabeBexError> StartGasFlowAdjustment(CancellationToken cancellationToken);

        /// <summary>
        /// Unlike MoveTowerAsync, this takes an EDrabeBexTowerPositionLARS target, puts the token
        /// last and returns a DrabeBexError instead of a bool.
        /// </summary>
        Task<DrabeBexError> MoveTowerToPosition(EDrabeBexTowerPositionLARS TowerPosition, EDrabeBexTower tower, CancellationToken cancellationToken);

        /// <summary>
        /// step is a plain int and value is nullable; the interface sets no range for step, so
        /// valid numbers are defined by the implementation.
        /// </summary>
        Task<DrabeBexError> PerformGasFlowAdjustment(CancellationToken cancellationToken, int step, float? value);

        Task<DrabeBexHWDetectionResults> HwDetectionCheck(CancellationToken cancellationToken);

        Task<DrabeBexError> StartGasFlowAdjustmentPartTwo(CancellationToken cancellationToken);

        Task<DrabeBexError> SaveGasFlowAdjustment(CancellationToken cancellationToken);

        /// <summary>
        /// OpenPxValve/ClosePxValve and OpenPXValve/ClosePXValve differ only in case and take the
        /// same arguments; they are four separate members an implementation must provide.
        /// </summary>
        Task<DrabeBexError> OpenPxValve(jalraRio.EDrabeBexPXValve pxValve, CancellationToken cancellationToken);

        Task<DrabeBexError> ClosePxValve(EDrabeBexPXValve pxValve, CancellationToken cancellationToken);

        /// <summary>
        /// Takes the firmware file name first and the token last.
        /// </summary>
        Task<DrabeBexError> UpdateFirmware(string fileName, CancellationToken cancellationToken);

        Task<int> GetOperatingHours(CancellationToken cancellationToken);

        Task<int> GetNrOfArmCycles(CancellationToken cancellationToken);

        Task<int> GetNrOfLiftCycles(CancellationToken cancellationToken);

        Task<int> GetNrOfRackMovements(CancellationToken cancellationToken);

        Task<bool> IsCoverUpPresent(CancellationToken cancellationToken, EDrabeBexCoverUp coverup);

        Task<bool> IsDataReaderPresent(CancellationToken cancellationToken, EDrabeBexDataOptionReader optionReader);

        Task<DrabeBexRackType> GetRackTypeAndInfo(CancellationToken cancellationToken);

        /// <summary>
        /// Holds one bool per valve key; reading a key absent from the dictionary with the indexer
        /// throws KeyNotFoundException, so use TryGetValue when a valve may be missing.
        /// </summary>
        Task<Dictionary<EDrabeBexPXValve, bool>> GetPxAllValveStates(CancellationToken cancellationToken);

        Task<DrabeBexError> OpenPXValve(EDrabeBexPXValve pxValve, CancellationToken cancellationToken);

        Task<DrabeBexError> ClosePXValve(jalraRio.EDrabeBexPXValve pxValve, CancellationToken cancellationToken);

        /// <summary>
        /// speed is nullable as in the other pump starts; StopPxPump takes only the pump.
        /// </summary>
        Task<DrabeBexError> StartPxPump(EDrabeBexPXPump pxPump, uint? speed, CancellationToken cancellationToken);
        
        Task<DrabeBexError> StopPxPump(EDrabeBexPXPump pxPump, CancellationToken cancellationToken);

        /// <summary>
        /// Extended and standard PX tests return different result types, while StopPxTest reports
        /// only a DrabeBexError.
        /// </summary>
        Task<DrabeBexPXPressureLeakageResults> StartPxExtendedTest(CancellationToken cancellationToken);

        Task<DrabeBexPXFillPumpResults> StartPxStandardTest(CancellationToken cancellationToken);

        Task<DrabeBexError> StopPxTest(CancellationToken cancellationToken);

        /// <summary>
        /// Hands out the JalraRioUsbConnection object itself, giving callers direct access to the
        /// connector beneath this interface.
        /// </summary>
        JalraRioUsbConnection GetDrabeBexConnection();

        Task<DrabeBexPXSafetyCoverResults> StartPxSafetyCoverTest(CancellationToken cancellationToken);

        /// <summary>
        /// Rinsing-station adjustment follows the start, step, save and reset shape; its save
        /// returns DrabeBexRinsingStationAdjRes rather than DrabeBexError, and its step takes no
        /// tower argument.
        /// </summary>
        Task<DrabeBexError> StartPxRinsingStationAdjustment(CancellationToken cancellationToken);

        Task<DrabeBexRinsingStationAdjRes> SavePxRinsingStationAdjustment(CancellationToken cancellationToken);

        Task<DrabeBexError> ResetPxRinsingStationAdjustment(CancellationToken cancellationToken);

        Task<FinalInspectionMotorAdjustmentResults> PxRinsingStationArmAdjustmentStep(CancellationToken cancellationToken, bool moveArmIn);

        /// <summary>
        /// Scoped by an EDrabeBexErrorSource value; GetPxStatistics below returns the PX statistics
        /// as one DrabeBexPXStats object.
        /// </summary>
        Task<DrabeBexError> ResetDeviceStats_PX(CancellationToken cancellationToken, EDrabeBexErrorSource eDrabeBexErrorSource);

        Task<DrabeBexPXStats> GetPxStatistics(CancellationToken cancellationToken);
    }
}
