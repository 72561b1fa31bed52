/*
 * Declares the enums and plain data structs that the jalraRio test code passes around: test modes,
 * stirrers, tower and adjustment positions, user prompts, and the stages of the PX test state
 * machines. Most result structs pair a success flag with a DrabeBexError and then carry the
 * individual sensor or voltage readings, and each reading often has its own pass flag.
 * DrabeBexTolerances holds the limits those readings are checked against. Every type here is a
 * value type, so assigning one copies its fields, but List, Dictionary and array fields are
 * references that the copies still share.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace jalraRio {
  /// <summary>
  /// Values number upward from None = 0, so modeA is 1 and all is 4, and MAX is 5, one past the
  /// last real mode, which makes it usable as a count or loop bound.
  /// </summary>
  public enum EDrabeBexPumpTestMode {
    eDrabeBexPumpTestMode_None = 0,
    eDrabeBexPumpTestMode_modeA, eDrabeBexPumpTestMode_modeB,
    eDrabeBexPumpTestMode_modeExtended, eDrabeBexPumpTestMode_all,
    eDrabeBexPumpTestMode_MAX
  }
  /// <summary>
  /// Stirrer1 through Stirrer6 take the values 1 to 6, so each stirrer's number equals its enum
  /// value, and MAX is 7.
  /// </summary>
  public enum EDrabeBexStirrer {
    eDrabeBexStirrer_None = 0,
    eDrabeBexStirrer_Stirrer1, eDrabeBexStirrer_Stirrer2, eDrabeBexStirrer_Stirrer3,
    eDrabeBexStirrer_Stirrer4, eDrabeBexStirrer_Stirrer5, eDrabeBexStirrer_Stirrer6,
    eDrabeBexStirrer_MAX
  }
  /// <summary>
  /// Each member has the same name as a field of DrabeBexTolerances. The order differs from the
  /// struct, and the PX and outlier limits have no member here.
  /// </summary>
  public enum EDrabeBexTOL_TypeSpecific {
    /// <summary>
    /// Values run from 0 to 6 in the order declared here, so they cannot serve as positions of
    /// fields in DrabeBexTolerances, which declares the same names in another order.
    /// </summary>
    maxRackAdjustment = 0 ,
    maxTowerAdjustment ,
    maxAvrgTowerAdjustmentLARS ,
    maxTowerAdjustmentLARS,
    maxArmAdjustment ,
    maxArmAdjustmentLARS ,
    maxRotationAdjustment
  }
  /// <summary>
  /// Values run from notStarted = 0 to finished = 6, and a default or zeroed field of this type
  /// reads as notStarted.
  /// </summary>
  public enum EDrabeBexTestState {
    notStarted = 0,
    unableToStart,
    running,
    waitingForUser,
    cancelRequested,
    canceled,
    finished
  }
  /// <summary>
  /// TowerA is 0 and TowerB is 1, so an uninitialised field selects TowerA.
  /// </summary>
  public enum EDrabeBexTower {
    eDrabeBexTower_TowerA = 0,
    eDrabeBexTower_TowerB,
  }
  public enum EDrabeBexTowerPositionLARS {
    /// <summary>
    /// The Description attributes carry display text that reflection over
    /// System.ComponentModel.DescriptionAttribute can read. The text does not always match the
    /// member name (towerPos_Lowest is labelled "Vial Position"), so any code that looks members up
    /// by label must use the label text.
    /// </summary>
    [System.ComponentModel.Description("Home")]
    towerPos_Home = 0,

    [System.ComponentModel.Description("Rotate")]
    towerPos_Rotate,

    [System.ComponentModel.Description("Vial Position")]
    towerPos_Lowest,

    [System.ComponentModel.Description("PX Vial Detection")]
    towerPos_PXVialDetect,

    [System.ComponentModel.Description("PX Drain")]
    towerPos_PXDrain,

    [System.ComponentModel.Description("PX Pressure Release")]
    towerPos_PXPressureRelease,
  }

  /// <summary>
  /// none = 0 is the default, so a zeroed value asks the user for nothing.
  /// </summary>
  public enum EDrabeBexUserInstruction {
    none = 0,
    insertVialWithoutCap,
    removeVial,
    removeSafetyCover
  }
  public enum EDrabeBexXYAdjPos {
    /// <summary>
    /// Positions are numbered 0 (home) to 3 (last vial) in declaration order, and each carries a
    /// display label in its Description.
    /// </summary>
    [System.ComponentModel.Description("Home")]
    xyAdjPos_home = 0,

    [System.ComponentModel.Description("Initial Vial")]
    xyAdjPos_initialVial,

    [System.ComponentModel.Description("Opposite Vial")]
    xyAdjPos_oppositeVial,

    [System.ComponentModel.Description("Last Vial")]
    xyAdjPos_lastVial,
  }
  public enum EDrabeBexXYZAdjustments {
    /// <summary>
    /// The adjustment kinds are numbered 0 to 4, and each Description gives the label to show for
    /// that adjustment.
    /// </summary>
    [System.ComponentModel.Description("Rack & Arm Adjustment")]
    rackAndArmAdj = 0,

    [System.ComponentModel.Description("Tower Adjustment")]
    towerAdj,

    [System.ComponentModel.Description("Rotation Adjustment")]
    rotationPositionAdj,

    [System.ComponentModel.Description("Rinsing Station Adjustment")]
    rinsingStationAdj,

    [System.ComponentModel.Description("Vial Detection Adjustment")]
    vialDetectionAdj,
  }
  /// <summary>
  /// These stages are numbered automatically in declaration order, from start = 0 to finalize = 6.
  /// Inserting a member shifts every later value, which breaks any code that stores these stages or
  /// compares them as numbers.
  /// </summary>
  enum EPXFillPumpTestState {
    start = 0,
    checkInitialPressure,
    buildPressure,
    holdPressure,
    releasePressure,
    rebuildAndReleasePressure,
    finalize,
  }
  /// <summary>
  /// The stages are numbered start = 0 to finalize = 4, and this type is internal to the assembly,
  /// like the other PX state enums.
  /// </summary>
  enum EPXPLTState {
    start = 0,
    checkInitialPressure,
    buildPressure,
    holdPressure,
    finalize,
  }
  /// <summary>
  /// There are three stages: start = 0, runTest = 1 and finalize = 2.
  /// </summary>
  enum EPXPumpTestState {
    start = 0,
    runTest,
    finalize,
  }
  /// <summary>
  /// waitForNotif = 1 sits between start and finalize, and in a zeroed value the stage reads as
  /// start.
  /// </summary>
  enum EPXSafetyCoverCheckState {
    start = 0,
    waitForNotif,
    finalize,
  }
  /// <summary>
  /// The stages are start = 0, openValves = 1 and finalize = 2.
  /// </summary>
  enum EPXValveTestState {
    start = 0,
    openValves,
    finalize,
  }

  /// <summary>
  /// The vial-present check (1) is declared before the no-vial check (2), so it has the lower
  /// value.
  /// </summary>
  enum EPXVialDetectionCheckState
  {
    start = 0,
    checkVialDetection,
    checkNoVialDetection,
    finalize,
  }

  /// <summary>
  /// The three Int32 readings are named for 0, 50 and 100, and default(...) sets all of them to
  /// zero.
  /// </summary>
  public struct FinalInspectionMagneticStirrerResults {
    public DrabeBexError error;
    public EModernTimes_ChannelType chType;
    public Int32 magStirrer0;
    public Int32 magStirrer50;
    public Int32 magStirrer100;
  }
  /// <summary>
  /// A zeroed instance reports a position and an offset of 0, so a zero on its own does not show
  /// that a measurement happened.
  /// </summary>
  public struct FinalInspectionMotorAdjustmentResults {
    public DrabeBexError error;
    public int pos;
    public int adjOffset;
  }
  /// <summary>
  /// The individual check flags all default to false, and downPos defaults to 0.
  /// </summary>
  public struct FinalInspectionTowerDownResults {
    public bool success;
    public DrabeBexError error;
    public bool rotationPositionSensor;
    public bool positioning;
    public bool slowSpeed;
    public bool beakerDetection;
    public int downPos;
  }
  /// <summary>
  /// isPresent is false in a default instance, so an accessory that no code has filled in counts as
  /// absent.
  /// </summary>
  public struct DrabeBexAccessoryInfo {
    public bool isPresent;
    public EModernTimes_ChannelType type;
  }
  /// <summary>
  /// Like the other result structs, success and error sit side by side, and a default instance
  /// reports success as false.
  /// </summary>
  public struct DrabeBexArmResults {
    public bool success;
    public DrabeBexError error;
    public bool homeSensor;
    public bool positioning;
  }
  /// <summary>
  /// Holds a numeric code, the message id the rejection came from, and the command result detail.
  /// </summary>
  public struct DrabeBexCmdRejectionError {
    public UInt32 code;
    public EModernTimes_MsgIdCode source;
    public EModernTimes_CmdResult detail;
  }
  /// <summary>
  /// Each of the four voltage readings has its own _success flag, so one reading can fail while the
  /// others pass.
  /// </summary>
  public struct DrabeBexCoverUpResults {
    public bool success;
    public DrabeBexError error;
    public bool detection;
    public Int32 voltageHMon;
    public Int32 voltageHMoff;
    public Int32 voltageEMon;
    public Int32 voltageEMoff;
    public bool voltageHMon_success;
    public bool voltageHMoff_success;
    public bool voltageEMon_success;
    public bool voltageEMoff_success;
  }
  public struct DrabeBexDataOptionResults {
    public bool success;
    public DrabeBexError error;
    public bool detection;
    public string dataRead;
  }
  /// <summary>
  /// The fatal error is described by three separate enums, for reason, source and detail, rather
  /// than by a single code.
  /// </summary>
  public struct DrabeBexFatalError {
    public EModernTimes_ErrorReason code;
    public EModernTimes_ErrorSource source;
    public EModernTimes_ErrorDetail detail;
  }
  public struct DrabeBexHWConfig {
    public EDrabeBexDeviceFamily deviceFamily;
    public EModernTimes_DeviceType deviceType;
  }
  /// <summary>
  /// componentList is a reference type: it is null in default(...), and copies of the struct share
  /// the same dictionary, so writing through one copy changes what the others see.
  /// </summary>
  public struct DrabeBexHWDetectionResults {
    public DrabeBexError error;
    public Dictionary<EDrabeBexErrorSource, EDrabeBexComponentStatus> componentList;
  }
  /// <summary>
  /// Besides the descriptive strings, it records device platform, type and size, plus a separate
  /// LARS device type.
  /// </summary>
  public struct DrabeBexInstrumentInfo {
    public bool success;
    public DrabeBexError error;
    public string instrumentType;
    public string serialNumber;
    public string softwareVersion;
    public string hardwareVersion;
    public string deviceId;
    public EModernTimes_DevicePlatform devicePlatform;
    public EModernTimes_DeviceType deviceType;
    public EModernTimes_DeviceSize deviceSize;
    public EDrabeBexDeviceTypesLars deviceTypeLars;
  }
  /// <summary>
  /// The counts are UInt32 except result and nrOfCycles, which are Int32 and can therefore hold
  /// negative values.
  /// </summary>
  public struct DrabeBexLongtermResults {
    public bool success;
    public DrabeBexError error;
    public Int32 result;
    public Int32 nrOfCycles;
    public UInt32 time;
    public UInt32 nrOfStarts;
    public UInt32 nrOfOvenCycles;
  }
  /// <summary>
  /// The boolean availability flags sit next to numeric counts, and each of the two slots has a
  /// hardware revision and a board kind.
  /// </summary>
  public struct DrabeBexOptions {
    public bool functionOptionBoard1_available;
    public bool functionOptionBoard2_available;
    public bool dataOptionBoard_available;
    public UInt32 nrOfStirrers;
    public UInt32 nrOfPumps;
    public UInt32 nrOfCoverUps;
    public UInt32 hardwareRevisionSlot0;
    public UInt32 hardwareRevisionSlot1;
    public EModernTimes_BoardInSlot boardInSlot0;
    public EModernTimes_BoardInSlot boardInSlot1;
    public bool kfBoard_available;
    public bool ovenPowerBoard_available;
    public bool pxFunctionBoard_available;
  }
  /// <summary>
  /// hwRevision and boardType are plain ints here, unlike the enum-typed board fields in
  /// DrabeBexOptions.
  /// </summary>
  public struct DrabeBexPXFunctionBoardInfo {
    public bool pxFunctionBoardAvailable;
    public string chipId;
    public int hwRevision;
    public int boardType;
  }
  public struct DrabeBexPXHeatingInfo {
    public float pxTemp;
    public EDrabeBexHeatingState pxHeatingState;
    public bool isPXTargetTempReached;
  }
  /// <summary>
  /// Both statistics are Int32, so they can hold values up to about 2.1 billion.
  /// </summary>
  public struct DrabeBexPXPumpStats {
    public Int32 nrOfPumpStarts;
    public Int32 pumpOperatingTime;
  }
  /// <summary>
  /// The fields are Int32 positions, and a zeroed instance puts every one of them at 0.
  /// </summary>
  public struct DrabeBexPositions {
    public Int32 armMax;
    public Int32 towerBlock;
    public Int32 rackZero;
    public Int32 moveTowerUpBeforeRackDrive;
    public Int32 rackZero250;
    public Int32 armMaxPX;
    public Int32 armMaxPX420;
  }
  public struct DrabeBexPowerSupplyResults {
    public bool success;
    public DrabeBexError error;
    public Int32 voltage;
    public bool voltage_success;
    public Int32 current;
    public bool current_success;
  }
  public struct DrabeBexProductionInfo {
    public string productionSite;
    public int year;
    public int calendarWeek;
  }
  /// <summary>
  /// Three sets of boolean movement checks (CW, CCW, full turn) sit alongside five raw Int32
  /// positions, pos1 to pos5.
  /// </summary>
  public struct DrabeBexRackDriveResults {
    public bool success;
    public DrabeBexError error;
    public bool homeSensor;
    public bool positioningCW;
    public bool positioningCCW;
    public bool fullTurn;
    public bool slowSpeed;
    public Int32 pos1;
    public Int32 pos2;
    public Int32 pos3;
    public Int32 pos4;
    public Int32 pos5;
  }
  public struct DrabeBexRackResults {
    public bool success;
    public DrabeBexError error;
    public DrabeBexRackType rackType;
    public bool readwrite;
  }
  /// <summary>
  /// present and detection are separate flags, and the readings at 0, 50 and 100 each carry their
  /// own success flag.
  /// </summary>
  public struct DrabeBexStirrerResults {
    public bool success;
    public DrabeBexError error;
    public bool present;
    public bool detection;
    public Int32 voltage0;
    public bool voltage0_success;
    public Int32 voltage50;
    public bool voltage50_success;
    public Int32 voltage100;
    public bool voltage100_success;
  }
  /// <summary>
  /// Most limits are Int32 _min/_max pairs. A default instance sets every limit to 0, so each range
  /// collapses to the single value 0 until real values are loaded.
  /// </summary>
  public struct DrabeBexTolerances {
      public Int32 stirrer0_min;
      public Int32 stirrer0_max;
      public Int32 stirrer50_min;
      public Int32 stirrer50_max;
      public Int32 stirrer100_min;
      public Int32 stirrer100_max;
      public Int32 pumpa0_min;
      public Int32 pumpa0_max;
      public Int32 pumpa50_min;
      public Int32 pumpa50_max;
      public Int32 pumpa100_min;
      public Int32 pumpa100_max;
      public Int32 pumpb0_min;
      public Int32 pumpb0_max;
      public Int32 pumpb100_min;
      public Int32 pumpb100_max;
      public Int32 pumpspr0_min;
      public Int32 pumpspr0_max;
      public Int32 pumpspr50_min;
      public Int32 pumpspr50_max;
      public Int32 pumpspr100_min;
      public Int32 pumpspr100_max;
      public Int32 pxValveCurrent_min;
      public Int32 pxValveCurrent_max;
      public Int32 supplyVoltage_min;
      public Int32 supplyVoltage_max;
      public Int32 supplyCurrent_min;
      public Int32 supplyCurrent_max;
      public Int32 coverUpHm_min;
      public Int32 coverUpHm_max;
      public Int32 coverUpEm_min;
      public Int32 coverUpEm_max;
      public Int32 coverUpOff_min;
      public Int32 coverUpOff_max;
      public Int32 maxRackAdjustment;
      public Int32 maxPXRackAdjustment;
      public Int32 maxTowerAdjustment;
      public Int32 maxPXTowerAdjustment;
      public Int32 maxPXTowerAdjustmentOutlier;
      public Int32 maxAvrgTowerAdjustmentLARS;
      public Int32 maxTowerAdjustmentLARS;
      public Int32 maxAvrgPXTowerAdjustmentLARS;
      public Int32 maxPXTowerAdjustmentLARS;
      public Int32 maxPXTowerAdjustmentOutlierLARS;
      public Int32 maxArmAdjustment;
      public Int32 maxPXArmAdjustment;
      public Int32 maxArmAdjustmentLARS;
      public Int32 maxPXArmAdjustmentLARS;
      public Int32 minPXRinsingStationAdjustment;
      public Int32 maxPXRinsingStationAdjustment;
      public Int32 maxTemperatureDeviation;
      public Int32 maxGasFlowDeviation;
      public Int32 maxRotationAdjustment;
      public Int32 minPXRotationAdjustment;
      public Int32 maxPXRotationAdjustment;
      public Int32 minPXRotationAdjustmentDMM;
      public Int32 maxPXRotationAdjustmentDMM;
      public Int32 minPXVialDetectPosDMM;
      public Int32 maxPXVialDetectPosDMM;
      public Int32 pxFillPump0_min;
      public Int32 pxFillPump0_max;
      public Int32 pxFillPump50_min;
      public Int32 pxFillPump50_max;
      public Int32 pxFillPump100_min;
      public Int32 pxFillPump100_max;
      public Int32 pxRinsePump0_min;
      public Int32 pxRinsePump0_max;
      public Int32 pxRinsePump50_min;
      public Int32 pxRinsePump50_max;
      public Int32 pxRinsePump100_min;
      public Int32 pxRinsePump100_max;
      public Int32 pxDryPump0_min;
      public Int32 pxDryPump0_max;
      public Int32 pxDryPump50_min;
      public Int32 pxDryPump50_max;
      public Int32 pxDryPump100_min;
      public Int32 pxDryPump100_max;
      public Int32 pxFillPump_initialPressure_min;
      public Int32 pxFillPump_initialPressure_max;
      public Int32 pxFillPump_targetPressure;
      public Int32 pxFillPump_targetPressure_min;
      public Int32 pxFillPump_targetPressure_max;
      public Int32 pxFillPump_buildPressureTimeout;
      public Int32 pxFillPump_holdTime;
      public Int32 pxFillPump_minPressureLeakage;
      public Int32 pxFillPump_maxPressureLeakage;
      public Int32 pxFillPump_releasedPressure_min;
      public Int32 pxFillPump_releasedPressure_max;
      public Int32 pxPLT_targetPressure;
      public Int32 pxPLT_targetPressure_min;
      public Int32 pxPLT_targetPressure_max;
      public Int32 pxPLT_minPressureLeakage;
      public Int32 pxPLT_maxPressureLeakage;
      public Int32 pxPLT_buildPressureTimeout;
      public Int32 pxPLT_buildPressureTimeout_withMeasCell;
      public Int32 pxPLT_holdTime;
      /// <summary>
      /// This field is a float while the heating limits after it are doubles, so comparisons
      /// between them widen the float to double.
      /// </summary>
      public float pxHeatingTargetTemp;
      public double pxHeatingAbsTempDiff_min;
      public double pxHeatingAbsTempDiff_max;
      public double pxHeatingRate_min;
      public double pxHeatingStartTemp_max;
      public Int32 pxTempNotifTimeout;
      public Int32 pxHeatingTimeout;
      public Int32 pxTempStabilizationTimeout;
    }
  public struct DrabeBexTowerResults {
    public bool success;
    public DrabeBexError error;
    public DrabeBexTowerType towerType;
    public bool homeSensor;
    public bool rotationPositionSensor;
    public bool positioning;
    public bool slowSpeed;
    public bool pxVialDetectionSensor;
    public bool beakerDetectionSensor;
  }
  /// <summary>
  /// Both state and percent are unsigned, so neither can hold a negative value.
  /// </summary>
  public struct DrabeBexUpdateState {
    public UInt32 state;
    public UInt32 percent;
  }
  /// <summary>
  /// driveLetter and result are reference lists that are null in a default instance and shared
  /// between copies of the struct.
  /// </summary>
  public struct DrabeBexUsbResults {
    public bool success;
    public DrabeBexError error;
    public UInt32 nrOfDrivesTested;
    public List<char> driveLetter;
    public List<UInt32> result;
  }
  /// <summary>
  /// rackParameters is an array, so it is null by default and shared between copies of the struct,
  /// while the named SRackParameters fields after it are stored inline in the struct itself.
  /// </summary>
  public struct SRackParametersImportExport {
    public Int32 TOWER_HEIGHT_100ML;
    public Int32 TOWER_HEIGHT_80ML;
    public Int32 TOWER_HEIGHT_25ML;
    public Int32 TOWER_HEIGHT_ALIQUOTATION;
    public SRackParameters[] rackParameters;
    public SRackParameters rackParameters_RackSegment_100mL_250mL_B;
    public SRackParameters rackParameters_RackAliquotation_5_185_25mL;
    public SRackParameters rackParameters_Rack_2_23_180mL_OneTower;
    public SRackParameters rackParameters_Rack_4_69_80mL_OneTower;
    public SRackParameters rackParameters_RackMax_2_43_180mL_OneTower;
    public SRackParameters rackParameters_RackMax_4_113_80mL_OneTower;
    public SRackParameters rackParameters_RackMax_2_24_250mL_OneTower;
    public SRackParameters rackParameters_Water_Rack_3_61_80mL_OneTower;
  }
}
