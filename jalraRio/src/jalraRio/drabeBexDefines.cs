/*
 * Defines the enums that describe these devices: families and device types, component presence,
 * arm positions, data readers, the source, code and detail values that together report an error,
 * notifications, PX pump, valve and valve combination codes, and cover-up and pump indexes.
 * Several members carry a DescriptionAttribute from System.ComponentModel, which gives each one a
 * display text that can be read through reflection. Most values are written out explicitly, so
 * those members can be reordered without changing their numbers. Where values are implicit, the
 * order of declaration is the numbering. Related members share numeric bands, such as 200 and up
 * for KF error sources and 300 and up for PX ones.
 */
using System.ComponentModel;
using System.Reflection;


namespace jalraRio
{
    /// <summary>
    /// The four families count 0 to 3 in order, and Undefined is the default value.
    /// </summary>
    public enum EDrabeBexDeviceFamily
    {
        Undefined,
        GT,
        KF,
        PX
    }

    /// <summary>
    /// Untypified is the implicit 0, but Flex starts at 2, so 1 has no member. Base types take 2 to
    /// 12, KF variants 100 to 103 and PX variants 200 to 205, so the hundreds digit separates the
    /// groups.
    /// </summary>
    public enum EDrabeBexDeviceTypesLars
    {
        Untypified,
        Flex = 2,
        Pro = 3,
        Max = 4,

        KF_250 = 5,
        KF_250_Pro = 6,
        KF_420 = 7,

        GT_250 = 8,

        PX_Single = 9,
        PX_250 = 10,
        PX_250H = 11,
        PX_420 = 12,


        KF_250_Pro_5 = 100, // A1 1964108
        KF_250_Pro_10 = 101, // A1 1964107
        KF_250_Pro_20 = 102,
        KF_250_Six = 103,

        PX_250_22 = 200, // (Common Part Number:? 1964144)
        PX_250_36 = 201, // (Common Part Number:? 1964160)
        PX_250_46 = 202, // (Common Part Number:? 1964155)
        PX_250H_22 = 203, // (Common Part Number:? 1971335)
        PX_250H_36 = 204, // (Common Part Number:? 1971334)
        PX_250H_46 = 205, // (Common Part Number:? 1971336)
    }

    /// <summary>
    /// The four statuses are the implicit values 0 to 3. Both detected members have the text
    /// "present", so a description alone cannot tell required from optional. The two missing
    /// members do differ, as "missing" and "not installed".
    /// </summary>
    public enum EDrabeBexComponentStatus
    {
        [Description("present")]
        requiredDetected,
        [Description("missing")]
        requiredMissing,
        [Description("present")]
        optionalDetected,
        [Description("not installed")]
        optionalMissing
    }

    /// <summary>
    /// The positions are the implicit values 0 to 3 in listed order. The Description text is the
    /// label that display code can read for each member.
    /// </summary>
    public enum EDrabeBexArmPositionLARS
    {
        [Description("Home")]
        armPos_Home,
        [Description("PX Vial")]
        armPos_PXVial,
        [Description("Maximum Position")]
        armPos_MaxOut,
        [Description("Init (Light Barrier)")]
        armPos_Init
    }

    /// <summary>
    /// The vial is the implicit 0 and the default value; the rinsing station is 1.
    /// </summary>
    public enum EDrabeBexArmAdjPos
    {
        [Description("Vial")]
        armAdjPos_vial,
        [Description("Rinsing Station")]
        armAdjPos_rinsingStation,
    }

    public enum EDrabeBexDataOptionReader
    {
        eDrabeBexDataOptionReader_None,
        eDrabeBexDataOptionReader_Barcode1,
        eDrabeBexDataOptionReader_Barcode2,
        eDrabeBexDataOptionReader_Rfid1,
        eDrabeBexDataOptionReader_Rfid2,
        eDrabeBexDataOptionReader_Rack,
        eDrabeBexDataOptionReader_BarcodePX,
        /// <summary>
        /// MAX is 7, one past BarcodePX, so a loop from None up to but not including MAX visits all
        /// seven readers.
        /// </summary>
        eDrabeBexDataOptionReader_MAX
    }

    /// <summary>
    /// All sources are explicit and fall into bands: common at 0 to 50, KF at 200 to 240 and PX at
    /// 301 to 393. Values between them, such as 15 to 19 or 23 to 29, have no member.
    /// </summary>
    public enum EDrabeBexErrorSource
    {
        #region Common
        /// <summary>
        /// No explicit assignment possible (errorCode + errorDetail might contain information)
        /// </summary>
        eDrabeBexErrorSource_Unknown = 0,

        eDrabeBexErrorSource_DrabeBex = 1,

        /// <summary>
        /// Missing configuration in instrType-config
        /// </summary>
        eDrabeBexErrorSource_InstrType = 2,

        /// <summary>
        /// Missing configuration in modelConfig
        /// </summary>
        eDrabeBexErrorSource_HwConfig = 3,

        /// <summary>
        /// AlphaConnect/Mother board free of software? No auto config possible.
        /// </summary>
        eDrabeBexErrorSource_Mainboard = 4,

        /// <summary>
        /// Problem with Rack (does not include barcode/RFID reading separately visible in modern Times)
        /// </summary>
        eDrabeBexErrorSource_Rack = 5,

        eDrabeBexErrorSource_TowerA = 6,
        eDrabeBexErrorSource_TowerB = 7,

        eDrabeBexErrorSource_ArmA = 8,
        eDrabeBexErrorSource_ArmB = 9,

        eDrabeBexErrorSource_PowerSupply = 10,

        eDrabeBexErrorSource_HomeSensorRack = 11,
        eDrabeBexErrorSource_HomeSensorTower = 12,
        eDrabeBexErrorSource_HomeSensorArm = 13,

        eDrabeBexErrorSource_RotationSensor = 14,

        /// <summary>
        /// Error on Beaker Detection Sensor
        /// </summary>
        eDrabeBexErrorSource_BeakerDetection = 20,

        /// <summary>
        /// Problem with Rack RFID/Barcode Layout detection (may be caused by missing external reader board, damaged barcode on rack)
        /// </summary>
        eDrabeBexErrorSource_RFID_Rack = 21,

        /// <summary>
        /// Problem with Rack RFID/Barcode Manager (device detection, checksums, distances,...)
        /// </summary>
        eDrabeBexErrorSource_RFID_Rack_Manager = 22,

        /// <summary>
        /// Slot n maps to 30 + n, giving 30 for slot 0 and 31 for slot 1.
        /// </summary>
        eDrabeBexErrorSource_OptionBoardSlot0 = 30,
        eDrabeBexErrorSource_OptionBoardSlot1 = 31,

        eDrabeBexErrorSource_Pump = 32,

        eDrabeBexErrorSource_Stirrer = 33,

        eDrabeBexErrorSource_CoverUp = 34,

        eDrabeBexErrorSource_TowerAdjustment = 40,

        eDrabeBexErrorSource_FunctionBoard_Generic = 50,
        #endregion Common

        #region KF
        eDrabeBexErrorSource_KFFunctionBoard = 200,

        eDrabeBexErrorSource_KFOvenPowerBoard = 201,

        eDrabeBexErrorSource_RotationAdjustment = 240,
        #endregion KF

        #region PX
        #region Pumps
        /// <summary>
        /// The PX pumps take 301 to 303, and 300 has no member.
        /// </summary>
        eDrabeBexErrorSource_PXFillPump = 301,
        eDrabeBexErrorSource_PXRinsePump = 302,
        eDrabeBexErrorSource_PXDryPump = 303,
        #endregion Pumps

        #region Valves
        /// <summary>
        /// Valve n maps to 309 + n, so Valve1 is 310 and Valve8 is 317.
        /// </summary>
        eDrabeBexErrorSource_PXValve1 = 310,
        eDrabeBexErrorSource_PXValve2 = 311,
        eDrabeBexErrorSource_PXValve3 = 312,
        eDrabeBexErrorSource_PXValve4 = 313,
        eDrabeBexErrorSource_PXValve5 = 314,
        eDrabeBexErrorSource_PXValve6 = 315,
        eDrabeBexErrorSource_PXValve7 = 316,
        eDrabeBexErrorSource_PXValve8 = 317,
        #endregion Valves

        eDrabeBexErrorSource_PXFunctionBoard = 320,

        eDrabeBexErrorSource_PXRinsingStationAdjustment = 330,
        eDrabeBexErrorSource_PXVialDetection = 340,
        eDrabeBexErrorSource_PXSafetyCover = 341,
        eDrabeBexErrorSource_PXPressureSensor = 342,

        eDrabeBexErrorSource_PXBarcode = 350,

        eDrabeBexErrorSource_PXHeatingUnit = 360,
        eDrabeBexErrorSource_PXPressureLeakage = 390,

        /// <summary>
        /// Function board identifications that the device type selection looks for among the
        /// detected components.
        /// </summary>
        IMN2_FLM_BOARD_TYPE = 391,
        IMN2_FLM_BOARD_TYPE2 = 392,
        IMN2_FLM_BOARD_HW_REVERSION = 393,
        #endregion PX
    }

    public enum EDrabeBexErrorCode
    {
        /// <summary>
        /// A command rejection without a reason code; below 400 like every rejection code.
        /// </summary>
        eDrabeBexErrorCode_CommandRejected = 4,

        /// <summary>
        /// Internal is pinned at 500, and the 30 codes after it count up implicitly: Timeout is
        /// 501, KFGasFlow 515, OutOfRange 516 and SoftwareRejection 530. Inserting a code anywhere
        /// in this run shifts every code after it.
        /// </summary>
        eDrabeBexErrorCode_Internal = 500,
        eDrabeBexErrorCode_Timeout,
        eDrabeBexErrorCode_InvalidParam,
        eDrabeBexErrorCode_NotPresent,
        eDrabeBexErrorCode_SensorValue,
        eDrabeBexErrorCode_RackPosition,
        eDrabeBexErrorCode_DataMismatch,
        eDrabeBexErrorCode_NoConnection,
        eDrabeBexErrorCode_FwUpdateError,
        eDrabeBexErrorCode_NotExecuted,
        eDrabeBexErrorCode_RackPresent,
        eDrabeBexErrorCode_LongtermTest,
        eDrabeBexErrorCode_RackType,
        eDrabeBexErrorCode_AdjustmentValue,
        eDrabeBexErrorCode_KFOven,
        eDrabeBexErrorCode_KFGasFlow,

        eDrabeBexErrorCode_OutOfRange,
        eDrabeBexErrorCode_UnableToStart,
        eDrabeBexErrorCode_WrongType,

        eDrabeBexErrorCode_BeakerDetection,
        eDrabeBexErrorCode_PXVialDetection,
        eDrabeBexErrorCode_PXNoVialDetection,
        eDrabeBexErrorCode_PXSafetyCover,
        eDrabeBexErrorCode_PXPump,
        eDrabeBexErrorCode_PXValve,
        eDrabeBexErrorCode_PXBarcode,
        eDrabeBexErrorCode_PXHeating,
        eDrabeBexErrorCode_PXPressureSensor,
        eDrabeBexErrorCode_PXPressureLeakage,
        eDrabeBexErrorCode_EmptyRackPositionReached,
        /// <summary>
        /// SoftwareRejection is the last implicit code at 530. UserCancel is pinned at 600, so the
        /// run can grow by 69 codes before it reaches that value.
        /// </summary>
        eDrabeBexErrorCode_SoftwareRejection,

        // not send to fw!
        eDrabeBexErrorCode_UserCancel = 600,
    }

    public enum EDrabeBexErrorDetail
    {
        /// <summary>
        /// Every detail is explicit, and the values are grouped: 0 to 2 general, 10 to 43 hardware
        /// detection, 50 and 51 function board, 80 to 90 barcode and RFID, 200 KF, 300 to 305
        /// pumps, 310 to 317 valves, then the PX heating, vial, safety cover and pressure bands.
        /// </summary>
        eDrabeBexErrorDetail_Unknown = 0,

        // General errors
        eDrabeBexErrorDetail_TestRunning = 1,
        eDrabeBexErrorDetail_ComponentNotDetected = 2,



        #region Basic Hw detection

        eDrabeBexErrorDetail_PowerSupplyVoltage = 10,
        eDrabeBexErrorDetail_PowerSupplyCurrent = 11,

        eDrabeBexErrorDetail_LightBarrierInterrupted = 12,
        eDrabeBexErrorDetail_LightBarrierNotInterrupted = 13,

        eDrabeBexErrorDetail_NoBeakerDetected = 20,

        eDrabeBexErrorDetail_RackRFID_LayoutUnknown = 21,
        eDrabeBexErrorDetail_RackRFID_DataMismatch = 22,
        eDrabeBexErrorDetail_RackRFID_ChecksumError = 23,

        eDrabeBexErrorDetail_TowerAdjustment_PositionTooHigh = 40,
        eDrabeBexErrorDetail_TowerAdjustment_PositionTooLow = 41,
        eDrabeBexErrorDetail_TowerAdjustment_Outlier = 42,

        eDrabeBexErrorDetail_AdjPreReq_Initialize = 43,
        #endregion Basic Hw detection

        #region Function Board
        /// <summary>
        /// Try to read function board rev from Rack memory or function board slot memory
        /// </summary>
        eDrabeBexErrorDetail_RackInfo_FunctionBoard = 50,

        /// <summary>
        /// Generic error from function board
        /// </summary>
        eDrabeBexErrorDetail_FunctionBoard_Generic = 51,

        #endregion

        #region RFID/Barcode

        // 0x51
        eDrabeBexErrorDetail_BarcodeRFID_Detect = 80,

        // 0x52
        eDrabeBexErrorDetail_BarcodeRFID_ResultBusy = 81,
        eDrabeBexErrorDetail_BarcodeRFID_ResultFailure = 82,
        eDrabeBexErrorDetail_BarcodeRFID_ResultNoData = 83,
        eDrabeBexErrorDetail_BarcodeRFID_TooManyDevices = 84,

        // 0x53
        eDrabeBexErrorDetail_BarcodeRFID_LayoutFailure = 85,
        eDrabeBexErrorDetail_BarcodeRFID_DeviceTypeWrong = 86,
        eDrabeBexErrorDetail_BarcodeRFID_ChecksumFailure = 87,

        /// <summary>
        /// Check if the ERHWV (always high) voltage is ok - maybe some other fw issue.
        /// </summary>
        eDrabeBexErrorDetail_OutputVoltage_Accessory = 90,
        #endregion RFID/Barcode

        #region KF-specific tests

        eDrabeBexErrorDetail_DetectKFFunctionBoard = 200,
        #endregion

        #region Pumps
        eDrabeBexErrorDetail_DetectPump = 300,
        eDrabeBexErrorDetail_StartPump = 301,
        eDrabeBexErrorDetail_StopPump = 302,
        eDrabeBexErrorDetail_ConfigPump = 303,
        eDrabeBexErrorDetail_PumpVoltage = 304,
        eDrabeBexErrorDetail_InvalidPump = 305,
        #endregion Pumps

        #region Valves
        eDrabeBexErrorDetail_DetectValve = 310,
        eDrabeBexErrorDetail_OpenValve = 311,
        eDrabeBexErrorDetail_CloseValve = 312,
        eDrabeBexErrorDetail_InvalidValve = 313,
        eDrabeBexErrorDetail_InvalidValveCombination = 314,
        eDrabeBexErrorDetail_ValveCurrentOutOfRange = 315,
        eDrabeBexErrorDetail_PreReq_ValveOff = 316,
        eDrabeBexErrorDetail_PreReq_ValveOn = 317,
        #endregion Valves

        /// <summary>
        /// The PX heating test details take 320 to 325, and 340 is reserved for detecting the PX
        /// function board.
        /// </summary>
        eDrabeBexErrorDetail_PXHeatingTimeout=320,
        eDrabeBexErrorDetail_NoPXHeatingNotifReceived=321,
        eDrabeBexErrorDetail_NoPXHeatingFinishedNotifReceived=322,
        eDrabeBexErrorDetail_PXHeatingTestPrereq_tempTooHigh=323,
        eDrabeBexErrorDetail_PXHeatingTestPrereq_wrongState=324,
        eDrabeBexErrorDetail_PXHeatingTestUserAbort=325,
        eDrabeBexErrorDetail_DetectPXFunctionBoard=340,

        /// <summary>
        /// Vial and beaker sensor details take 350 to 352, and the safety cover details continue
        /// from 353 to 357.
        /// </summary>
        eDrabeBexErrorDetail_NoBeakerDetected_PXVialSensor=350,
        eDrabeBexErrorDetail_NoBeakerDetected_BeakerDetectionSensor=351,
        eDrabeBexErrorDetail_BeakerDetectedUnexpectedly_PXVialSensor=352,

        eDrabeBexErrorDetail_PXSafetyCover_NoRemovedNotif=353,
        eDrabeBexErrorDetail_PXSafetyCover_NoAttachedNotif=354,
        eDrabeBexErrorDetail_PXSafetyCover_StatusLed = 355,
        eDrabeBexErrorDetail_PXSafetyCoverPrereq_CoverRemoved=356,
        eDrabeBexErrorDetail_PXSafetyCoverUserAbort=357,

        /// <summary>
        /// The pressure details run consecutively from 360 to 365.
        /// </summary>
        eDrabeBexErrorDetail_PXPressure_DetectSensor = 360,
        eDrabeBexErrorDetail_PXPressure_NoPressureNotif = 361,
        eDrabeBexErrorDetail_PXPressure_PlausibilityCheck = 362,
        eDrabeBexErrorDetail_PXPressure_BuildUp = 363,
        eDrabeBexErrorDetail_PXPressure_Hold = 364,
        eDrabeBexErrorDetail_PXPressure_Release = 365,


    }

    /// <summary>
    /// Each notification is explicit from 0 to 9, and notif_none at 0 is the default value.
    /// </summary>
    public enum EDrabeBexNotif
    {
        notif_none = 0,

        notif_fatalError = 1,

        notif_kfOvenTempReached = 2,

        notif_pxTempReached = 3,
        notif_pxSafetyCoverRemoved = 4,
        notif_pxSafetyCoverAttached = 5,
        notif_testStart = 6,
        notif_testWarning = 7,
        notif_testFinished = 8,
        notif_missionPlan_finished = 9
}

    /// <summary>
    /// The pump codes are 0x80, 0x82 and 0x83. No member has 0x81 or 0, so the default value of
    /// this type names no pump.
    /// </summary>
    public enum EDrabeBexPXPump
    {
        [Description("PX Fill Pump")]
        eDrabeBexPXFillPump = 0x80,

        [Description("PX Rinse Pump")]
        eDrabeBexPXRinsePump = 0x82,

        [Description("PX Dry Pump")]
        eDrabeBexPXDryPump = 0x83,
    }

    /// <summary>
    /// The eight valve codes are consecutive from 0x46 to 0x4D, each with a display text.
    /// </summary>
    public enum EDrabeBexPXValve
    {
        [Description("PX Sample Valve 1")]
        eDrabeBexPXValve_Sample1 = 0x46,
        [Description("PX Sample Valve 2")]
        eDrabeBexPXValve_Sample2 = 0x47,
        [Description("PX Waste Valve")]
        eDrabeBexPXValve_Waste = 0x48,
        [Description("PX Rinse Valve 1")]
        eDrabeBexPXValve_Rinse1 = 0x49,
        [Description("PX Rinse Valve 2")]
        eDrabeBexPXValve_Rinse2 = 0x4A,
        [Description("PX Rinse Valve 3")]
        eDrabeBexPXValve_Rinse3 = 0x4B,
        [Description("PX Dry Valve")]
        eDrabeBexPXValve_Dry = 0x4C,
        [Description("PX Rinse/Dry Valve")]
        eDrabeBexPXValve_RinseDry = 0x4D,
    }

    /// <summary>
    /// The thirteen combination codes are consecutive from 0x5A to 0x66. None of them matches a
    /// value in the valve enum above.
    /// </summary>
    public enum EDrabeBexPXValveCombination
    {
        [Description("Filling")]
        eDrabeBexPXValveCombination_Filling = 0x5A,
        [Description("Measuring")]
        eDrabeBexPXValveCombination_Measuring = 0x5B,
        [Description("Pressure Release")]
        eDrabeBexPXValveCombination_PressureRelease = 0x5C,
        [Description("Rinse/Dry")]
        eDrabeBexPXValveCombination_RinseDry = 0x5D,
        [Description("Recovery to vial")]
        eDrabeBexPXValveCombination_RecoveryToVial = 0x5E,
        [Description("Rinse 1")]
        eDrabeBexPXValveCombination_Rinse1 = 0x5F,
        [Description("Rinse 2")]
        eDrabeBexPXValveCombination_Rinse2 = 0x60,
        [Description("Rinse 3")]
        eDrabeBexPXValveCombination_Rinse3 = 0x61,
        [Description("Rinse 1 Air")]
        eDrabeBexPXValveCombination_Rinse1Air = 0x62,
        [Description("Rinse 2 Air")]
        eDrabeBexPXValveCombination_Rinse2Air = 0x63,
        [Description("Rinse 3 Air")]
        eDrabeBexPXValveCombination_Rinse3Air = 0x64,
        [Description("Dry (Waste on)")]
        eDrabeBexPXValveCombination_DryWaste = 0x65,
        [Description("Dry (Waste off)")]
        eDrabeBexPXValveCombination_Dry = 0x66,
    }

    /// <summary>
    /// This enum is internal, so only this assembly can use it. The steps are the implicit values 0
    /// to 4 in listed order, and idle is the default.
    /// </summary>
    internal enum EDrabeBexPXHeatingTestStep
    {
        idle,
        waitForStartTemp,
        heatUp,
        stabilize,
        finish,
    }

    /// <summary>
    /// None is 0 and the cover-ups are 1 to 4. MAX is 5, one past the last cover-up, so a loop from
    /// 1 up to but not including MAX visits each of them.
    /// </summary>
    public enum EDrabeBexCoverUp
    {
        eDrabeBexCoverUp_None = 0,
        eDrabeBexCoverUp_coverUp1 = 1,
        eDrabeBexCoverUp_coverUp2 = 2,
        eDrabeBexCoverUp_coverUp3 = 3,
        eDrabeBexCoverUp_coverUp4 = 4,

        eDrabeBexCoverUp_MAX = 5,
        
    }

    public enum EDrabeBexPump
    {
        eDrabeBexPump_None = 0,

        eDrabeBexPump_Pump1 = 1,
        eDrabeBexPump_Pump2 = 2,
        eDrabeBexPump_Pump3 = 3,
        eDrabeBexPump_Pump4 = 4,
        eDrabeBexPump_Pump5 = 5,
        eDrabeBexPump_Pump6 = 6,

        /// <summary>
        /// MAX has the implicit value 7, one past Pump6. A loop from Pump1 up to but not including
        /// MAX covers all six pumps.
        /// </summary>
        eDrabeBexPump_MAX
    }

    /// <summary>
    /// Lift positions of the final inspection's tower move.
    /// </summary>
    public enum EDrabeBexLiftPosition
    {
        /// <summary>
        /// towerHomeFlushing is the implicit 0 and therefore the default value; towerUp is 1.
        /// </summary>
        towerHomeFlushing,
        towerUp
    }

    /// <summary>
    /// State reported with the PX lamp cover lid notification; present reads 1 like the cover
    /// sensor.
    /// </summary>
    public enum EDrabeBexPxSafetyCoverState
    {
        eDrabeBexPxLampLidRemoved = 0,
        eDrabeBexPxLampLidPresent = 1
    }
}
