/// <summary>
/// Declares the integer-backed enumerations used to name adjustment slots, installed options, arm
/// positions, beaker stations, slot board types, output channels, channel activities, channel
/// states and channel types. Every member has an explicit number except the last member of
/// EModernTimes_Channel, so moving lines does not change values, but renumbering does.
/// </summary>
public enum EModernTimes_AdjustmentIndex
{
    eModernTimesAdjustmentIndex_X = 0,
    eModernTimesAdjustmentIndex_Y1 = 1,
    eModernTimesAdjustmentIndex_Z1 = 2,
    eModernTimesAdjustmentIndex_Y2 = 3,
    eModernTimesAdjustmentIndex_Z2 = 4,
    /// <summary>
    /// Values jump from 5 to 100 and then to 200 and up, so they are identifiers, not dense array
    /// indices.
    /// </summary>
    eModernTimesAdjustmentIndex_Rack_0 = 5,
    eModernTimesAdjustmentIndex_RackCenter = 100,
    eModernTimesAdjustmentIndex_RotationKF_TowerA = 200,
    eModernTimesAdjustmentIndex_KF_GasFlowFactor = 201,
    eModernTimesAdjustmentIndex_KF_GasFlowOffset = 202,
    eModernTimesAdjustmentIndex_KF_RackReturnStep = 203,

    /// <summary>
    /// The PX entries continue the 2xx sequence straight after the KF entries, ending at 208.
    /// </summary>
    eModernTimesAdjustmentIndex_PX_Y_WasteOffset = 204,
    eModernTimesAdjustmentIndex_PX_Z_RotatePosDMM = 205,
    eModernTimesAdjustmentIndex_PX_Z_RotateOffsetSteps = 206,
    eModernTimesAdjustmentIndex_PX_Z_VialDetectDMM = 207,
    eModernTimesAdjustmentIndex_PX_Z_VialDetectOffsetDMM = 208
}

public enum EModernTimes_AvailableOption
{
    /// <summary>
    /// Each value is a single bit, so options combine with | into one mask. For example, Rack,
    /// TowerA and TowerB give 0x07. There is no Flags attribute, so such a combination prints as
    /// its number.
    /// </summary>
    eModernTimesAvailable_Rack = 0x01,
    eModernTimesAvailable_TowerA = 0x02,
    eModernTimesAvailable_TowerB = 0x04,
    eModernTimesAvailable_FunctionOptionBoard = 0x08,
    eModernTimesAvailable_DataOptionBoard = 0x10,
    eModernTimesAvailable_KF_FunctionBoard = 0x20,
    eModernTimesAvailable_KF_OvenPowerBoard = 0x40,
    eModernTimesAvailable_PX_FunctionBoard = 0x80
}

public enum EModernTimes_ArmPositionId
{
    eModernTimes_ArmPositionUndefined = 0,
    eModernTimes_ArmPositionPX_Home = 1,
    eModernTimes_ArmPositionPX_Vial = 2,
    eModernTimes_ArmPositionPX_Waste = 3,
    eModernTimes_ArmPositionPX_Init = 4,
    /// <summary>
    /// NOF counts the positions 0 to 4, Undefined included, so it can size an array indexed by
    /// position id.
    /// </summary>
    eModernTimes_NOF_ARM_POSITIONS = 5
}

public enum EModernTimes_BeakerStationId
{
    eModernTimes_TowerA = 0,
    eModernTimes_TowerB = 1,
    eModernTimes_Barcode_A = 2,
    eModernTimes_Barcode_B = 3,
    eModernTimes_CoverUp = 4,
    eModernTimes_RFID_A = 5,
    eModernTimes_RFID_B = 6,
    /// <summary>
    /// The count of 7 covers stations 0 to 6 and can size a per-station array.
    /// </summary>
    eModernTimes_NOF_BEAKER_STATIONS = 7
}

public enum EModernTimes_BoardInSlot
{
    /// <summary>
    /// These are plain codes rather than bits, so a slot takes exactly one of them.
    /// </summary>
    eModernTimesBoardInSlot_Empty = 0x00,
    eModernTimesBoardInSlot_Function = 0x01,
    eModernTimesBoardInSlot_Data = 0x02,
    eModernTimesBoardInSlot_KF = 0x03,
    eModernTimesBoardInSlot_Pressure = 0x04
}

public enum EModernTimes_Channel
{
    eModernTimes_ChannelNone = 0,

    /********* peristaltic pumps: *********/
    eModernTimes_ChannelPump1a = 1,
    /// <summary>
    /// Pumps come in a/b pairs, so pump n has a = 2n-1 and b = 2n, for example Pump3a = 5 and
    /// Pump3b = 6.
    /// </summary>
    eModernTimes_ChannelPump1b = 2,
    eModernTimes_ChannelPump2a = 3,
    eModernTimes_ChannelPump2b = 4,
    eModernTimes_ChannelPump3a = 5,
    eModernTimes_ChannelPump3b = 6,
    eModernTimes_ChannelPump4a = 7,
    eModernTimes_ChannelPump4b = 8,
    eModernTimes_ChannelPump5a = 9,
    eModernTimes_ChannelPump5b = 10,
    eModernTimes_ChannelPump6a = 11,
    eModernTimes_ChannelPump6b = 12,

    /********* magnetic stirrer: **********/
    eModernTimes_ChannelStirrer1 = 16,
    /// <summary>
    /// Stirrer n is 15 + n, for example Stirrer4 = 19. Values 13 to 15 are left unassigned.
    /// </summary>
    eModernTimes_ChannelStirrer2 = 17,
    eModernTimes_ChannelStirrer3 = 18,
    eModernTimes_ChannelStirrer4 = 19,
    eModernTimes_ChannelStirrer5 = 20,
    eModernTimes_ChannelStirrer6 = 21,

    /********* LEDS and Buzzer: **********/
    eModernTimes_ChannelLedYellowTowerA = 22,
    eModernTimes_ChannelLedYellowTowerB = 23,
    eModernTimes_ChannelLedGreenTowerA = 24,
    eModernTimes_ChannelLedRedTowerA = 25,
    eModernTimes_ChannelLedGreenTowerB = 26,
    eModernTimes_ChannelLedRedTowerB = 27,
    eModernTimes_ChannelBuzzerTowerA = 28,
    eModernTimes_ChannelBuzzerTowerB = 29,

    /***** Cover, RFID and barcode:  *******/
    eModernTimes_ChannelCoverUp = 31,  // for backward compatibility
    eModernTimes_ChannelCoverUp1 = 32, // in case of multiple covers
    eModernTimes_ChannelCoverUp2 = 33,
    eModernTimes_ChannelCoverUp3 = 34,
    eModernTimes_ChannelCoverUp4 = 35,
    eModernTimes_ChannelCoverUp5 = 36,
    /// <summary>
    /// Values 37 to 39 and 44 to 49 are unassigned.
    /// </summary>
    eModernTimes_ChannelRFID1 = 40,
    eModernTimes_ChannelRFID2 = 41,
    eModernTimes_ChannelBarcode1 = 42,
    eModernTimes_ChannelBarcode2 = 43,
    /********** Overall LEDs: ************/
    eModernTimes_ChannelLedGreen = 50,
    eModernTimes_ChannelLedRed = 51,
    eModernTimes_ChannelLedYellow = 52,
    eModernTimes_ChannelLedGreenBlinking = 53,
    eModernTimes_ChannelLedRedBlinking = 54,
    eModernTimes_ChannelLedYellowBlinking = 55,
    eModernTimes_ChannelLedGreenBreathing = 56,
    /**** KF Oven Function board : *********/
    eModernTimes_ChannelKF_OvenFanLevel = 59,
    eModernTimes_ChannelKF_OvenFanTest = 60,
    eModernTimes_ChannelKF_AirPump1 = 61,
    eModernTimes_ChannelKF_AirPump2 = 62,
    eModernTimes_ChannelKF_StopValve1 = 63,
    eModernTimes_ChannelKF_StopValve2 = 64,
    eModernTimes_ChannelKF_HeatingTube1 = 65,
    eModernTimes_ChannelKF_HeatingTube2 = 66,
    /*********** X-Axis: *************/
    eModernTimes_ChannelValve1 = 70,
    eModernTimes_ChannelValve2 = 71,
    eModernTimes_ChannelValve3 = 72,
    eModernTimes_ChannelValve4 = 73,
    eModernTimes_ChannelValve5 = 74,
    eModernTimes_ChannelValve6 = 75,
    eModernTimes_ChannelValve7 = 76,
    eModernTimes_ChannelValve8 = 77,
    /*********** Y-Axis: *************/
    eModernTimes_ChannelValveFilling = 90,
    eModernTimes_ChannelValveMeasuring = 91,
    eModernTimes_ChannelValvePressure = 92,
    eModernTimes_ChannelValveRinseDry = 93,
    eModernTimes_ChannelValveRecoveryToVial = 94,
    eModernTimes_ChannelValveRinse1 = 95,
    eModernTimes_ChannelValveRinse2 = 96,
    eModernTimes_ChannelValveRinse3 = 97,
    eModernTimes_ChannelValveRinse1Air = 98,
    eModernTimes_ChannelValveRinse2Air = 99,
    eModernTimes_ChannelValveRinse3Air = 100,
    eModernTimes_ChannelValveDryWaste = 101,
    eModernTimes_ChannelValveDry = 102,

    /****** Logical sequences : *******/
    eModernTimes_ChannelValveSequenceRinse1 = 120,	// command activity and registration only
    eModernTimes_ChannelValveSequenceRinse2 = 121,	// command activity and registration only
    eModernTimes_ChannelValveSequenceRinse3 = 122,	// command activity and registration only
    eModernTimes_ChannelValveSequenceDry = 123,		// command activity and registration only
    eModernTimes_ChannelValveSequenceDrainVial = 124, // command activity and registration only
    eModernTimes_ChannelValveSequenceDrainWaste = 125, // command activity only, registration is derived from SequenceDrainVial activities
    eModernTimes_ChannelValveSequenceFill = 126,		// command activity and registration only
    eModernTimes_ChannelValveSequencePressureRelease = 127,	// command activity and registration only

    /********* PX module *******/
    eModernTimes_ChannelPX_Pump = 128,        // pump to transfer liquid into and from PX measuring cell 
    eModernTimes_ChannelPX_Purge = 129,       // value to purge the internal tubing
    eModernTimes_ChannelPX_PurgeLiquid = 130, // value to purge the internal tubing with liquid
    eModernTimes_ChannelPX_PurgeAir = 131,    // value to purge the internal tubing with air

    /****** Logical sequences : *******/
    eModernTimes_ChannelValveSequenceRinse = 132,   // command activity and registration only
    eModernTimes_ChannelPressureSensor = 133,// command activity and registration only
    eModernTimes_ChannelMotionSensor = 134,	// command activity and registration only
    eModernTimes_ChannelValveSequenceLeakTest = 135,   // command activity and registration only
    eModernTimes_ChannelLK1 = 136,
    eModernTimes_ChannelLK2 = 137,
    eModernTimes_ChannelTestbox = 138,
    eModernTimes_ChannelLaser = 139,
    eModernTimes_ChannelRotationPosSensor = 140,
    eModernTimes_ChannelRackSensorDriverBoard = 141,
    eModernTimes_ChannelRackSensorDriverBoardEeprom = 142,

    /// <summary>
    /// It has no explicit value, so it is 143, one past the highest channel. Because channel
    /// numbers are sparse, it is not the count of defined channels, but an array of this size can
    /// be indexed by any channel value.
    /// </summary>
    eModernTimes_ChannelNOF_CHANNELS
}

public enum EModernTimes_ChannelActivityId
{
    eModernTimes_ChannelActivityPrepare = 0,
    eModernTimes_ChannelActivityFinalize = 1,
    eModernTimes_ChannelActivityBefore = 2,
    eModernTimes_ChannelActivityAfter = 3,
    eModernTimes_ChannelActivitySuspend = 4,
    eModernTimes_ChannelActivityResume = 5,
    eModernTimes_ChannelActivityStop = 6,
    /// <summary>
    /// Max is 7, one past the last activity, so it can size a per-activity table.
    /// </summary>
    eModernTimes_ChannelActivityMax = 7
}

public enum EModernTimes_ChannelState
{
    /// <summary>
    /// Error is 0, so a default-initialised state reads as Error rather than Off.
    /// </summary>
    eModernTimes_ChannelStateError = 0,
    eModernTimes_ChannelStateOff = 1,
    eModernTimes_ChannelStateOn = 2
}

public enum EModernTimes_ChannelType
{
    /// <summary>
    /// Unknown is 0 and None is 256. These are distinct values, and None lies outside the 0 to 255
    /// range of a single byte.
    /// </summary>
    eModernTimes_ChannelTypeUnknown = 0,
    eModernTimes_ChannelTypeMagneticStirrer = 1,
    eModernTimes_ChannelTypeSPR200 = 2,
    eGalileo_ChannelTypeFillPallMini = 3,
    eGalileo_ChannelTypeLampPowerOutput = 4,
    eModernTimes_ChannelTypeKF_StopValve = 5,
    eModernTimes_ChannelTypeKF_AirPump = 6,
    eModernTimes_ChannelTypeKF_HeatingTube = 7,
    eModernTimes_ChannelTypeSimple = 8,
    eCoulometerboard_ChannelTypeGeneratorCell = 32,
    eModernTimes_ChannelTypeLongTermTestDongle = 250,
    eModernTimes_ChannelTypeNone = 256
}
