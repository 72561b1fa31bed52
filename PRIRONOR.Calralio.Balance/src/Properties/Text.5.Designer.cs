namespace PRIRONOR.Calralio.Balance.Properties {
    using System;
    
    
    public partial class Text {
        
        public static string PleaseLoadReferenceWeightInstruction {
            get {
                return ResourceManager.GetString("PleaseLoadReferenceWeightInstruction", resourceCulture);
            }
        }
        
        public static string PleaseSelectAUnit {
            get {
                return ResourceManager.GetString("PleaseSelectAUnit", resourceCulture);
            }
        }
        
        public static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
        
        public static string PlusMinusWeighingApplication {
            get {
                return ResourceManager.GetString("PlusMinusWeighingApplication", resourceCulture);
            }
        }
        
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        public static string PowerUpTime {
            get {
                return ResourceManager.GetString("PowerUpTime", resourceCulture);
            }
        }
        
        public static string PreloadNumber {
            get {
                return ResourceManager.GetString("PreloadNumber", resourceCulture);
            }
        }
        
        public static string Preloadreading {
            get {
                return ResourceManager.GetString("Preloadreading", resourceCulture);
            }
        }
        
        public static string PreloadStep {
            get {
                return ResourceManager.GetString("PreloadStep", resourceCulture);
            }
        }
        
        public static string PreparationFinishInstruction {
            get {
                return ResourceManager.GetString("PreparationFinishInstruction", resourceCulture);
            }
        }
        
        public static string PreparationInstruction {
            get {
                return ResourceManager.GetString("PreparationInstruction", resourceCulture);
            }
        }
        
        public static string PreparationStartInstruction {
            get {
                return ResourceManager.GetString("PreparationStartInstruction", resourceCulture);
            }
        }
        
        public static string PreparationTitle {
            get {
                return ResourceManager.GetString("PreparationTitle", resourceCulture);
            }
        }
        
        public static string PrepareAdjustmentVideoLink {
            get {
                return ResourceManager.GetString("PrepareAdjustmentVideoLink", resourceCulture);
            }
        }
        
        public static string PrepareTheFollowingWeights {
            get {
                return ResourceManager.GetString("PrepareTheFollowingWeights", resourceCulture);
            }
        }
        
        public static string PrescalerExternalAdjType {
            get {
                return ResourceManager.GetString("PrescalerExternalAdjType", resourceCulture);
            }
        }
        
        public static string PrescalerInternalAdjType {
            get {
                return ResourceManager.GetString("PrescalerInternalAdjType", resourceCulture);
            }
        }
        
        public static string PrescalerOffsetExternalAdjType {
            get {
                return ResourceManager.GetString("PrescalerOffsetExternalAdjType", resourceCulture);
            }
        }
        
        public static string PressResetToContinue {
            get {
                return ResourceManager.GetString("PressResetToContinue", resourceCulture);
            }
        }
        
        public static string PretestResults {
            get {
                return ResourceManager.GetString("PretestResults", resourceCulture);
            }
        }
        
        public static string Procedure {
            get {
                return ResourceManager.GetString("Procedure", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsFoundOnly1 {
            get {
                return ResourceManager.GetString("ProcedureTextAsFoundOnly1", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsFoundOnly2 {
            get {
                return ResourceManager.GetString("ProcedureTextAsFoundOnly2", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsFoundOnly3 {
            get {
                return ResourceManager.GetString("ProcedureTextAsFoundOnly3", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsLeftAndAsFound1 {
            get {
                return ResourceManager.GetString("ProcedureTextAsLeftAndAsFound1", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsLeftAndAsFound2 {
            get {
                return ResourceManager.GetString("ProcedureTextAsLeftAndAsFound2", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsLeftAndAsFound3 {
            get {
                return ResourceManager.GetString("ProcedureTextAsLeftAndAsFound3", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsLeftAndAsFound4 {
            get {
                return ResourceManager.GetString("ProcedureTextAsLeftAndAsFound4", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsLeftOnly1 {
            get {
                return ResourceManager.GetString("ProcedureTextAsLeftOnly1", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsLeftOnly2 {
            get {
                return ResourceManager.GetString("ProcedureTextAsLeftOnly2", resourceCulture);
            }
        }
        
        public static string ProcedureTextAsLeftOnly3 {
            get {
                return ResourceManager.GetString("ProcedureTextAsLeftOnly3", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsFoundAndAsLeft1 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsFoundAndAsLeft1", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsFoundAndAsLeft2 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsFoundAndAsLeft2", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsFoundAndAsLeft3 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsFoundAndAsLeft3", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsFoundAndAsLeft4 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsFoundAndAsLeft4", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsFoundOnly1 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsFoundOnly1", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsFoundOnly2 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsFoundOnly2", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsFoundOnly3 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsFoundOnly3", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsLeftOnly1 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsLeftOnly1", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsLeftOnly2 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsLeftOnly2", resourceCulture);
            }
        }
        
        public static string ProcedureTextMXAsLeftOnly3 {
            get {
                return ResourceManager.GetString("ProcedureTextMXAsLeftOnly3", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsFoundAndAsLeft1 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsFoundAndAsLeft1", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsFoundAndAsLeft2 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsFoundAndAsLeft2", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsFoundAndAsLeft3 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsFoundAndAsLeft3", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsFoundAndAsLeft4 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsFoundAndAsLeft4", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsFoundOnly1 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsFoundOnly1", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsFoundOnly2 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsFoundOnly2", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsFoundOnly3 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsFoundOnly3", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsLeftOnly1 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsLeftOnly1", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsLeftOnly2 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsLeftOnly2", resourceCulture);
            }
        }
        
        public static string ProcedureTextXPRXSRAsLeftOnly3 {
            get {
                return ResourceManager.GetString("ProcedureTextXPRXSRAsLeftOnly3", resourceCulture);
            }
        }
        
        public static string ProceedToAsLeftTest {
            get {
                return ResourceManager.GetString("ProceedToAsLeftTest", resourceCulture);
            }
        }
        
        public static string ProcessTolerance {
            get {
                return ResourceManager.GetString("ProcessTolerance", resourceCulture);
            }
        }
        
        public static string ProductionCalibration {
            get {
                return ResourceManager.GetString("ProductionCalibration", resourceCulture);
            }
        }
        
        public static string ProductionDate {
            get {
                return ResourceManager.GetString("ProductionDate", resourceCulture);
            }
        }
        
        public static string ProductionLinearization {
            get {
                return ResourceManager.GetString("ProductionLinearization", resourceCulture);
            }
        }
        
        public static string Profilename {
            get {
                return ResourceManager.GetString("Profilename", resourceCulture);
            }
        }
        
        public static string Profileusedforcalibration {
            get {
                return ResourceManager.GetString("Profileusedforcalibration", resourceCulture);
            }
        }
        
        public static string PushInternalWeight {
            get {
                return ResourceManager.GetString("PushInternalWeight", resourceCulture);
            }
        }
        
        public static string PushInternalWeightStepName {
            get {
                return ResourceManager.GetString("PushInternalWeightStepName", resourceCulture);
            }
        }
        
        public static string PutNominalLoadOnPanInstruction {
            get {
                return ResourceManager.GetString("PutNominalLoadOnPanInstruction", resourceCulture);
            }
        }
        
        public static string QualityCodeMismatchInstruction {
            get {
                return ResourceManager.GetString("QualityCodeMismatchInstruction", resourceCulture);
            }
        }
        
        public static string QuantosServiceManual {
            get {
                return ResourceManager.GetString("QuantosServiceManual", resourceCulture);
            }
        }
        
        public static string Range {
            get {
                return ResourceManager.GetString("Range", resourceCulture);
            }
        }
        
        public static string Range1 {
            get {
                return ResourceManager.GetString("Range1", resourceCulture);
            }
        }
        
        public static string Range2 {
            get {
                return ResourceManager.GetString("Range2", resourceCulture);
            }
        }
        
        public static string Range3 {
            get {
                return ResourceManager.GetString("Range3", resourceCulture);
            }
        }
        
        public static string RangeFrom {
            get {
                return ResourceManager.GetString("RangeFrom", resourceCulture);
            }
        }
        
        public static string RangeTo {
            get {
                return ResourceManager.GetString("RangeTo", resourceCulture);
            }
        }
        
        public static string RawData {
            get {
                return ResourceManager.GetString("RawData", resourceCulture);
            }
        }
        
        public static string RdHooverActivityTitle {
            get {
                return ResourceManager.GetString("RdHooverActivityTitle", resourceCulture);
            }
        }
        
        public static string Readability {
            get {
                return ResourceManager.GetString("Readability", resourceCulture);
            }
        }
        
        public static string ReadabilityErrorMsg {
            get {
                return ResourceManager.GetString("ReadabilityErrorMsg", resourceCulture);
            }
        }
        
        public static string ReadabilityWarning {
            get {
                return ResourceManager.GetString("ReadabilityWarning", resourceCulture);
            }
        }
        
        public static string Reading {
            get {
                return ResourceManager.GetString("Reading", resourceCulture);
            }
        }
        
        public static string ReadingBalanceStatus {
            get {
                return ResourceManager.GetString("ReadingBalanceStatus", resourceCulture);
            }
        }
        
        public static string ReadingDataFromInstrument {
            get {
                return ResourceManager.GetString("ReadingDataFromInstrument", resourceCulture);
            }
        }
        
        public static string ReadinstructionbelowclickStartwhenready {
            get {
                return ResourceManager.GetString("ReadinstructionbelowclickStartwhenready", resourceCulture);
            }
        }
        
        public static string ReadPositions {
            get {
                return ResourceManager.GetString("ReadPositions", resourceCulture);
            }
        }
        
        public static string ReadyToFinishTheTask {
            get {
                return ResourceManager.GetString("ReadyToFinishTheTask", resourceCulture);
            }
        }
        
        public static string Recommended {
            get {
                return ResourceManager.GetString("Recommended", resourceCulture);
            }
        }
        
        public static string Rectangular {
            get {
                return ResourceManager.GetString("Rectangular", resourceCulture);
            }
        }
        
        public static string ReducedReadability {
            get {
                return ResourceManager.GetString("ReducedReadability", resourceCulture);
            }
        }
        
        public static string ReferenceManual {
            get {
                return ResourceManager.GetString("ReferenceManual", resourceCulture);
            }
        }
        
        public static string ReferencetocalibrationIDs {
            get {
                return ResourceManager.GetString("ReferencetocalibrationIDs", resourceCulture);
            }
        }
        
        public static string Referenceweight {
            get {
                return ResourceManager.GetString("Referenceweight", resourceCulture);
            }
        }
        
        public static string ReferenceWeightConventionalValue {
            get {
                return ResourceManager.GetString("ReferenceWeightConventionalValue", resourceCulture);
            }
        }
        
        public static string ReferenceWeights {
            get {
                return ResourceManager.GetString("ReferenceWeights", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string Reliable {
            get {
                return ResourceManager.GetString("Reliable", resourceCulture);
            }
        }
        
        public static string ReliableAndFast {
            get {
                return ResourceManager.GetString("ReliableAndFast", resourceCulture);
            }
        }
        
        public static string RemarksTitle {
            get {
                return ResourceManager.GetString("RemarksTitle", resourceCulture);
            }
        }
        
        public static string RemoveAllItemsFromWeighingPan {
            get {
                return ResourceManager.GetString("RemoveAllItemsFromWeighingPan", resourceCulture);
            }
        }
        
        public static string RemoveCauseAndRestartAdjustment {
            get {
                return ResourceManager.GetString("RemoveCauseAndRestartAdjustment", resourceCulture);
            }
        }
        
        public static string RemoveCauseAndRestartTest {
            get {
                return ResourceManager.GetString("RemoveCauseAndRestartTest", resourceCulture);
            }
        }
        
        public static string RemoveLastWeight {
            get {
                return ResourceManager.GetString("RemoveLastWeight", resourceCulture);
            }
        }
        
        public static string RemoveParameter {
            get {
                return ResourceManager.GetString("RemoveParameter", resourceCulture);
            }
        }
        
        public static string RemoveParts {
            get {
                return ResourceManager.GetString("RemoveParts", resourceCulture);
            }
        }
        
        public static string RemovePartsJalrato {
            get {
                return ResourceManager.GetString("RemovePartsJalrato", resourceCulture);
            }
        }
        
        public static string RemoveTestLoadAndPressNext {
            get {
                return ResourceManager.GetString("RemoveTestLoadAndPressNext", resourceCulture);
            }
        }
        
        public static string RemoveTestLoadPlacePreload {
            get {
                return ResourceManager.GetString("RemoveTestLoadPlacePreload", resourceCulture);
            }
        }
        
        public static string RemoveTestWeightAndClickInstruction {
            get {
                return ResourceManager.GetString("RemoveTestWeightAndClickInstruction", resourceCulture);
            }
        }
        
        public static string RemoveTestWeightInstruction {
            get {
                return ResourceManager.GetString("RemoveTestWeightInstruction", resourceCulture);
            }
        }
        
        public static string RemoveTestWeightOfInstruction {
            get {
                return ResourceManager.GetString("RemoveTestWeightOfInstruction", resourceCulture);
            }
        }
        
        public static string Removethetestload {
            get {
                return ResourceManager.GetString("Removethetestload", resourceCulture);
            }
        }
        
        public static string RemoveWeight {
            get {
                return ResourceManager.GetString("RemoveWeight", resourceCulture);
            }
        }
        
        public static string RepeatabilityABA {
            get {
                return ResourceManager.GetString("RepeatabilityABA", resourceCulture);
            }
        }
        
        public static string RepeatabilityABAextMCTestTitle {
            get {
                return ResourceManager.GetString("RepeatabilityABAextMCTestTitle", resourceCulture);
            }
        }
        
        public static string RepeatabilityAbaInternal {
            get {
                return ResourceManager.GetString("RepeatabilityAbaInternal", resourceCulture);
            }
        }
        
        public static string RepeatabilityABAintMCTestTitle {
            get {
                return ResourceManager.GetString("RepeatabilityABAintMCTestTitle", resourceCulture);
            }
        }
        
        public static string RepeatabilityAbaMandatory {
            get {
                return ResourceManager.GetString("RepeatabilityAbaMandatory", resourceCulture);
            }
        }
        
        public static string RepeatabilityAbaOptional {
            get {
                return ResourceManager.GetString("RepeatabilityAbaOptional", resourceCulture);
            }
        }
        
        public static string RepeatabilityABAWindowMc {
            get {
                return ResourceManager.GetString("RepeatabilityABAWindowMc", resourceCulture);
            }
        }
        
        public static string RepeatabilityABAWindowMcExtTestTitle {
            get {
                return ResourceManager.GetString("RepeatabilityABAWindowMcExtTestTitle", resourceCulture);
            }
        }
        
        public static string RepeatabilityCombinedextMCTestTitle {
            get {
                return ResourceManager.GetString("RepeatabilityCombinedextMCTestTitle", resourceCulture);
            }
        }
        
        public static string RepeatabilityCombinedMandatory {
            get {
                return ResourceManager.GetString("RepeatabilityCombinedMandatory", resourceCulture);
            }
        }
        
        public static string RepeatabilityCombinedOptional {
            get {
                return ResourceManager.GetString("RepeatabilityCombinedOptional", resourceCulture);
            }
        }
        
        public static string RepeatabilityMethods {
            get {
                return ResourceManager.GetString("RepeatabilityMethods", resourceCulture);
            }
        }
        
        public static string RepeatTestOrAdjust {
            get {
                return ResourceManager.GetString("RepeatTestOrAdjust", resourceCulture);
            }
        }
        
        public static string RepeatTestOrRepairBalance {
            get {
                return ResourceManager.GetString("RepeatTestOrRepairBalance", resourceCulture);
            }
        }
        
        public static string RepeatTestOrRepairBalanceInstruction {
            get {
                return ResourceManager.GetString("RepeatTestOrRepairBalanceInstruction", resourceCulture);
            }
        }
        
        public static string RepeatTheProcedureUntilCenterHighest {
            get {
                return ResourceManager.GetString("RepeatTheProcedureUntilCenterHighest", resourceCulture);
            }
        }
        
        public static string Repetitions {
            get {
                return ResourceManager.GetString("Repetitions", resourceCulture);
            }
        }
        
        public static string Replaced {
            get {
                return ResourceManager.GetString("Replaced", resourceCulture);
            }
        }
        
        public static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        public static string ReportAddInfoInstruction {
            get {
                return ResourceManager.GetString("ReportAddInfoInstruction", resourceCulture);
            }
        }
        
        public static string ReportCreationFailed {
            get {
                return ResourceManager.GetString("ReportCreationFailed", resourceCulture);
            }
        }
        
        public static string ReportDeviceNotInDsmMessage {
            get {
                return ResourceManager.GetString("ReportDeviceNotInDsmMessage", resourceCulture);
            }
        }
        
        public static string ReportExportedClickFinishInstruction {
            get {
                return ResourceManager.GetString("ReportExportedClickFinishInstruction", resourceCulture);
            }
        }
        
        public static string ReportExportedInstruction {
            get {
                return ResourceManager.GetString("ReportExportedInstruction", resourceCulture);
            }
        }
        
        public static string ReportExportFailed {
            get {
                return ResourceManager.GetString("ReportExportFailed", resourceCulture);
            }
        }
        
        public static string ReportIsSuccessfullySendToDsmMyWork {
            get {
                return ResourceManager.GetString("ReportIsSuccessfullySendToDsmMyWork", resourceCulture);
            }
        }
        
        public static string ReportSavedInstruction {
            get {
                return ResourceManager.GetString("ReportSavedInstruction", resourceCulture);
            }
        }
        
        public static string ReportSelectImportInstruction {
            get {
                return ResourceManager.GetString("ReportSelectImportInstruction", resourceCulture);
            }
        }
        
        public static string ReportsMenuGroup {
            get {
                return ResourceManager.GetString("ReportsMenuGroup", resourceCulture);
            }
        }
        
        public static string ReportUserRightsError {
            get {
                return ResourceManager.GetString("ReportUserRightsError", resourceCulture);
            }
        }
        
        public static string Requestanswered {
            get {
                return ResourceManager.GetString("Requestanswered", resourceCulture);
            }
        }
        
        public static string RequestedService {
            get {
                return ResourceManager.GetString("RequestedService", resourceCulture);
            }
        }
        
        public static string RequiredSafetyFactorIsNotAchieved {
            get {
                return ResourceManager.GetString("RequiredSafetyFactorIsNotAchieved", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string ResetPassword_s {
            get {
                return ResourceManager.GetString("ResetPassword_s", resourceCulture);
            }
        }
        
        public static string ResetStatus {
            get {
                return ResourceManager.GetString("ResetStatus", resourceCulture);
            }
        }
        
        public static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        public static string Result {
            get {
                return ResourceManager.GetString("Result", resourceCulture);
            }
        }
        
        public static string Results {
            get {
                return ResourceManager.GetString("Results", resourceCulture);
            }
        }
        
        public static string ResultsSeries {
            get {
                return ResourceManager.GetString("ResultsSeries", resourceCulture);
            }
        }
        
        public static string ReviewWeighingSettingsInstruction {
            get {
                return ResourceManager.GetString("ReviewWeighingSettingsInstruction", resourceCulture);
            }
        }
        
        public static string RewiewSelectCalibration {
            get {
                return ResourceManager.GetString("RewiewSelectCalibration", resourceCulture);
            }
        }
        
        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        public static string RightDraftShield {
            get {
                return ResourceManager.GetString("RightDraftShield", resourceCulture);
            }
        }
        
        public static string Rightfront {
            get {
                return ResourceManager.GetString("Rightfront", resourceCulture);
            }
        }
        
        public static string Rightrear {
            get {
                return ResourceManager.GetString("Rightrear", resourceCulture);
            }
        }
        
        public static string Room {
            get {
                return ResourceManager.GetString("Room", resourceCulture);
            }
        }
        
        public static string Round {
            get {
                return ResourceManager.GetString("Round", resourceCulture);
            }
        }
        
        public static string RoutineTestApplication {
            get {
                return ResourceManager.GetString("RoutineTestApplication", resourceCulture);
            }
        }
        
        public static string SafetyFactor {
            get {
                return ResourceManager.GetString("SafetyFactor", resourceCulture);
            }
        }
        
        public static string SaveToleranceProfileToBalance {
            get {
                return ResourceManager.GetString("SaveToleranceProfileToBalance", resourceCulture);
            }
        }
        
        public static string SearchByTDNR {
            get {
                return ResourceManager.GetString("SearchByTDNR", resourceCulture);
            }
        }
        
        public static string SearchByTypeName {
            get {
                return ResourceManager.GetString("SearchByTypeName", resourceCulture);
            }
        }
        
        public static string Second {
            get {
                return ResourceManager.GetString("Second", resourceCulture);
            }
        }
        
        public static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        public static string SecondsAbbreviation {
            get {
                return ResourceManager.GetString("SecondsAbbreviation", resourceCulture);
            }
        }
        
        public static string SecondUnit {
            get {
                return ResourceManager.GetString("SecondUnit", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string SelectAsFoundonlyAsLeftonlyAsFoundandAsLeft {
            get {
                return ResourceManager.GetString("SelectAsFoundonlyAsLeftonlyAsFoundandAsLeft", resourceCulture);
            }
        }
        
        public static string SelectCalibrationToPrepare {
            get {
                return ResourceManager.GetString("SelectCalibrationToPrepare", resourceCulture);
            }
        }
        
        public static string SelectCalibrationToPrepareWithRecertification {
            get {
                return ResourceManager.GetString("SelectCalibrationToPrepareWithRecertification", resourceCulture);
            }
        }
        
        public static string SelectDeselect {
            get {
                return ResourceManager.GetString("SelectDeselect", resourceCulture);
            }
        }
        
        public static string SelectFileInstruction {
            get {
                return ResourceManager.GetString("SelectFileInstruction", resourceCulture);
            }
        }
        
        public static string SelectFileTypeInstruction {
            get {
                return ResourceManager.GetString("SelectFileTypeInstruction", resourceCulture);
            }
        }
        
        public static string SelectFrequency {
            get {
                return ResourceManager.GetString("SelectFrequency", resourceCulture);
            }
        }
        
        public static string SelectNumberOfYears {
            get {
                return ResourceManager.GetString("SelectNumberOfYears", resourceCulture);
            }
        }
        
        public static string SelectOption {
            get {
                return ResourceManager.GetString("SelectOption", resourceCulture);
            }
        }
        
        public static string SelectOrType {
            get {
                return ResourceManager.GetString("SelectOrType", resourceCulture);
            }
        }
        
        public static string SelectSettingsServiceReminderClickFinish {
            get {
                return ResourceManager.GetString("SelectSettingsServiceReminderClickFinish", resourceCulture);
            }
        }
        
        public static string SelectThePasswordYouWantToReset {
            get {
                return ResourceManager.GetString("SelectThePasswordYouWantToReset", resourceCulture);
            }
        }
        
        public static string SelectToleranceProfileOrCreateNew {
            get {
                return ResourceManager.GetString("SelectToleranceProfileOrCreateNew", resourceCulture);
            }
        }
        
        public static string SelectTypeDataInstruction {
            get {
                return ResourceManager.GetString("SelectTypeDataInstruction", resourceCulture);
            }
        }
        
        public static string SendTestOrder {
            get {
                return ResourceManager.GetString("SendTestOrder", resourceCulture);
            }
        }
        
        public static string Sensitivity {
            get {
                return ResourceManager.GetString("Sensitivity", resourceCulture);
            }
        }
        
        public static string SensitivityOffset {
            get {
                return ResourceManager.GetString("SensitivityOffset", resourceCulture);
            }
        }
        
        public static string SensorError {
            get {
                return ResourceManager.GetString("SensorError", resourceCulture);
            }
        }
        
        public static string SensorLightingOperation {
            get {
                return ResourceManager.GetString("SensorLightingOperation", resourceCulture);
            }
        }
        
        public static string SensorMode {
            get {
                return ResourceManager.GetString("SensorMode", resourceCulture);
            }
        }
        
        public static string SensorNotAvailable {
            get {
                return ResourceManager.GetString("SensorNotAvailable", resourceCulture);
            }
        }
        
        public static string SeparateElectronic {
            get {
                return ResourceManager.GetString("SeparateElectronic", resourceCulture);
            }
        }
        
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        public static string SerialNumberInstruction {
            get {
                return ResourceManager.GetString("SerialNumberInstruction", resourceCulture);
            }
        }
        
        public static string SerialNumberTitle {
            get {
                return ResourceManager.GetString("SerialNumberTitle", resourceCulture);
            }
        }
        
        public static string Service {
            get {
                return ResourceManager.GetString("Service", resourceCulture);
            }
        }
        
        public static string ServiceCounter {
            get {
                return ResourceManager.GetString("ServiceCounter", resourceCulture);
            }
        }
        
        public static string ServiceDataWorkflowTitle {
            get {
                return ResourceManager.GetString("ServiceDataWorkflowTitle", resourceCulture);
            }
        }
        
        public static string ServiceDate {
            get {
                return ResourceManager.GetString("ServiceDate", resourceCulture);
            }
        }
        
        public static string ServiceDateInstruction {
            get {
                return ResourceManager.GetString("ServiceDateInstruction", resourceCulture);
            }
        }
        
        public static string ServiceDateSubinstruction {
            get {
                return ResourceManager.GetString("ServiceDateSubinstruction", resourceCulture);
            }
        }
        
        public static string ServiceDateTitle {
            get {
                return ResourceManager.GetString("ServiceDateTitle", resourceCulture);
            }
        }
        
        public static string ServiceDateTodayOnlyInstruction {
            get {
                return ResourceManager.GetString("ServiceDateTodayOnlyInstruction", resourceCulture);
            }
        }
        
        public static string ServiceHistoryTitle {
            get {
                return ResourceManager.GetString("ServiceHistoryTitle", resourceCulture);
            }
        }
        
        public static string ServiceManualLink {
            get {
                return ResourceManager.GetString("ServiceManualLink", resourceCulture);
            }
        }
        
        public static string ServiceManualXprMicroBalances {
            get {
                return ResourceManager.GetString("ServiceManualXprMicroBalances", resourceCulture);
            }
        }
        
        public static string ServiceMenu {
            get {
                return ResourceManager.GetString("ServiceMenu", resourceCulture);
            }
        }
        
        public static string ServiceMenuAccessSetting {
            get {
                return ResourceManager.GetString("ServiceMenuAccessSetting", resourceCulture);
            }
        }
        
        public static string ServiceMenuLockInstruction {
            get {
                return ResourceManager.GetString("ServiceMenuLockInstruction", resourceCulture);
            }
        }
        
        public static string ServiceMenuLockTitle {
            get {
                return ResourceManager.GetString("ServiceMenuLockTitle", resourceCulture);
            }
        }
        
        public static string ServiceProfile {
            get {
                return ResourceManager.GetString("ServiceProfile", resourceCulture);
            }
        }
        
        public static string ServiceProfiles {
            get {
                return ResourceManager.GetString("ServiceProfiles", resourceCulture);
            }
        }
        
        public static string ServiceProviderAddress {
            get {
                return ResourceManager.GetString("ServiceProviderAddress", resourceCulture);
            }
        }
        
        public static string ServiceProviderInstruction {
            get {
                return ResourceManager.GetString("ServiceProviderInstruction", resourceCulture);
            }
        }
        
        public static string ServiceProviderSubinstruction {
            get {
                return ResourceManager.GetString("ServiceProviderSubinstruction", resourceCulture);
            }
        }
        
        public static string ServiceProviderTitle {
            get {
                return ResourceManager.GetString("ServiceProviderTitle", resourceCulture);
            }
        }
        
        public static string ServiceTechnician {
            get {
                return ResourceManager.GetString("ServiceTechnician", resourceCulture);
            }
        }
        
        public static string ServiceTechnicianName {
            get {
                return ResourceManager.GetString("ServiceTechnicianName", resourceCulture);
            }
        }
        
        public static string ServiceTechnicianSubinstruction {
            get {
                return ResourceManager.GetString("ServiceTechnicianSubinstruction", resourceCulture);
            }
        }
        
        public static string ServiceToleranceProfile {
            get {
                return ResourceManager.GetString("ServiceToleranceProfile", resourceCulture);
            }
        }
        
        public static string SetFactoryZeroAdjustmentTitle {
            get {
                return ResourceManager.GetString("SetFactoryZeroAdjustmentTitle", resourceCulture);
            }
        }
        
        public static string SetFootScrewToInitialPosition {
            get {
                return ResourceManager.GetString("SetFootScrewToInitialPosition", resourceCulture);
            }
        }
        
        public static string SetServiceIconWorkingHours {
            get {
                return ResourceManager.GetString("SetServiceIconWorkingHours", resourceCulture);
            }
        }
    }
}
