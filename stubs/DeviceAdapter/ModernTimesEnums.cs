// Stand-in for the sample changer constants that the vendor DeviceAdapter assembly exports (the
// firmware's EModernTimes_* tables). Written from the callers in jalraRio: only the members they
// name; the numbers are this stand-in's own and are shared with the instrument stand-in.

/// <summary>
/// Message identifiers of the sample changer protocol. Commands are acknowledged with a message of
/// their own id that echoes the command's parameters; reports and notifications follow.
/// </summary>
public enum EModernTimes_MsgIdCode
{
    eModernTimes_MsgIdNone = 0,
    eModernTimes_MsgIdLog = 255,

    eModernTimes_MsgIdInitDevice = 300,
    eModernTimes_MsgIdReady = 301,
    eModernTimes_MsgIdFatalError = 302,
    eModernTimes_MsgIdCmdRejection = 303,
    eModernTimes_MsgIdEmergencyStopDone = 304,

    eModernTimes_MsgIdSetChannelState = 320,
    eModernTimes_MsgIdSetChannelStateWithNotif = 321,
    eModernTimes_MsgIdSetChannelSpeed = 322,

    eModernTimes_MsgIdGotoAbsPosition = 394,
    eModernTimes_MsgIdGetAbsPosition = 395,
    eModernTimes_MsgIdMotorTestCommand = 396,
    eModernTimes_MsgIdSaveMotorAdjustment = 397,
    eModernTimes_MsgIdSimulationTestCommand = 398,
    eModernTimes_MsgIdOvenTestCommand = 399,
    eModernTimes_MsgIdMoveRackToPosition = 400,
    eModernTimes_MsgIdMoveRackToRelPosition = 401,
    eModernTimes_MsgIdMoveLiftToPosition = 402,
    eModernTimes_MsgIdMoveArmToPosition = 403,
    eModernTimes_MsgIdGetLiftPosition = 404,
    eModernTimes_MsgIdSetRackType = 405,
    eModernTimes_MsgIdSetTowerType = 406,
    eModernTimes_MsgIdSetMaxLiftSpeed = 407,
    eModernTimes_MsgIdSetBeakerHeight = 408,
    eModernTimes_MsgIdReadSampleDataDone = 409,
    eModernTimes_MsgIdSetTargetTemperatureAndSlope = 418,
    eModernTimes_MsgIdSetHeatingTemperatureAndSlope = 419,

    eModernTimes_MsgIdRackPositionReached = 460,
    eModernTimes_MsgIdLiftPositionReached = 461,
    eModernTimes_MsgIdArmPositionReached = 462,
    eModernTimes_MsgIdAbsPositionReached = 470,
    eModernTimes_MsgIdOpRefillKeyPressed = 480,

    eModernTimes_MsgIdNotifSmartSensTriggered = 500,
    eModernTimes_MsgIdNotifHeatingTemperature = 501,
    eModernTimes_MsgIdNotifHeatingTemperatureReached = 502,
    eModernTimes_MsgIdNotifOvenTemperatureReached = 503,
    eModernTimes_MsgIdKF_Notif_OvenPreheatTempReached = 510,
    eModernTimes_MsgIdKF_Notif_TemperatureValue = 511,
    eModernTimes_MsgIdPX_SensorValues = 520,
    eModernTimes_MsgIdPX_Notif_LampTemperature = 521,
    eModernTimes_MsgIdPX_Notif_TemperatureReached = 522,
    eModernTimes_MsgIdPX_Notif_TemperatureOffAccepted = 523,
    eModernTimes_MsgIdPX_Notif_LampCoverLidStateChanged = 524
}

/// <summary>
/// Reports named by the report they stand for; each equals the message id it arrives under.
/// </summary>
public enum EModernTimes_ReportingNotification
{
    eRptRackPositionReached = (int)EModernTimes_MsgIdCode.eModernTimes_MsgIdRackPositionReached,
    eRptLiftPositionReached = (int)EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached
}

public enum EModernTimes_Acknowledge
{
    eAckOk = 0
}

/// <summary>
/// Answer to a command: 0 and 1 accept it, every other value rejects it with that reason.
/// </summary>
public enum EModernTimes_CmdResult
{
    eModernTimes_CmdAccepted = 0,
    eModernTimes_CmdAcceptedAndExecuted,
    eModernTimes_CmdRejectionUnknownCmd,
    eModernTimes_CmdRejectionNotImplemented,
    eModernTimes_CmdRejectionInternalError,
    eModernTimes_CmdRejectionParameterRange,
    eModernTimes_CmdRejectionWrongCmd,
    eModernTimes_CmdRejectionDeviceNotPresent,
    eModernTimes_CmdRejectionWrongConfig,
    eModernTimes_CmdRejectionWrongState,
    eModernTimes_CmdRejectionInvalidFwImage,
    eModernTimes_CmdRejectionCrcError,
    eModernTimes_CmdRejectionInternalFlashError,
    eModernTimes_CmdRejectionExternalFlashError,
    eModernTimes_CmdRejectionRackNotReady,
    eModernTimes_CmdRejectionLiftNotReady,
    eModernTimes_CmdRejectionXYZNotReady,
    eModernTimes_CmdRejectionLiftInWrongPosition,
    eModernTimes_CmdRejectionRackInWrongPosition,
    eModernTimes_CmdRejectionCalcTargetLiftFailed,
    eModernTimes_CmdRejectionCalcTargetRackFailed,
    eModernTimes_CmdRejectionWrongMotorState,
    eModernTimes_CmdRejectionGetPresentCallDenied,
    eModernTimes_CmdRejectionOneWireNotPresent,
    eModernTimes_CmdRejectionOneWireAccessError,
    eModernTimes_CmdRejectionOneWireReadError,
    eModernTimes_CmdRejectionOneWireWriteError,
    eModernTimes_CmdRejectionOneWireTypeWrong,
    eModernTimes_CmdRejectionChannelNotPresent,
    eModernTimes_CmdRejectionChannelInUse,
    eModernTimes_CmdRejectionChannelLocked,
    eModernTimes_CmdRejectionAliquotationDenied,
    eModernTimes_CmdRejectionRackAtAliquotation,
    eModernTimes_CmdRejectionRfidUnknownReader,
    eModernTimes_CmdRejectionRfidBadBlockAlign,
    eModernTimes_CmdRejectionRfidReaderError,
    eModernTimes_CmdRejectionRfidNoContactlessDevice,
    eModerntimes_CmdRejectionRfidReaderComm,
    eModerntimes_CmdRejectionRfidTooManyContactlessDev,
    eModerntimes_CmdRejectionRfidNoRespFromContactlessDev,
    eModerntimes_CmdRejectionRfidBadRespFromContactlessDev,
    eModerntimes_CmdRejectionRfidViccCommandError,
    eModerntimes_CmdRejectionRfidViccBlockOutOfRange,
    eModerntimes_CmdRejectionRfidViccGeneralError,
    eModerntimes_CmdRejectionRfidWriteError,
    eModerntimes_CmdRejectionSampleReaderDeviceBusy,
    eModerntimes_CmdRejectionSampleReaderIsReadOnly,
    eModerntimes_CmdRejectionRackTypeNotValid,
    eModerntimes_CmdRejectionRackTypeHasNoCoverUp,
    eModerntimes_CmdRejectionRackTypeHasNoHandlingStation,
    eModerntimes_CmdRejectionLiftBlockedByBeaker,
    eModerntimes_CmdRejectionNoDataAvailable,
    eModernTimes_CmdRejectionArmNotAtAliquotation,
    eModernTimes_CmdRejectionWrongDirection,
    eModernTimes_CmdRejectionWrongRate,
    eModernTimes_CmdRejectionWrongRowForSampleData,
    eModernTimes_CmdRejectionCOD_Denied,
    eModernTimes_CmdRejectionMoveToAliquotationBeakerDenied,
    eModerntimes_CmdRejectionPumpOutputUsedByKF_GasFlowControl,
    eModerntimes_CmdRejectionNotSupportedByKF_Type,
    eModerntimes_CmdRejectionWrongKF_GasFlowControl,
    eModerntimes_CmdRejectionPumpOutputUsedByKF_HeatingTube,
    eModernTimes_CmdRejectionArmNotReady,
    eModernTimes_CmdRejectionArmInWrongPosition,
    eModernTimes_CmdRejectionCalcTargetArmFailed
}

/// <summary>
/// Unit that raised a fatal error; Library marks errors the adapter raises itself.
/// </summary>
public enum EModernTimes_ErrorSource
{
    eModernTimes_ErrorSourceMainBoard = 0,
    eModernTimes_ErrorSourceRack,
    eModernTimes_ErrorSourceTowerA,
    eModernTimes_ErrorSourceTowerB,
    eModernTimes_ErrorSourceXYZLogic,
    eModernTimes_ErrorSourceFunctionOptionBoard,
    eModernTimes_ErrorSourceDataOptionBoard,
    eModernTimes_ErrorSourceKFBoard,
    eModernTimes_ErrorSourcePXBoard,
    eModernTimes_ErrorSourceUSB,
    eModernTimes_ErrorSourceMotorX,
    eModernTimes_ErrorSourceMotorY1,
    eModernTimes_ErrorSourceMotorZ1,
    eModernTimes_ErrorSourceMotorY2,
    eModernTimes_ErrorSourceMotorZ2,
    eModernTimes_ErrorSourcePump1b,
    eModernTimes_ErrorSourcePump2a,
    eModernTimes_ErrorSourcePump2b,
    eModernTimes_ErrorSourcePump3a,
    eModernTimes_ErrorSourcePump3b,
    eModernTimes_ErrorSourcePump4a,
    eModernTimes_ErrorSourcePump4b,
    eModernTimes_ErrorSourcePump5a,
    eModernTimes_ErrorSourcePump5b,
    eModernTimes_ErrorSourcePump6a,
    eModernTimes_ErrorSourcePump6b,
    eModernTimes_ErrorSourceStirrer1,
    eModernTimes_ErrorSourceStirrer2,
    eModernTimes_ErrorSourceStirrer3,
    eModernTimes_ErrorSourceStirrer4,
    eModernTimes_ErrorSourceStirrer5,
    eModernTimes_ErrorSourceStirrer6,
    eModernTimes_ErrorSourceLedGreenTowerA,
    eModernTimes_ErrorSourceLedRedTowerA,
    eModernTimes_ErrorSourceLedGreenTowerB,
    eModernTimes_ErrorSourceLedRedTowerB,
    eModernTimes_ErrorSourceBuzzerTowerA,
    eModernTimes_ErrorSourceBuzzerTowerB,
    eModernTimes_ErrorSourceCoverUp,
    eModernTimes_ErrorSourceCoverUp1,
    eModernTimes_ErrorSourceCoverUp2,
    eModernTimes_ErrorSourceCoverUp3,
    eModernTimes_ErrorSourceCoverUp4,
    eModernTimes_ErrorSourceCoverUp5,
    eModernTimes_ErrorSourceRFID1,
    eModernTimes_ErrorSourceRFID2,
    eModernTimes_ErrorSourceBarcode1,
    eModernTimes_ErrorSourceBarcode2,
    eModernTimes_ErrorSourceKF_TemperatureSensor,
    eModernTimes_ErrorSourceKF_OvenPowerBoard,
    eModernTimes_ErrorSourceKF_RackSensorBoard,
    eModernTimes_ErrorSourceKF_AirPump,
    eModernTimes_ErrorSourceKF_StopValve,
    eModernTimes_ErrorSourceLibrary
}

public enum EModernTimes_ErrorReason
{
    eModernTimes_ErrorInternalError = 0,
    eModernTimes_ErrorMotorControlFailure,
    eModernTimes_ErrorMotorHardwareFailure,
    eModernTimes_ErrorMotorTimeoutFailure,
    eModernTimes_ErrorRackBlocked,
    eModernTimes_ErrorRackMovedInStopped,
    eModernTimes_ErrorMotorLostHomePosition,
    eModernTimes_ErrorMotorLostRotationPosition,
    eModernTimes_ErrorMotorMissedRotationPosition,
    eModernTimes_ErrorHomingFailed,
    eModernTimes_ErrorConnectionLost,
    eModernTimes_ErrorIOExpander,
    eModernTimes_ErrorStopInHoming,
    eModernTimes_ErrorI2CEepromFailure,
    eModerntimes_ErrorRackParameterFailure,
    eModerntimes_ErrorOverCurrent,
    eModerntimes_ErrorRfidReaderFailure,
    eModerntimes_ErrorLongTermTestFailure,
    eModernTimes_ErrorLowVoltage,
    eModernTimes_ErrorConfigurationError,
    eModernTimes_ErrorBarcodeReaderError,
    eModernTimes_ErrorWrongPnPDevice,
    eModernTimes_ErrorWrongOneWireDevice,
    eModernTimes_ErrorTooManyOneWireDevices,
    eModernTimes_ErrorNotTypification,
    eModernTimes_ErrorCalibrationData,
    eModernTimes_ErrorMotorDriverBoardDefect,
    eModernTimes_ErrorMotorMoveFailed,
    eModernTimes_ErrorTooManyOptionBoards,
    eModernTimes_ErrorKF_BoardFailure,
    eModernTimes_ErrorKF_OvenTemperature,
    eModernTimes_ErrorKF_TemperatureSensorFailure,
    eModernTimes_ErrorKF_MainsVoltageInstable,
    eModernTimes_ErrorKF_MainsVoltageRelayFailure,
    eModernTimes_ErrorFirmwareUpdateNeededForHardware,
    eModernTimes_ErrorKF_GasFlowSensorFailure,
    eModernTimes_ErrorKF_GasFlowSensorOverFlow,
    eModernTimes_ErrorKF_GasFlowWrongDirection,
    eModernTimes_ErrorKF_GasFlowStaysAtZero,
    eModernTimes_ErrorKF_GasFlowPressureTooLow,
    eModernTimes_ErrorKF_WatchDogFailure,
    eModernTimes_ErrorPX_BoardFailure,
    eModernTimes_ErrorPX_PressureSensorFailure,
    eModernTimes_ErrorPX_HumiditySensorFailure,
    eModernTimes_ErrorPX_HeatingTemperature,
    eModernTimes_ErrorPX_TemperatureSensorFailure,
    eModernTimes_ErrorPX_SafetyCoverFailure,
    eModernTimes_ErrorLostConnection
}

public enum EModernTimes_ErrorDetail
{
    eModernTimes_ErrorDetailNone = 0,
    eModernTimes_ErrorDetailSteppermotor,
    eModernTimes_ErrorDetailGoUntil,
    eModernTimes_ErrorDetailGetParameter,
    eModernTimes_ErrorDetailGetPosition,
    eModernTimes_ErrorDetailRun,
    eModernTimes_ErrorDetailSetParameter,
    eModernTimes_ErrorDetailQeiAtStart,
    eModernTimes_ErrorDetailQeiAtStopped,
    eModernTimes_ErrorDetailQeiAtMoving,
    eModernTimes_ErrorDetailGoto,
    eModernTimes_ErrorDetailStop,
    eModernTimes_ErrorDetailReleaseSW,
    eModernTimes_ErrorDetailHomeSensorIntrDuringReleaseSW,
    eModernTimes_ErrorDetailHomeSensorIntrGoto,
    eModernTimes_ErrorDetailHomingMove,
    eModernTimes_ErrorDetailStopRack,
    eModernTimes_ErrorDetailStopLift,
    eModernTimes_ErrorDetailUserManipulation,
    eModernTimes_ErrorDetailBeakerDetectionTooEarly,
    eModernTimes_ErrorDetailFlash,
    eModernTimes_ErrorDetailOneWire,
    eModernTimes_ErrorDetailIOExpanderError,
    eModernTimes_ErrorDetailIOExpanderParam,
    eModernTimes_ErrorDetailIOExpanderNotPresent,
    eModernTimes_ErrorDetailIOExpanderPlausibilityFailure,
    eModernTimes_ErrorDetailIOExpanderNotSupported,
    eModernTimes_ErrorDetailPWMExpanderError,
    eModernTimes_ErrorDetailMoveLiftUp,
    eModernTimes_ErrorDetailMoveRack,
    eModernTimes_ErrorDetailMoveLiftDown,
    eModernTimes_ErrorDetailYwithoutZ,
    eModernTimes_ErrorDetailYwithoutX,
    eModernTimes_ErrorDetailNoMotorDetected,
    eModernTimes_ErrorDetailNoI2CEepromDetected,
    eModernTimes_ErrorDetailRackPlatformWrong,
    eModernTimes_ErrorDetailRfidInventaryFailure,
    eModernTimes_ErrorDetailRfidPollingFailure,
    eModernTimes_ErrorDetailRfidReadFailure,
    eModernTimes_ErrorDetailRfidWriteFailure,
    eModernTimes_ErrorDetailRfidComFailure,
    eModernTimes_ErrorDetailRfidIntFailure,
    eModernTimes_ErrorDetailLifeSignMissing,
    eModernTimes_ErrorDetailUSBConnectionLost,
    eModernTimes_ErrorDetailUserFailure,
    eModernTimes_ErrorDetailTypificationChecksum,
    eModernTimes_ErrorDetailTypificationDeviceType,
    eModernTimes_ErrorDetailTypificationHWRevision,
    eModernTimes_ErrorDetailTypificationPlatform,
    eModernTimes_ErrorDetailTypificationMissing,
    eModernTimes_ErrorDetailTowerBwithoutA,
    eModernTimes_ErrorDetailWithoutTowerA,
    eModernTimes_ErrorDetailWithoutX,
    eModernTimes_ErrorDetailWithoutRFIDreader,
    eModernTimes_ErrorDetailNoTowerTypification,
    eModernTimes_ErrorDetailTowerTypificationWrong,
    eModernTimes_ErrorDetailTowerOrientationWrong,
    eModernTimes_ErrorDetailFlexWithY,
    eModernTimes_ErrorDetailProMaxWithoutY,
    eModernTimes_ErrorDetailKF_OvenTemperatureADC,
    eModernTimes_ErrorDetailKF_OvenTemperatureSensor,
    eModernTimes_ErrorDetailKF_BoardMissing,
    eModernTimes_ErrorDetailKF_ConfigurationFailed,
    eModernTimes_ErrorDetailKF_MainsVoltageTooLow,
    eModernTimes_ErrorDetailKF_MainsVoltageTooHigh,
    eModernTimes_ErrorDetailKF_BoardRevisionTooHigh,
    eModernTimes_ErrorDetailKF_OvenTemperatureTooHigh,
    eModernTimes_ErrorDetailKF_OvenTemperatureTooLow,
    eModernTimes_ErrorDetailKF_OvenTemperatureSensorMissing,
    eModernTimes_ErrorDetailKF_TypificationDongleFailure,
    eModernTimes_ErrorDetailKF_GasFlowUserFailure,
    eModernTimes_ErrorDetailKF_HeatingTubeFailure,
    eModernTimes_ErrorDetailKF_RangeRelayNotOpen,
    eModernTimes_ErrorDetailKF_RangeRelayNotClosed,
    eModernTimes_ErrorDetailKF_FanNotDetected,
    eModernTimes_ErrorDetailPX_BoardMissing,
    eModernTimes_ErrorDetailPX_HeatingTemperatureADC,
    eModernTimes_ErrorDetailPX_HeatingTemperatureSensor,
    eModernTimes_ErrorDetailPX_HeatingTemperatureTooHigh,
    eModernTimes_ErrorDetailPX_HeatingTemperatureTooLow,
    eModernTimes_ErrorDetailPX_HeatingTemperatureSensorMissing,
    eModernTimes_ErrorDetailPX_PressureSensorMissing,
    eModernTimes_ErrorDetailPX_HumiditySensorMissing,
    eModernTimes_ErrorDetailPX_WithoutY,
    eModernTimes_ErrorDetailPX_SafetyCoverMissing
}

/// <summary>
/// Device types share their numbers with jalraRio's EDrabeBexDeviceTypesLars, which casts between
/// the two.
/// </summary>
public enum EModernTimes_DeviceType
{
    Untypified = 0,
    Test = 1,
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
    NOF_TYPES,
    DT_Calibrator = 20,
    DrabeBex_AIR,
    DrabeBex_LMK,
    DrabeBex_PX_60_MLP,
    DrabeBex_PX_200,
    DrabeBex_Dental,
    DrabeBex_PX_Generic,
    TYPE_NONE = 0xFF,

    /// <summary>
    /// The names the device type screen gives the sample changers of the GT function board (with
    /// arms): the Pro and the Max.
    /// </summary>
    GT_Pro = Pro,
    GT_Max = Max
}

public enum EModernTimes_DevicePlatform
{
    DrabeBex = 1
}

/// <summary>
/// No size is named by the callers; the raw value is passed through.
/// </summary>
public enum EModernTimes_DeviceSize
{
}

/// <summary>
/// Rack types: the number is the index into jalraRio's rack parameter table and the second byte
/// of a rack's RFID tag.
/// </summary>
public enum EModernTimes_RackType
{
    eModernTimes_RackType_None = 0,
    eModernTimes_Rack_1_18_100mL,
    eModernTimes_Rack_3_34_100mL,
    eModernTimes_Rack_4_69_80mL,
    eModernTimes_RackMax_3_55_100mL,
    eModernTimes_Rack_1_11_250mL,
    eModernTimes_Rack_1_15_180mL,
    eModernTimes_Rack_1_27_80mL,
    eModernTimes_Rack_1_50_25mL,
    eModernTimes_Rack_2_23_180mL,
    eModernTimes_Rack_5_182_25mL,
    eModernTimes_RackMax_2_24_250mL,
    eModernTimes_RackMax_2_43_180mL,
    eModernTimes_RackMax_4_113_80mL,
    eModernTimes_RackMax_6_303_25mL,
    eModernTimes_RackSegment_100mL_250mL,
    eModernTimes_Water_Rack_1_18_100mL,
    eModernTimes_Water_Rack_2_29_100mL,
    eModernTimes_Water_Rack_3_61_80mL,
    eModernTimes_RackType_560mL3,
    eModernTimes_RackType_560mL4,
    eModernTimes_KF_Rack_Compact_5mL,
    eModernTimes_KF_Rack_Compact_10mL,
    eModernTimes_KF_Rack_Compact_20mL,
    eModernTimes_KF_Rack_Compact_10mL_6pos,
    eModernTimes_PX_Rack_250_46,
    eModernTimes_PX_Rack_250_36,
    eModernTimes_PX_Rack_250_22,
    eModernTimes_PX_Rack_420_72,
    eModernTimes_PX_Rack_420_92,
    eModernTimes_PX_Rack_Single,
    eModernTimes_PX_Rack_420_60,
    eModernTimes_PX_Rack_420_32,
    RACK_4_PP,
    GT_Hood,
    GT_XL_Hood,
    GT_Hood_XXL,
    GT_XL_Hood_Low,
    GT_Hood_Low,
    GT_PRO_Hood_V3,
    GT_PRO_Hood_XXL,
    GT_Max_Hood_V3,
    GT_Max_Pro_Hood_V3,
    GT_Max_Hood_XXL,
    GT_Max_Pro_Hood_XXL,
    TWIST_Hood_V3,
    TWIST_Hood_XXL,
    IM_Canopy,
    IM_Canopy_XXL,
    IM_Canopy_Max,
    IM_Canopy_XL_Hood,
    IM_XS_Hood,
    IM_XS_Hood_Low,
    LMK_Hood,
    LMK_XL_Hood,
    TWIST_PX_60_MLP,
    TWIST_PX_200,
    TWIST_PX_200_Speed,
    TWIST_Dental,
    TWIST_PX_Generic,
    TWIST_PX_Generic_Speed,
    TWIST_PX_25_DP,
    TWIST_PX_40_DP,
    eModernTimes_No_Rack = 0xFF,

    /// <summary>
    /// The names the device classes give the answer for no rack present (getRackType answers None).
    /// </summary>
    eModernTimes_RackType_racknone = eModernTimes_RackType_None,
    eWithoutRack = eModernTimes_RackType_None,
    ModernTimes_RackType_NotFound = eModernTimes_RackType_None
}

public enum EModernTimes_RackFamily
{
    eModernTimesRackFamily_Standard = 0,
    eModernTimesRackFamily_Dual,
    eModernTimesRackFamily_Water,
    eModernTimesRackFamily_KF,
    eModernTimesRackFamily_PX
}

public enum EModernTimes_RackValid
{
    eModernTimesRackValid_Ok = 0,
    eModernTimesRackValid_RackWrong
}

public enum EModernTimes_RackPresentState
{
    eModernTimesRackPresentState_None = 0,
    eModernTimesRackPresentState_Ok,
    eModernTimesRackPresentState_Failure
}

public enum EModernTimes_RackDataStatus
{
    eModernTimesRackDataStatus_Ok = 0,
    eModernTimesRackDataStatus_DataFailure
}

public enum EModernTimes_RackPositionId
{
    eModernTimes_RackPXOneInside = 1
}

/// <summary>
/// Result of a barcode or RFID sample read, as quoted by jalraRio's error texts.
/// </summary>
public enum EModernTimes_SampleReaderResult
{
    eModernTimesSampleReader_Busy = 0,
    eModernTimesSampleReader_Success = 1,
    eModernTimesSampleReader_NoData = 2,
    eModernTimesSampleReader_Failure = 3,
    eModernTimesSampleReader_TooManyDevices = 4,
    eModernTimesSampleReader_LayoutFailure = 5,
    eModernTimesSampleReader_DeviceTypeWrong = 6,
    eModernTimesSampleReader_ChecksumFailure = 7
}

public enum EModernTimes_Direction
{
    eModernTimes_Forward = 0,
    eModernTimes_Backward,
    eModernTimes_ShortestDirect,
    eModernTimes_ForwardDirect,
    eModernTimes_BackwardDirect
}

public enum EModernTimes_LiftPositionId
{
    eModernTimes_LiftPositionUndefined = 0,
    eModernTimes_LiftPositionHome,
    eModernTimes_LiftPositionRotate,
    eModernTimes_LiftPositionSample,
    eModernTimes_LiftPositionDownTest,
    eModernTimes_LiftPositionRotationCheck,
    eModernTimes_LiftPositionAliquotation,
    eModernTimes_LiftPositionKF_Vial,
    eModernTimes_LiftPositionPX_Vial,
    eModernTimes_LiftPositionPX_VialDetect,
    eModernTimes_LiftPositionPX_Drain,
    eModernTimes_LiftPositionPX_PressureRelease
}

public enum EModernTimes_LiftSpeed
{
    eModernTimes_LiftSpeedStandard = 0
}

public enum EModernTimes_MotorAdjustmentSaveId
{
    eModernTimes_MotorAdjustmentSaveIdZeroSteps = 300,
    eModernTimes_MotorAdjustmentSaveIdAllowanceActive = 301
}

/// <summary>
/// No command is named by the callers; the raw value is passed through.
/// </summary>
public enum EModernTimes_MotorTestCommands
{
}

/// <summary>
/// No command is named by the callers; the raw value is passed through.
/// </summary>
public enum EModernTimes_OvenTest
{
}

public enum EModernTimes_OvenState
{
    eModernTimesOvenState_StateUnitialized = 0
}

public enum EModernTimes_OneWireMagneticStirrerDataIDs
{
    eModernTimes_OneWireMagneticStirrerCaseContainer = 1
}

public enum EModernTimesOneWireBypass
{
    eModernTimesOneWireBypassOff = 0,
    eModernTimesOneWireBypassOn = 1
}

public enum EModernTimes_SimulationMode
{
    eModernTimes_SimulationModeLongTerm = 1
}

namespace ModernTimes.dev.INTERFACE
{
    /// <summary>
    /// Sensors read through getSensorValueTest; numbered above the test channels so the two
    /// ranges do not meet.
    /// </summary>
    public enum EModernTimes_SensorId
    {
        eModernTimes_RackHomePositionSensor = 1000,
        eModernTimes_HomePositionArmSensorA,
        eModernTimes_HomePositionTowerSensorA,
        eModernTimes_HomePositionArmSensorB,
        eModernTimes_HomePositionTowerSensorB,
        eModernTimes_RotatePositionSensorA,
        eModernTimes_RotatePositionSensorB,
        eModernTimes_GTRotatePositionSensorA,
        eModernTimes_GTRotatePositionSensorB,
        eModernTimes_KFRotatePositionSensorA,
        eModernTimes_KFRotatePositionSensorB,
        eModernTimes_PXRotatePositionSensor,
        eModernTimes_PXBeakerDetectionSensor,
        eModernTimes_VialDetectionSensor,
        eModernTimes_SurfaceDetectionOuterFrontMiddleTowerA,
        eModernTimes_SurfaceDetectionOuterFrontMiddleTowerB,
        eModernTimes_SurfaceInitializationOuterFrontMiddleTowerA,
        eModernTimes_SurfaceInitializationOuterFrontMiddleTowerB
    }
}
