namespace PRIRONOR.Calralio.Balance.Properties {
    public partial class Text {
        
        public static string F2 {
            get {
                return ResourceManager.GetString("F2", resourceCulture);
            }
        }

        public static string FactoryLanguageInstruction {
            get {
                return ResourceManager.GetString("FactoryLanguageInstruction", resourceCulture);
            }
        }
        
        public static string FactoryLanguageTitle {
            get {
                return ResourceManager.GetString("FactoryLanguageTitle", resourceCulture);
            }
        }

        public static string FactoryStandardCalibrationAdjType {
            get {
                return ResourceManager.GetString("FactoryStandardCalibrationAdjType", resourceCulture);
            }
        }
        
        public static string FactoryZeroAdjustmentStartInstruction {
            get {
                return ResourceManager.GetString("FactoryZeroAdjustmentStartInstruction", resourceCulture);
            }
        }
        
        public static string FactoryZeroFailed {
            get {
                return ResourceManager.GetString("FactoryZeroFailed", resourceCulture);
            }
        }
        
        public static string FactoryZeroSuccess {
            get {
                return ResourceManager.GetString("FactoryZeroSuccess", resourceCulture);
            }
        }

        public static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }

        public static string FamilyCluster {
            get {
                return ResourceManager.GetString("FamilyCluster", resourceCulture);
            }
        }

        public static string FanOff {
            get {
                return ResourceManager.GetString("FanOff", resourceCulture);
            }
        }

        public static string FanOn {
            get {
                return ResourceManager.GetString("FanOn", resourceCulture);
            }
        }

        public static string Fast {
            get {
                return ResourceManager.GetString("Fast", resourceCulture);
            }
        }
        
        public static string FifeHundredD {
            get {
                return ResourceManager.GetString("FifeHundredD", resourceCulture);
            }
        }
        
        public static string Fifth {
            get {
                return ResourceManager.GetString("Fifth", resourceCulture);
            }
        }
        
        public static string FiftyD {
            get {
                return ResourceManager.GetString("FiftyD", resourceCulture);
            }
        }
        
        public static string FileCannotBeRead {
            get {
                return ResourceManager.GetString("FileCannotBeRead", resourceCulture);
            }
        }

        public static string FileCellId {
            get {
                return ResourceManager.GetString("FileCellId", resourceCulture);
            }
        }

    public static string FileDownloadTitle {
      get {
        return ResourceManager.GetString("FileDownloadTitle", resourceCulture);
      }
    }

    public static string FileIsLoaded {
      get {
        return ResourceManager.GetString("FileIsLoaded", resourceCulture);
      }
    }

    public static string FileIsLoadedWithErrors {
      get {
        return ResourceManager.GetString("FileIsLoadedWithErrors", resourceCulture);
      }
    }

    public static string FileName {
      get {
        return ResourceManager.GetString("FileName", resourceCulture);
      }
    }

    public static string FileNameComment {
      get {
        return ResourceManager.GetString("FileNameComment", resourceCulture);
      }
    }

    public static string FilePcbaId {
      get {
        return ResourceManager.GetString("FilePcbaId", resourceCulture);
      }
    }

    public static string FileSerialNumber {
      get {
        return ResourceManager.GetString("FileSerialNumber", resourceCulture);
      }
    }

    public static string FileToImport {
      get {
        return ResourceManager.GetString("FileToImport", resourceCulture);
      }
    }

    public static string FileToLoad {
      get {
        return ResourceManager.GetString("FileToLoad", resourceCulture);
      }
    }

    public static string FileType {
      get {
        return ResourceManager.GetString("FileType", resourceCulture);
      }
    }

    public static string FillEnvironmentSaveSuspendContinue {
      get {
        return ResourceManager.GetString("FillEnvironmentSaveSuspendContinue", resourceCulture);
      }
    }

    public static string FinalStepsInstruction {
      get {
        return ResourceManager.GetString("FinalStepsInstruction", resourceCulture);
      }
    }

    public static string FinalStepsModeSwitchingInstruction {
      get {
        return ResourceManager.GetString("FinalStepsModeSwitchingInstruction", resourceCulture);
      }
    }

    public static string FinalStepsStartInstruction {
      get {
        return ResourceManager.GetString("FinalStepsStartInstruction", resourceCulture);
      }
    }

    public static string FinalStepsTitle {
      get {
        return ResourceManager.GetString("FinalStepsTitle", resourceCulture);
      }
    }

    public static string FinishAdjustmentInstruction {
      get {
        return ResourceManager.GetString("FinishAdjustmentInstruction", resourceCulture);
      }
    }

    public static string Finished {
      get {
        return ResourceManager.GetString("Finished", resourceCulture);
      }
    }

    public static string FinishInstruction {
      get {
        return ResourceManager.GetString("FinishInstruction", resourceCulture);
      }
    }

    public static string FinishTestInstruction {
      get {
        return ResourceManager.GetString("FinishTestInstruction", resourceCulture);
      }
    }

    public static string FirmwareHistoryTitle {
      get {
        return ResourceManager.GetString("FirmwareHistoryTitle", resourceCulture);
      }
    }

    public static string First {
      get {
        return ResourceManager.GetString("First", resourceCulture);
      }
    }

    public static string FirstZeroLoadExpander {
      get {
        return ResourceManager.GetString("FirstZeroLoadExpander", resourceCulture);
      }
    }

    public static string Five {
            get {
                return ResourceManager.GetString("Five", resourceCulture);
            }
        }

        public static string FiveD {
            get {
                return ResourceManager.GetString("FiveD", resourceCulture);
            }
        }

        public static string FivePointExternal {
            get {
                return ResourceManager.GetString("FivePointExternal", resourceCulture);
            }
        }

        public static string FivePointExternalAdjType {
            get {
                return ResourceManager.GetString("FivePointExternalAdjType", resourceCulture);
            }
        }

        public static string FivePointExternalServiceLinearityAdjustmentTitle {
            get {
                return ResourceManager.GetString("FivePointExternalServiceLinearityAdjustmentTitle", resourceCulture);
            }
        }

        public static string FivePointUpExternalAdjType {
            get {
                return ResourceManager.GetString("FivePointUpExternalAdjType", resourceCulture);
            }
        }

        public static string Fixed {
            get {
                return ResourceManager.GetString("Fixed", resourceCulture);
            }
        }

        public static string FixedFilter {
            get {
                return ResourceManager.GetString("FixedFilter", resourceCulture);
            }
        }

        public static string Floor {
            get {
                return ResourceManager.GetString("Floor", resourceCulture);
            }
        }

        public static string FollowStrictlyInstructions {
            get {
                return ResourceManager.GetString("FollowStrictlyInstructions", resourceCulture);
            }
        }
        
        public static string FormatMemory {
            get {
                return ResourceManager.GetString("FormatMemory", resourceCulture);
            }
        }
        
        public static string FormatMemoryInstruction {
            get {
                return ResourceManager.GetString("FormatMemoryInstruction", resourceCulture);
            }
        }
        
        public static string FormattingMemory {
            get {
                return ResourceManager.GetString("FormattingMemory", resourceCulture);
            }
        }
        
        public static string FormulaWeighingApplication {
            get {
                return ResourceManager.GetString("FormulaWeighingApplication", resourceCulture);
            }
        }

        public static string Four {
            get {
                return ResourceManager.GetString("Four", resourceCulture);
            }
        }
        
        public static string Fourth {
            get {
                return ResourceManager.GetString("Fourth", resourceCulture);
            }
        }
        
        public static string FreeFactorFDividedByWApplication {
            get {
                return ResourceManager.GetString("FreeFactorFDividedByWApplication", resourceCulture);
            }
        }
        
        public static string FreeFactorFMultipliedByWApplication {
            get {
                return ResourceManager.GetString("FreeFactorFMultipliedByWApplication", resourceCulture);
            }
        }

        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }

        public static string FromCapacity {
            get {
                return ResourceManager.GetString("FromCapacity", resourceCulture);
            }
        }
        
        public static string Front {
            get {
                return ResourceManager.GetString("Front", resourceCulture);
            }
        }
        
        public static string FumeHood {
            get {
                return ResourceManager.GetString("FumeHood", resourceCulture);
            }
        }
        
        public static string FumeHoodFan {
            get {
                return ResourceManager.GetString("FumeHoodFan", resourceCulture);
            }
        }

        public static string FunctionalCheckInstruction {
            get {
                return ResourceManager.GetString("FunctionalCheckInstruction", resourceCulture);
            }
        }

        public static string FunctionCheckTitle {
            get {
                return ResourceManager.GetString("FunctionCheckTitle", resourceCulture);
            }
        }

        public static string FunctionNotSupportedByFirmware {
            get {
                return ResourceManager.GetString("FunctionNotSupportedByFirmware", resourceCulture);
            }
        }
        
        public static string FunktionTest {
            get {
                return ResourceManager.GetString("FunktionTest", resourceCulture);
            }
        }

        public static string G {
            get {
                return ResourceManager.GetString("G", resourceCulture);
            }
        }

        public static string GeneralTitle {
            get {
                return ResourceManager.GetString("GeneralTitle", resourceCulture);
            }
        }

        public static string GenerateReport {
            get {
                return ResourceManager.GetString("GenerateReport", resourceCulture);
            }
        }

        public static string GetDeviceConfiguration {
            get {
                return ResourceManager.GetString("GetDeviceConfiguration", resourceCulture);
            }
        }

        public static string GetElectricalConfiguration {
            get {
                return ResourceManager.GetString("GetElectricalConfiguration", resourceCulture);
            }
        }
    
        public static string GetTestLoadConfiguration {
            get {
                return ResourceManager.GetString("GetTestLoadConfiguration", resourceCulture);
            }
        }
    
        public static string GetTestResults {
            get {
                return ResourceManager.GetString("GetTestResults", resourceCulture);
            }
        }

        public static string Gn {
            get {
                return ResourceManager.GetString("Gn", resourceCulture);
            }
        }

        public static string GoBackSelectOneInternalWeight {
            get {
                return ResourceManager.GetString("GoBackSelectOneInternalWeight", resourceCulture);
            }
        }

        public static string GoToDsmMyWorkToCreateThePdf {
            get {
                return ResourceManager.GetString("GoToDsmMyWorkToCreateThePdf", resourceCulture);
            }
        }

        public static string Grid {
            get {
                return ResourceManager.GetString("Grid", resourceCulture);
            }
        }

        public static string HalfLoad {
            get {
                return ResourceManager.GetString("HalfLoad", resourceCulture);
            }
        }

        public static string Hanging {
            get {
                return ResourceManager.GetString("Hanging", resourceCulture);
            }
        }

        public static string HardwareVersion {
            get {
                return ResourceManager.GetString("HardwareVersion", resourceCulture);
            }
        }

        public static string HasMinWeigh {
            get {
                return ResourceManager.GetString("HasMinWeigh", resourceCulture);
            }
        }

        public static string HeaterOperatingSince {
            get {
                return ResourceManager.GetString("HeaterOperatingSince", resourceCulture);
            }
        }

        public static string HeaterOperatingTime {
            get {
                return ResourceManager.GetString("HeaterOperatingTime", resourceCulture);
            }
        }

        public static string HeightStopAdjustmentTitle {
            get {
                return ResourceManager.GetString("HeightStopAdjustmentTitle", resourceCulture);
            }
        }

        public static string HeightStopCorrectionDown {
            get {
                return ResourceManager.GetString("HeightStopCorrectionDown", resourceCulture);
            }
        }

        public static string HeightStopCorrectionNoCorrection {
            get {
                return ResourceManager.GetString("HeightStopCorrectionNoCorrection", resourceCulture);
            }
        }

        public static string HeightStopCorrectionUp {
            get {
                return ResourceManager.GetString("HeightStopCorrectionUp", resourceCulture);
            }
        }

        public static string HeightStopReadingPositionsInstruction {
            get {
                return ResourceManager.GetString("HeightStopReadingPositionsInstruction", resourceCulture);
            }
        }

        public static string HeightStopReadyInstruction {
            get {
                return ResourceManager.GetString("HeightStopReadyInstruction", resourceCulture);
            }
        }
        
        public static string HistoryMenuGroup {
            get {
                return ResourceManager.GetString("HistoryMenuGroup", resourceCulture);
            }
        }
        
        public static string HomeScreenUpdateFailed {
            get {
                return ResourceManager.GetString("HomeScreenUpdateFailed", resourceCulture);
            }
        }
        
        public static string HomeTitle {
            get {
                return ResourceManager.GetString("HomeTitle", resourceCulture);
            }
        }
        
        public static string HooverActivityTitle {
            get {
                return ResourceManager.GetString("HooverActivityTitle", resourceCulture);
            }
        }
        
        public static string Hoovering {
            get {
                return ResourceManager.GetString("Hoovering", resourceCulture);
            }
        }
        
        public static string HooveringFinishedInstruction {
            get {
                return ResourceManager.GetString("HooveringFinishedInstruction", resourceCulture);
            }
        }
        
        public static string HooverLogs {
            get {
                return ResourceManager.GetString("HooverLogs", resourceCulture);
            }
        }
        
        public static string HooverMessageCycleStarted {
            get {
                return ResourceManager.GetString("HooverMessageCycleStarted", resourceCulture);
            }
        }
        
        public static string HooverMessageExternalWeightsDown {
            get {
                return ResourceManager.GetString("HooverMessageExternalWeightsDown", resourceCulture);
            }
        }
        
        public static string HooverMessageExternalWeightsUp {
            get {
                return ResourceManager.GetString("HooverMessageExternalWeightsUp", resourceCulture);
            }
        }
        
        public static string HooverMessageFinished {
            get {
                return ResourceManager.GetString("HooverMessageFinished", resourceCulture);
            }
        }
        
        public static string HooverMessageFinishing {
            get {
                return ResourceManager.GetString("HooverMessageFinishing", resourceCulture);
            }
        }
        
        public static string HooverMessageInternalFirstWeightDown {
            get {
                return ResourceManager.GetString("HooverMessageInternalFirstWeightDown", resourceCulture);
            }
        }
        
        public static string HooverMessageInternalSecondWeightDown {
            get {
                return ResourceManager.GetString("HooverMessageInternalSecondWeightDown", resourceCulture);
            }
        }
        
        public static string HooverMessageInternalWeightsDown {
            get {
                return ResourceManager.GetString("HooverMessageInternalWeightsDown", resourceCulture);
            }
        }
        
        public static string HooverMessageInternalWeightsUp {
            get {
                return ResourceManager.GetString("HooverMessageInternalWeightsUp", resourceCulture);
            }
        }
        
        public static string HooverMessageReadEaromFinish {
            get {
                return ResourceManager.GetString("HooverMessageReadEaromFinish", resourceCulture);
            }
        }
        
        public static string HooverMessageReadEaromStart {
            get {
                return ResourceManager.GetString("HooverMessageReadEaromStart", resourceCulture);
            }
        }
        
        public static string HooverMessageStarted {
            get {
                return ResourceManager.GetString("HooverMessageStarted", resourceCulture);
            }
        }
        
        public static string HooverMessageStarting {
            get {
                return ResourceManager.GetString("HooverMessageStarting", resourceCulture);
            }
        }
        
        public static string HooverMessageStopped {
            get {
                return ResourceManager.GetString("HooverMessageStopped", resourceCulture);
            }
        }
        
        public static string HooverMessageStopping {
            get {
                return ResourceManager.GetString("HooverMessageStopping", resourceCulture);
            }
        }
        
        public static string HooverMessageWarningRecoverFail {
            get {
                return ResourceManager.GetString("HooverMessageWarningRecoverFail", resourceCulture);
            }
        }
        
        public static string HooverMessageWarningRecoverSuccess {
            get {
                return ResourceManager.GetString("HooverMessageWarningRecoverSuccess", resourceCulture);
            }
        }
        
        public static string HooverWorkInstruction {
            get {
                return ResourceManager.GetString("HooverWorkInstruction", resourceCulture);
            }
        }

        public static string HoursAbbreviation {
            get {
                return ResourceManager.GetString("HoursAbbreviation", resourceCulture);
            }
        }
        
        public static string Hundred {
            get {
                return ResourceManager.GetString("Hundred", resourceCulture);
            }
        }
        
        public static string HundredD {
            get {
                return ResourceManager.GetString("HundredD", resourceCulture);
            }
        }

        public static string ID {
            get {
                return ResourceManager.GetString("ID", resourceCulture);
            }
        }

        public static string IdDoesNotMatchForDownloadData {
            get {
                return ResourceManager.GetString("IdDoesNotMatchForDownloadData", resourceCulture);
            }
        }

        public static string IfNextIsClicked {
            get {
                return ResourceManager.GetString("IfNextIsClicked", resourceCulture);
            }
        }

        public static string Inactive {
            get {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }

        public static string InactiveAfterDoorOpen {
            get {
                return ResourceManager.GetString("InactiveAfterDoorOpen", resourceCulture);
            }
        }

        public static string IndicationObject {
            get {
                return ResourceManager.GetString("IndicationObject", resourceCulture);
            }
        }

        public static string IndustrialEthernet {
            get {
                return ResourceManager.GetString("IndustrialEthernet", resourceCulture);
            }
        }

        public static string InFiveYears {
            get {
                return ResourceManager.GetString("InFiveYears", resourceCulture);
            }
        }

        public static string InformationAsFound {
            get {
                return ResourceManager.GetString("InformationAsFound", resourceCulture);
            }
        }

        public static string InformationAsFoundMeasurements {
            get {
                return ResourceManager.GetString("InformationAsFoundMeasurements", resourceCulture);
            }
        }

        public static string InformationAsLeft {
            get {
                return ResourceManager.GetString("InformationAsLeft", resourceCulture);
            }
        }

        public static string InformationAsLeftMeasurements {
            get {
                return ResourceManager.GetString("InformationAsLeftMeasurements", resourceCulture);
            }
        }

        public static string InformSupervisorAboutDeviations {
            get {
                return ResourceManager.GetString("InformSupervisorAboutDeviations", resourceCulture);
            }
        }

        public static string InfoSignalVolume {
            get {
                return ResourceManager.GetString("InfoSignalVolume", resourceCulture);
            }
        }

        public static string InFourYears {
            get {
                return ResourceManager.GetString("InFourYears", resourceCulture);
            }
        }

        public static string InnerDraftShield {
            get {
                return ResourceManager.GetString("InnerDraftShield", resourceCulture);
            }
        }

        public static string InOneYear {
            get {
                return ResourceManager.GetString("InOneYear", resourceCulture);
            }
        }

        public static string InProgress {
            get {
                return ResourceManager.GetString("InProgress", resourceCulture);
            }
        }

        public static string InputLengthMustBeGreater {
            get {
                return ResourceManager.GetString("InputLengthMustBeGreater", resourceCulture);
            }
        }

        public static string InputLengthMustBeSmaller {
            get {
                return ResourceManager.GetString("InputLengthMustBeSmaller", resourceCulture);
            }
        }

        public static string InputMustBeInteger {
            get {
                return ResourceManager.GetString("InputMustBeInteger", resourceCulture);
            }
        }

        public static string InputValueMustBeDecimal {
            get {
                return ResourceManager.GetString("InputValueMustBeDecimal", resourceCulture);
            }
        }

        public static string InputValueMustBeGreater {
            get {
                return ResourceManager.GetString("InputValueMustBeGreater", resourceCulture);
            }
        }

        public static string InputValueMustBeSmaller {
            get {
                return ResourceManager.GetString("InputValueMustBeSmaller", resourceCulture);
            }
        }

        public static string InputValueMustBeSmallerOrEqual {
            get {
                return ResourceManager.GetString("InputValueMustBeSmallerOrEqual", resourceCulture);
            }
        }

        public static string InputValueMustNotContainNumbers {
            get {
                return ResourceManager.GetString("InputValueMustNotContainNumbers", resourceCulture);
            }
        }

        public static string InSixMonths {
            get {
                return ResourceManager.GetString("InSixMonths", resourceCulture);
            }
        }

        public static string Inspection {
            get {
                return ResourceManager.GetString("Inspection", resourceCulture);
            }
        }

        public static string InspectionInstruction {
            get {
                return ResourceManager.GetString("InspectionInstruction", resourceCulture);
            }
        }

        public static string InspectionInstructionsTitle {
            get {
                return ResourceManager.GetString("InspectionInstructionsTitle", resourceCulture);
            }
        }

        public static string InspectionStartInstruction {
            get {
                return ResourceManager.GetString("InspectionStartInstruction", resourceCulture);
            }
        }

        public static string InspectionTitle {
            get {
                return ResourceManager.GetString("InspectionTitle", resourceCulture);
            }
        }

        public static string Installation {
            get {
                return ResourceManager.GetString("Installation", resourceCulture);
            }
        }

        public static string InstructionsTitle {
            get {
                return ResourceManager.GetString("InstructionsTitle", resourceCulture);
            }
        }

        public static string InstrumentBusyError {
            get {
                return ResourceManager.GetString("InstrumentBusyError", resourceCulture);
            }
        }

        public static string InstrumentBusyInstruction {
            get {
                return ResourceManager.GetString("InstrumentBusyInstruction", resourceCulture);
            }
        }

        public static string Instrumentcommunicationfailure {
            get {
                return ResourceManager.GetString("Instrumentcommunicationfailure", resourceCulture);
            }
        }

        public static string InstrumentConfigurationReport {
            get {
                return ResourceManager.GetString("InstrumentConfigurationReport", resourceCulture);
            }
        }

        public static string InstrumentConfigurationReportTitle {
            get {
                return ResourceManager.GetString("InstrumentConfigurationReportTitle", resourceCulture);
            }
        }

        public static string InstrumentFamily {
            get {
                return ResourceManager.GetString("InstrumentFamily", resourceCulture);
            }
        }

        public static string InstrumentInterface {
            get {
                return ResourceManager.GetString("InstrumentInterface", resourceCulture);
            }
        }

        public static string Instrumentnotleveled {
            get {
                return ResourceManager.GetString("Instrumentnotleveled", resourceCulture);
            }
        }

        public static string InstrumentOutOfLevelClickNextWhenReady {
            get {
                return ResourceManager.GetString("InstrumentOutOfLevelClickNextWhenReady", resourceCulture);
            }
        }

        public static string InstrumentOutOfLevelToContinueClickStart {
            get {
                return ResourceManager.GetString("InstrumentOutOfLevelToContinueClickStart", resourceCulture);
            }
        }

        public static string InstrumentOverload {
            get {
                return ResourceManager.GetString("InstrumentOverload", resourceCulture);
            }
        }

        public static string InstrumentSettingsTitle {
            get {
                return ResourceManager.GetString("InstrumentSettingsTitle", resourceCulture);
            }
        }

        public static string InstrumentSetToReducedReadability {
            get {
                return ResourceManager.GetString("InstrumentSetToReducedReadability", resourceCulture);
            }
        }

        public static string InstrumentTimeout {
            get {
                return ResourceManager.GetString("InstrumentTimeout", resourceCulture);
            }
        }

        public static string InstrumentTitle {
            get {
                return ResourceManager.GetString("InstrumentTitle", resourceCulture);
            }
        }

        public static string InstrumentType {
            get {
                return ResourceManager.GetString("InstrumentType", resourceCulture);
            }
        }

        public static string InstrumentUnderload {
            get {
                return ResourceManager.GetString("InstrumentUnderload", resourceCulture);
            }
        }

        public static string Int2x3PtFineFactoryLinearizationAdjType {
            get {
                return ResourceManager.GetString("Int2x3PtFineFactoryLinearizationAdjType", resourceCulture);
            }
        }

        public static string Int2x3PtFineUserLinearizationAdjType {
            get {
                return ResourceManager.GetString("Int2x3PtFineUserLinearizationAdjType", resourceCulture);
            }
        }

        public static string Int3PtCoarseFactoryLinearizationAdjType {
            get {
                return ResourceManager.GetString("Int3PtCoarseFactoryLinearizationAdjType", resourceCulture);
            }
        }

        public static string Int3PtCoarseUserLinearizationAdjType {
            get {
                return ResourceManager.GetString("Int3PtCoarseUserLinearizationAdjType", resourceCulture);
            }
        }

        public static string Int3PtFineFactoryLinearizationAdjType {
            get {
                return ResourceManager.GetString("Int3PtFineFactoryLinearizationAdjType", resourceCulture);
            }
        }

        public static string Int3PtFineUserLinearizationAdjType {
            get {
                return ResourceManager.GetString("Int3PtFineUserLinearizationAdjType", resourceCulture);
            }
        }

        public static string IntermediateShelfPosition {
            get {
                return ResourceManager.GetString("IntermediateShelfPosition", resourceCulture);
            }
        }

        public static string Internal {
            get {
                return ResourceManager.GetString("Internal", resourceCulture);
            }
        }

        public static string InternalAdjustmentRunning {
            get {
                return ResourceManager.GetString("InternalAdjustmentRunning", resourceCulture);
            }
        }

        public static string InternalAndExternal {
            get {
                return ResourceManager.GetString("InternalAndExternal", resourceCulture);
            }
        }

        public static string InternalFactoryCalibrationAdjType {
            get {
                return ResourceManager.GetString("InternalFactoryCalibrationAdjType", resourceCulture);
            }
        }

        public static string InternalRepeatability {
            get {
                return ResourceManager.GetString("InternalRepeatability", resourceCulture);
            }
        }

        public static string InternalRepeatabilityFullLoad {
            get {
                return ResourceManager.GetString("InternalRepeatabilityFullLoad", resourceCulture);
            }
        }

        public static string InternalRepeatabilityHalfLoad {
            get {
                return ResourceManager.GetString("InternalRepeatabilityHalfLoad", resourceCulture);
            }
        }

        public static string InternalRepeatabilityTestTitle {
            get {
                return ResourceManager.GetString("InternalRepeatabilityTestTitle", resourceCulture);
            }
        }

        public static string InternalServiceSensitivityAdjustmentTitle {
            get {
                return ResourceManager.GetString("InternalServiceSensitivityAdjustmentTitle", resourceCulture);
            }
        }

        public static string InternalStartWeight {
            get {
                return ResourceManager.GetString("InternalStartWeight", resourceCulture);
            }
        }

        public static string InternalUserSensitivityAdjustmentTitle {
            get {
                return ResourceManager.GetString("InternalUserSensitivityAdjustmentTitle", resourceCulture);
            }
        }

        public static string InternalWeights {
            get {
                return ResourceManager.GetString("InternalWeights", resourceCulture);
            }
        }

        public static string InternalWeightTest {
            get {
                return ResourceManager.GetString("InternalWeightTest", resourceCulture);
            }
        }

        public static string InternalWeightTestAwaitFallbackStart {
            get {
                return ResourceManager.GetString("InternalWeightTestAwaitFallbackStart", resourceCulture);
            }
        }

        public static string InternalWeightTestInstruction {
            get {
                return ResourceManager.GetString("InternalWeightTestInstruction", resourceCulture);
            }
        }

        public static string InternalWeightTestTitle {
            get {
                return ResourceManager.GetString("InternalWeightTestTitle", resourceCulture);
            }
        }

        public static string InThreeMonths {
            get {
                return ResourceManager.GetString("InThreeMonths", resourceCulture);
            }
        }

        public static string InvalidBalanceUnitSettingError {
            get {
                return ResourceManager.GetString("InvalidBalanceUnitSettingError", resourceCulture);
            }
        }

        public static string InvalidBalanceUnitSettingInstruction {
            get {
                return ResourceManager.GetString("InvalidBalanceUnitSettingInstruction", resourceCulture);
            }
        }

        public static string InvalidBalanceUnitSettingInstructionWithUnit {
            get {
                return ResourceManager.GetString("InvalidBalanceUnitSettingInstructionWithUnit", resourceCulture);
            }
        }

        public static string InvalidDate {
            get {
                return ResourceManager.GetString("InvalidDate", resourceCulture);
            }
        }

        public static string InvalidDueToService {
            get {
                return ResourceManager.GetString("InvalidDueToService", resourceCulture);
            }
        }

        public static string InvalidDueToSoftwareUpdate {
            get {
                return ResourceManager.GetString("InvalidDueToSoftwareUpdate", resourceCulture);
            }
        }

        public static string InvalidSerialNumber {
            get {
                return ResourceManager.GetString("InvalidSerialNumber", resourceCulture);
            }
        }

        public static string IsDefault {
            get {
                return ResourceManager.GetString("IsDefault", resourceCulture);
            }
        }

        public static string ItemChanged {
            get {
                return ResourceManager.GetString("ItemChanged", resourceCulture);
            }
        }

        public static string IWantToPerformAsFoundEccentricity {
            get {
                return ResourceManager.GetString("IWantToPerformAsFoundEccentricity", resourceCulture);
            }
        }

        public static string IWantToPerformAsFoundLinearity {
            get {
                return ResourceManager.GetString("IWantToPerformAsFoundLinearity", resourceCulture);
            }
        }

        public static string IWantToPerformAsFoundRepeatability {
            get {
                return ResourceManager.GetString("IWantToPerformAsFoundRepeatability", resourceCulture);
            }
        }

        public static string Kg {
            get {
                return ResourceManager.GetString("Kg", resourceCulture);
            }
        }

        public static string LabXApplication {
            get {
                return ResourceManager.GetString("LabXApplication", resourceCulture);
            }
        }

        public static string LabXClientApplication {
            get {
                return ResourceManager.GetString("LabXClientApplication", resourceCulture);
            }
        }

        public static string LarsWillInstructWhenLevelCentered {
            get {
                return ResourceManager.GetString("LarsWillInstructWhenLevelCentered", resourceCulture);
            }
        }

        public static string LastCalibration {
            get {
                return ResourceManager.GetString("LastCalibration", resourceCulture);
            }
        }

        public static string LastServiceDate {
            get {
                return ResourceManager.GetString("LastServiceDate", resourceCulture);
            }
        }

        public static string Lb {
            get {
                return ResourceManager.GetString("Lb", resourceCulture);
            }
        }

        public static string LbOz {
            get {
                return ResourceManager.GetString("LbOz", resourceCulture);
            }
        }

        public static string LcdType {
            get {
                return ResourceManager.GetString("LcdType", resourceCulture);
            }
        }

        public static string LeastSquareLinearizationTitle {
            get {
                return ResourceManager.GetString("LeastSquareLinearizationTitle", resourceCulture);
            }
        }

        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }

        public static string LeftDraftShield {
            get {
                return ResourceManager.GetString("LeftDraftShield", resourceCulture);
            }
        }

        public static string Leftfront {
            get {
                return ResourceManager.GetString("Leftfront", resourceCulture);
            }
        }

        public static string Leftrear {
            get {
                return ResourceManager.GetString("Leftrear", resourceCulture);
            }
        }

        public static string Leveled {
            get {
                return ResourceManager.GetString("Leveled", resourceCulture);
            }
        }

        public static string LevelLightOff {
            get {
                return ResourceManager.GetString("LevelLightOff", resourceCulture);
            }
        }

        public static string LevelLightOn {
            get {
                return ResourceManager.GetString("LevelLightOn", resourceCulture);
            }
        }

        public static string LevelMatic {
            get {
                return ResourceManager.GetString("LevelMatic", resourceCulture);
            }
        }

        public static string LevelSensitivity {
            get {
                return ResourceManager.GetString("LevelSensitivity", resourceCulture);
            }
        }

        public static string LevelSensorAdjustmentInclineInstrumentInstruction {
            get {
                return ResourceManager.GetString("LevelSensorAdjustmentInclineInstrumentInstruction", resourceCulture);
            }
        }

        public static string LevelSensorAdjustmentInstrumentAdjustedInstruction {
            get {
                return ResourceManager.GetString("LevelSensorAdjustmentInstrumentAdjustedInstruction", resourceCulture);
            }
        }

        public static string LevelSensorAdjustmentLevelInstrumentInstruction {
            get {
                return ResourceManager.GetString("LevelSensorAdjustmentLevelInstrumentInstruction", resourceCulture);
            }
        }
    }
}
