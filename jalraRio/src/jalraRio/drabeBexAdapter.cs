/*
 * Declares the shared codes and record types for the device adapter layer: unit states, titration
 * heads, simulation tests, a large sensor and actor test enum, tower type and orientation, two
 * special beaker numbers, and two structs of float readings. Nothing here has behaviour, so the
 * meaning lies in the numeric values. Many of those values are implicit, which means member order
 * decides them. The sensor test enum is split into blocks whose first values are pinned at 200,
 * 300, 400, 500 and 600, so each block counts up on its own.
 */
using System;
using DeviceAdapter;

/// <summary>
/// NotAvailable through UninitilizedIdle count up implicitly from 0, so Ready is 3 and
/// UninitilizedIdle is 8. Moving and Service are pinned at 11 and 12, so 9 and 10 have no member,
/// and a cast from either gives an unnamed state.
/// </summary>
public enum EModernTimes_State
{
    NotAvailable,           // unit not available

    Uninitilized,           // unit is uninitilized, all motor coils are reset
    Initilizing,            // initilization process running
    Ready,                  // unit is ready for processing

    Error,                  // unit came in an error state, unit needs reset
    UnrecoverableError,     // unit came in an unrecoverable error state, unit needs reset
    PowerOff,               // unit is not powered

    FirmwareUpdate,         // update of the embedded firmware running

    /// <summary>
    /// UninitilizedIdle is the last implicit member at 8. A member inserted above it moves it, but
    /// cannot move Moving or Service.
    /// </summary>
    UninitilizedIdle,
    Moving = 11,            // Moving to X-position, Y-position, Z-position
    Service = 12
}

/// <summary>
/// Every head has an explicit value from 0 to 3, so reordering the members changes no number.
/// </summary>
public enum EModernTimes_TitrationHead
{
    eModernTimesTitrationHead_Standard = 0,
    eModernTimesTitrationHead_Aliquotation = 1,
    eModernTimesTitrationHead_COD = 2,
    eModernTimesTitrationHead_NOF = 3,

} // eModernTimesTitrationHead

/// <summary>
/// Enumeration ModernTimesSimulationTest
/// ============================================================================
/// 
/// Interface on the test Enumeration
/// </summary>
public enum EModernTimes_SimulationTest
{
    eModernTimesSimulationTest_SetRackType = 0,
    /// <summary>
    /// The two reserve entries keep 1 and 2 taken, so the later tests stay at 3 to 7 whatever
    /// happens to these names.
    /// </summary>
    eModernTimesSimulationTest_Reserve1 = 1,
    eModernTimesSimulationTest_Reserve2 = 2,
    eModernTimesSimulationTest_TogglePnPDetection = 3,
    eModernTimesSimulationTest_LongtermTest = 4,
    eModernTimesSimulationTest_SPR200_ConversionForDERE = 5,
    eModernTimesSimulationTest_Test_KF_Watchdog = 6,

    eModernTimesSimulationTest_TemporaryTestDevice = 7,
} // eModernTimesSimulationTest

/// <summary>
/// Enumeration Test
/// ============================================================================
/// 
/// Interface on test Enumeration
/// </summary>
public enum EModernTimes_SensorStateTest
{
    #region GT Sensors
    /// <summary>
    /// No member up to KF_MAX has an explicit value, so they count from 0: RotationPositionTowerA
    /// is 0, MAX is 90 and KF_MAX is 145. Adding or removing any member in this stretch renumbers
    /// everything after it, up to PX_SENSOR_MIN, which is pinned at 200.
    /// </summary>
    RotationPositionTowerA,
    RotationPositionTowerB,
    BeakerDetectionTowerA,
    BeakerDetectionTowerB,

    HomeSensorX,
    HomeSensorY1,
    HomeSensorZ1,
    HomeSensorY2,
    HomeSensorZ2,

    PowerTaste,

    #endregion

    QEI,
    QEI_PHA,
    QEI_PHB,

    #region GT ADCs

    ADC_Voltage,
    ADC_Current,
    ADC_Temperature,
    ADC_EXB2,

    #endregion

    FunctionOptionRev0,
    FunctionOptionRev1,

    RS232_BRC1_DET,
    RS232_BRC2_DET,
    IOEXP_NDET_RFID1,
    IOEXP_NDET_RFID2,
    IOEXP_CTS1_IO,
    IOEXP_CTS2_IO,

    DataOptionRev0,
    DataOptionRev1,

    CTS1_RS232_EXB,
    #region GT IsAvailable_L6470

    IsAvailable_L6470_X,
    IsAvailable_L6470_Y1,
    IsAvailable_L6470_Z1,
    IsAvailable_L6470_Y2,
    IsAvailable_L6470_Z2,

    #endregion

    #region GT IsAvailable_PCA9575

    IsAvailable_PCA9575_X,
    IsAvailable_PCA9575_Y1,
    IsAvailable_PCA9575_Z1,
    IsAvailable_PCA9575_Y2,
    IsAvailable_PCA9575_Z2,

    #endregion

    #region GT GetMotorAdjustment

    GetMotorAdjustmentX,
    GetMotorAdjustmentY1,
    GetMotorAdjustmentZ1,
    GetMotorAdjustmentY2,
    GetMotorAdjustmentZ2,

    #endregion

    SmartSensY1,
    SmartSensY2,

    #region GT Longterm

    LongtermTest_Result,
    LongtermTest_NrOfCycles,
    LongtermTest_Time,
    OperatingHours,
    OperatingMin,
    OperatingSec,

    #endregion

    /// <summary>
    /// SENSOR_ACTOR_SEPARATOR is 51. It splits the first stretch into members 0 to 50 above it and
    /// 52 to 89 below it, ending at MAX.
    /// </summary>
    SENSOR_ACTOR_SEPARATOR,

    Sel_C1NC2,
    NSEL_EXB,

    CoverUp_EN_EM1,
    CoverUp_EN_EM2,
    CoverUp_EN_EM3,
    CoverUp_EN_EM4,

    CoverUp_EN_HM1,
    CoverUp_EN_HM2,
    CoverUp_EN_HM3,
    CoverUp_EN_HM4,

    CoverUp_24V_CU_EN,

    CoverUp_Sel1,
    CoverUp_Sel2,
    CoverUp_Sel3,
    CoverUp_Sel4,

    RS232_NEN_BCR1,
    RS232_NEN_BCR2,
    RS232_ON_NOFF,
    RS232_RX_NEN,
    IOEXP_NEN_RFID1,
    IOEXP_NEN_RFID2,
    IOEXP_NLED,
    ConfigEXBGpiosAsOutputs,
    SetEXBGpio1,
    SetEXBGpio2,

    RTS1_RS232_EXB,
    #region GT ResetL6470

    ResetL6470_X,
    ResetL6470_Y1,
    ResetL6470_Z1,
    ResetL6470_Y2,
    ResetL6470_Z2,

    #endregion

    StatusLedGreenA,
    StatusLedRedA,
    BuzzerA,
    StatusLedGreenB,
    StatusLedRedB,
    BuzzerB,

    SuppressHomeSensorError,

    /// <summary>
    /// MAX is 90, yet the pump, stirrer, cover-up, beaker position and LED timer members follow it
    /// as 91 to 120. Values above MAX therefore still name members of this enum.
    /// </summary>
    MAX,


    #region GT SENSOR Pump
    // ADC Pump for detecting fault on Pump 1..6
    ADCDET_PUMP_1A,
    ADCDET_PUMP_1B,
    ADCDET_PUMP_2A,
    ADCDET_PUMP_2B,
    ADCDET_PUMP_3A,
    ADCDET_PUMP_3B,
    ADCDET_PUMP_4A,
    ADCDET_PUMP_4B,
    ADCDET_PUMP_5A,
    ADCDET_PUMP_5B,
    ADCDET_PUMP_6A,
    ADCDET_PUMP_6B,


    // Stirrer 1..6
    ADCDET_STIRRER_1,
    ADCDET_STIRRER_2,
    ADCDET_STIRRER_3,
    ADCDET_STIRRER_4,
    ADCDET_STIRRER_5,
    ADCDET_STIRRER_6,

    // CoverUp 1..4
    ADCDET_COVERUP_1,
    ADCDET_COVERUP_2,
    ADCDET_COVERUP_3,
    ADCDET_COVERUP_4,

    BeakerDetectionPositionTowerA,
    BeakerDetectionPositionTowerB,

    #region Status Led on Rack

    /// <summary>
    /// The get timers are 115 to 117 and the set timers are 118 to 120. Each set member lies three
    /// above its get counterpart, and that holds only while the six stay in this order.
    /// </summary>
    getLedTimerInitMs,
    getLedTimerOnMs,
    getLedTimerOffMs,
    
    setLedTimerInitMs,
    setLedTimerOnMs,
    setLedTimerOffMs,

    #endregion
    #endregion

    #region KF

    /// <summary>
    /// KF_MIN is not pinned, so it takes 121 from wherever the previous members end. KF_MAX lands
    /// on 145 by the same counting.
    /// </summary>
    KF_MIN,

    KF_N_DET_110V_RELAY,
    KF_CHK_EN_MAIN_PWR,

    KF_CHK_N_DET_OVERTEMP,
    KF_DET_110V_RANGE,
    KF_CTS_UART,
    KF_DET_FAN,
    KF_BOARD_REV0,
    KF_BOARD_REV1,
    KF_BOARD_REV2,

    KF_GetNrOfLiftCycles,
    KF_GetNrOfOvenCyclesInLongtermTest,

    KF_Reserve2,

    /// <summary>
    /// The KF separator is 134, which places the KF members 122 to 133 before it and 135 to 144
    /// after it.
    /// </summary>
    KF_SENSOR_ACTOR_SEPARATOR,

    KF_EN_1WIRE,

    KF_EN_110V_RELAY,
    KF_EN_MAIN_PWR,

    KF_N_EN_BARCODE,
    KF_RTS_UART,

    KF_PWM_FAN,
    KF_PWM_GFU_at_P1A,

    KF_EXT_WDI_HEAT_PWR,
    KF_EXT_WDI_HEAT_PWR_TEST,


    X_GPIO3_EN_1WIRE,

    KF_MAX,

    #endregion KF


    #region PX
    #region PX Sensor

    /// <summary>
    /// Pinning at 200 restarts the count, so IsAvailable_RfidRackManager is 201 and PX_SENSOR_MAX
    /// is 278. These values do not depend on the members above.
    /// </summary>
    PX_SENSOR_MIN = 200,

    IsAvailable_RfidRackManager,

    GetPXSubType,

    GetValveState,
    ReadI2C,
    WriteI2C,

    GetRinseAirDelayMS,
    GetRinseSolventDelayMS,
    GetLiftPressureReleaseOffset,
    GetLiftDrainOffset,
    GetDefFillWasteOn,
    GetDefFillWasteOff,

    GetRinseWasteStart,
    GetRinseWasteDuration,
    GetRinseWasteOn,
    GetRinseWasteOff,

    GetDefRinse1Air,
    GetDefRinse1Solvent,
    GetDefRinse2Air,
    GetDefRinse2Solvent,

    GetDefDryWasteStart,
    GetDefDryWasteDuration,
    GetDefDryWasteOn,
    GetDefDryWasteOff,

    GetDefFillPressureReleaseTime,

    ADC_Valve1,
    ADC_Valve2,
    ADC_Valve3,
    ADC_Valve4,
    ADC_Valve5,
    ADC_Valve6,
    ADC_Valve7,
    ADC_Valve8,

    GetDetectAtVial,
    GetDryPumpTime,

    ArmSensor,
    CoverSensor,
    VialSensor,
    MotionX,
    MotionY,
    MotionZ,
    MotionTemp,

    GetDrainVialOpen,
    GetDrainWasteOpen,
    GetDrainWasteClose,
    GetRinseOpen,
    GetRinseWait,
    GetRinseClose,

    BeakerSensor,
    NMOTOR_FAULT,
    PXBoardRevision,

    ADC_Pump1,
    ADC_Pump2,
    ADC_Pump3,
    PXBoardType,

    GPIO_IRQ_MD_TA,

    EXP_Z_INPUT,
    EXP_Y_INPUT,

    EXP_Z_IRQ,
    EXP_Y_IRQ,

    GetLiftNrOfCycles,
    GetArmNrOfCycles,
    GetPumpOperatingTime,
    GetPumpNrOfStarts,
    GetRackPositionReached,
    GetValveNrOfStarts,

    ADC_Pressure,

    GetRinse1Air,
    GetRinse1Solvent,
    GetRinse2Air,
    GetRinse2Solvent,
    GetRinse3Air,
    GetRinse3Solvent,

    GetLiftStepsPX_Vial,

    GetLongTermTestMaxTime,
    GetLongTermTestInterval,

    VialDetectionPosition,
    BeakerDetectionPosition,
    PX_SENSOR_MAX,


    #endregion

    #region PX Actor        


    /// <summary>
    /// The actor block restarts at 300, giving SetPXSubType 301 and PX_ACTOR_MAX 381. Values 279 to
    /// 299 have no member.
    /// </summary>
    PX_ACTOR_MIN = 300,


    SetPXSubType,

    SetLED1,
    SetLED2,
    SetLED3,
    SetLED4,

    SetRinseAirDelayMS,
    SetRinseSolventDelayMS,
    SetLiftPressureReleaseOffset,
    SetLiftDrainOffset,
    SetDefFillWasteOn,
    SetDefFillWasteOff,

    SetRinseWasteStart,
    SetRinseWasteDuration,
    SetRinseWasteOn,
    SetRinseWasteOff,

    SetDefRinse1Air,
    SetDefRinse1Solvent,
    SetDefRinse2Air,
    SetDefRinse2Solvent,

    SetDefDryWasteStart,
    SetDefDryWasteDuration,
    SetDefDryWasteOn,
    SetDefDryWasteOff,

    SetDefFillPressureReleaseTime,

    SetDetectAtVial,
    SetDryPumpTime,

    SetPumpSpeed,

    SetDrainVialOpen,
    SetDrainWasteOpen,
    SetDrainWasteClose,
    SetRinseOpen,
    SetRinseWait,
    SetRinseClose,

    #region PX PWM Signals

    PWM_SLOT0_EN_HM1,
    PWM_SLOT0_EN_EM1,
    PWM_SLOT0_EN_HM2,
    PWM_SLOT0_EN_EM2,
    PWM_SLOT0_EN_HM3,
    PWM_SLOT0_EN_EM3,
    PWM_SLOT0_EN_HM4,
    PWM_SLOT0_EN_EM4,
    PWM_SLOT1_PUMP2,
    PWM_SLOT1_PUMP1,

    #endregion

    #region PX Slot EXB Signals

    EXP_SLOT0_MOTOR_DIR,
    EXP_SLOT0_MOTOR_ENABLE,
    EXP_SLOT0_NMOTOR_SLEEP,
    EXP_SLOT0_MOTOR_M0,
    EXP_SLOT0_MOTOR_M1,
    EXP_SLOT0_MOTOR_TRQ,
    EXP_SLOT0_MOTOR_DECAY,
    EXP_SLOT0_N_EN_BCR,
    EXP_SLOT0_N_EN_24V_VALVE,
    EXP_SLOT0_EN_1WIRE,
    EXP_SLOT0_NOE_VALVE_PWM,

    EXP_SLOT1_SEL_VALVE1,
    EXP_SLOT1_SEL_VALVE2,
    EXP_SLOT1_SEL_VALVE3,
    EXP_SLOT1_SEL_VALVE4,
    EXP_SLOT1_SEL_VALVE5,
    EXP_SLOT1_SEL_VALVE6,
    EXP_SLOT1_SEL_VALVE7,
    EXP_SLOT1_SEL_VALVE8,
    EXP_SLOT1_DET_VALVE,
    EXP_SLOT1_EN_PUMP1_TEST,
    EXP_SLOT1_EN_PUMP2_TEST,
    EXP_SLOT1_EN_PUMP3_TEST,
    EXP_SLOT1_N_EN_24V_PUMP,

    GPIO_SEL_PUMP1,
    GPIO_SEL_PUMP2,
    GPIO_SEL_PUMP3,

    #endregion

    SetValves,

    /// <summary>
    /// This PowerOff is 372 and belongs to this enum only. EModernTimes_State.PowerOff is a
    /// separate member with value 6.
    /// </summary>
    PowerOff,

    ResetLiftNrOfCycles,
    ResetArmNrOfCycles,
    ResetPumpOperatingTime,
    ResetPumpNrOfStarts,
    ResetRackPositionReached,
    ResetValveNrOfStarts,

    SetLongTermTestMaxTime,
    SetLongTermTestInterval,
    PX_ACTOR_MAX,

    #endregion

    #region Fill Sensor

    /// <summary>
    /// The fill sensor get members take 401 to 405, and FILLSENS_SENSOR_MAX is 406. The actor block
    /// pinned at 500 gives 501 to 503 and FILLSENS_ACTOR_MAX 504.
    /// </summary>
    FILLSENS_SENSOR_MIN = 400,

    GetFillSensADC,
    GetFillSensAdjust,
    GetFillSensADCVoltage,
    GetFillSensSimulate,
    GetFillSensSimInterval,

    FILLSENS_SENSOR_MAX,

    FILLSENS_ACTOR_MIN = 500,

    SetFillSensAdjust,
    SetFillSensSimulate,
    SetFillSensSimInterval,

    FILLSENS_ACTOR_MAX,

    /// <summary>
    /// Main board switches, in a block of their own from 600.
    /// </summary>
    AIDET_ENABLE = 600,
    /// <summary>
    /// This member counts on from AIDET_ENABLE at 600, so it is 601, VAH_EN is 602 and the one-wire
    /// bypass is 603.
    /// </summary>
    RACKPOLLING_DISABLE,
    VAH_EN,
    eModernTimes_SensorStateOneWireBypass,
    #endregion


    #endregion PX
}

namespace jalraRio
{
    /// <summary>
    /// Enum DrabeBexHeatingState
    /// ============================================================================
    /// </summary>
    public enum EDrabeBexHeatingState
    {
        /// <summary>
        /// Each state has an explicit value from 0 to 7, so reordering the members changes nothing.
        /// </summary>
        eDrabeBexHeatingState_Uninitialized = 0,
        eDrabeBexHeatingState_Stopped = 1,
        eDrabeBexHeatingState_Heating = 2,
        eDrabeBexHeatingState_HeatingSlope = 3,
        eDrabeBexHeatingState_HeatingComplete = 4,
        eDrabeBexHeatingState_Running = 5,
        eDrabeBexHeatingState_Cooling = 6,
        eDrabeBexHeatingState_Stabilization = 7,

        /// <summary>
        /// MAX is 8, which equals the number of states from 0 to 7 above it.
        /// </summary>
        eDrabeBexHeatingState_MAX = 8
    }
}

/// <summary>
/// Untypified takes the implicit 0, the default of the type; the four tower types are pinned at 1
/// to 4.
/// </summary>
public enum EModernTimes_TowerType
{
    Untypified,

    Flex = 1,
    Pro_Max = 2,
    KF = 3,
    PX = 4,
}

/// <summary>
/// None is the implicit 0 and the default value; Left and Right are pinned at 1 and 2.
/// </summary>
public enum EModernTimes_TowerOrientation
{
    None,

    Left = 1,
    Right = 2,
}
/// <summary>
/// Both values are explicit, and the index member sits exactly one below the number member.
/// </summary>
public enum EModernTimes_SpecialBeakerNumbers
{
    eModernTimes_AliquotationBeakerIndex  = 999998,
    eModernTimes_AliquotationBeakerNr     = 999999,        
}

/// <summary>
/// The three readings are plain floats with no units or ranges fixed here. As a struct it is copied
/// on assignment, so changing a received copy leaves the sender's value unchanged.
/// </summary>
public struct SModernTimes_GasFlowInformation
{
    public float flowAverage;
    public float flowRaw;
    public float pwm;
}

/// <summary>
/// state is a plain int rather than one of the enums here, so any integer can be stored in it. The
/// six other fields are floats, and the struct is copied on assignment like the gas flow struct.
/// </summary>
public struct SModernTimes_OvenControlInformation
{
    public int state;
    public float temp;
    public float averageTemp;
    public float nextPWM;
    public float ohm;
    public float target;
    public  float averagePwm;
}
