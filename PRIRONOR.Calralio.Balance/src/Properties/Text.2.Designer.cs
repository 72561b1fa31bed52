namespace PRIRONOR.Calralio.Balance.Properties {
    using System;
    
    
    public partial class Text {
        
        public static string ChecklistsMenuGroup {
            get {
                return ResourceManager.GetString("ChecklistsMenuGroup", resourceCulture);
            }
        }
        
        public static string CheckOnSafetyMeasures {
            get {
                return ResourceManager.GetString("CheckOnSafetyMeasures", resourceCulture);
            }
        }
        
        public static string CheckOrder {
            get {
                return ResourceManager.GetString("CheckOrder", resourceCulture);
            }
        }
        
        public static string CheckPanSupportJalrato {
            get {
                return ResourceManager.GetString("CheckPanSupportJalrato", resourceCulture);
            }
        }
        
        public static string CheckProtectiveCover {
            get {
                return ResourceManager.GetString("CheckProtectiveCover", resourceCulture);
            }
        }
        
        public static string CheckRemoveRemovableParts {
            get {
                return ResourceManager.GetString("CheckRemoveRemovableParts", resourceCulture);
            }
        }
        
        public static string CheckSurrondings {
            get {
                return ResourceManager.GetString("CheckSurrondings", resourceCulture);
            }
        }
        
        public static string CheckVessel {
            get {
                return ResourceManager.GetString("CheckVessel", resourceCulture);
            }
        }
        
        public static string CheckVesselSupport {
            get {
                return ResourceManager.GetString("CheckVesselSupport", resourceCulture);
            }
        }
        
        public static string CheckWeighing {
            get {
                return ResourceManager.GetString("CheckWeighing", resourceCulture);
            }
        }
        
        public static string CheckWeighingPan {
            get {
                return ResourceManager.GetString("CheckWeighingPan", resourceCulture);
            }
        }
        
        public static string CheckWeighingPanJalrato {
            get {
                return ResourceManager.GetString("CheckWeighingPanJalrato", resourceCulture);
            }
        }
        
        public static string CheckWhoIsInCharge {
            get {
                return ResourceManager.GetString("CheckWhoIsInCharge", resourceCulture);
            }
        }
        
        public static string ChooseCalibration {
            get {
                return ResourceManager.GetString("ChooseCalibration", resourceCulture);
            }
        }
        
        public static string ChooseWhichInformation {
            get {
                return ResourceManager.GetString("ChooseWhichInformation", resourceCulture);
            }
        }
        
        public static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        public static string CleanBalanceHousing {
            get {
                return ResourceManager.GetString("CleanBalanceHousing", resourceCulture);
            }
        }
        
        public static string CleanBalanceHousingJalrato {
            get {
                return ResourceManager.GetString("CleanBalanceHousingJalrato", resourceCulture);
            }
        }
        
        public static string Cleaning {
            get {
                return ResourceManager.GetString("Cleaning", resourceCulture);
            }
        }
        
        public static string CleaningAndInspectionInstruction {
            get {
                return ResourceManager.GetString("CleaningAndInspectionInstruction", resourceCulture);
            }
        }
        
        public static string CleaningAndInspectionInstructionsTitle {
            get {
                return ResourceManager.GetString("CleaningAndInspectionInstructionsTitle", resourceCulture);
            }
        }
        
        public static string CleaningAndInspectionTitle {
            get {
                return ResourceManager.GetString("CleaningAndInspectionTitle", resourceCulture);
            }
        }
        
        public static string CleaningAndInspectionWorkflowTitle {
            get {
                return ResourceManager.GetString("CleaningAndInspectionWorkflowTitle", resourceCulture);
            }
        }
        
        public static string CleaningInstruction {
            get {
                return ResourceManager.GetString("CleaningInstruction", resourceCulture);
            }
        }
        
        public static string CleaningInstructionsTitle {
            get {
                return ResourceManager.GetString("CleaningInstructionsTitle", resourceCulture);
            }
        }
        
        public static string CleaningStartInstruction {
            get {
                return ResourceManager.GetString("CleaningStartInstruction", resourceCulture);
            }
        }
        
        public static string CleaningTitle {
            get {
                return ResourceManager.GetString("CleaningTitle", resourceCulture);
            }
        }
        
        public static string CleanInsideBalance {
            get {
                return ResourceManager.GetString("CleanInsideBalance", resourceCulture);
            }
        }
        
        public static string CleanInternalWeight {
            get {
                return ResourceManager.GetString("CleanInternalWeight", resourceCulture);
            }
        }
        
        public static string CleanLoadReceivingArea {
            get {
                return ResourceManager.GetString("CleanLoadReceivingArea", resourceCulture);
            }
        }
        
        public static string CleanParts {
            get {
                return ResourceManager.GetString("CleanParts", resourceCulture);
            }
        }
        
        public static string CleanPartsJalrato {
            get {
                return ResourceManager.GetString("CleanPartsJalrato", resourceCulture);
            }
        }
        
        public static string CleanSurrounding {
            get {
                return ResourceManager.GetString("CleanSurrounding", resourceCulture);
            }
        }
        
        public static string ClearCounterInstruction {
            get {
                return ResourceManager.GetString("ClearCounterInstruction", resourceCulture);
            }
        }
        
        public static string ClearCounterInstruction2 {
            get {
                return ResourceManager.GetString("ClearCounterInstruction2", resourceCulture);
            }
        }
        
        public static string ClearCounterTitle {
            get {
                return ResourceManager.GetString("ClearCounterTitle", resourceCulture);
            }
        }
        
        public static string ClickFinishInstruction {
            get {
                return ResourceManager.GetString("ClickFinishInstruction", resourceCulture);
            }
        }
        
        public static string ClickFinishToCloseTheActivity {
            get {
                return ResourceManager.GetString("ClickFinishToCloseTheActivity", resourceCulture);
            }
        }
        
        public static string ClickFinishToCloseTheAdjustment {
            get {
                return ResourceManager.GetString("ClickFinishToCloseTheAdjustment", resourceCulture);
            }
        }
        
        public static string ClickGenerateReportToSendReportToDsm {
            get {
                return ResourceManager.GetString("ClickGenerateReportToSendReportToDsm", resourceCulture);
            }
        }
        
        public static string ClickNextInstruction {
            get {
                return ResourceManager.GetString("ClickNextInstruction", resourceCulture);
            }
        }
        
        public static string ClickNextToCompleteTheCalibrationData {
            get {
                return ResourceManager.GetString("ClickNextToCompleteTheCalibrationData", resourceCulture);
            }
        }
        
        public static string ClickNextToCreateTheReport {
            get {
                return ResourceManager.GetString("ClickNextToCreateTheReport", resourceCulture);
            }
        }
        
        public static string ClickNextToLoadTheCalibrationDataOnTheBalance {
            get {
                return ResourceManager.GetString("ClickNextToLoadTheCalibrationDataOnTheBalance", resourceCulture);
            }
        }
        
        public static string ClickNextToLoadTheData {
            get {
                return ResourceManager.GetString("ClickNextToLoadTheData", resourceCulture);
            }
        }
        
        public static string ClickNextToLoadTheFile {
            get {
                return ResourceManager.GetString("ClickNextToLoadTheFile", resourceCulture);
            }
        }
        
        public static string ClickNextToTakeWeightInstruction {
            get {
                return ResourceManager.GetString("ClickNextToTakeWeightInstruction", resourceCulture);
            }
        }
        
        public static string ClickNextWhenReady {
            get {
                return ResourceManager.GetString("ClickNextWhenReady", resourceCulture);
            }
        }
        
        public static string ClickStartInstruction {
            get {
                return ResourceManager.GetString("ClickStartInstruction", resourceCulture);
            }
        }
        
        public static string CloseAllDoors {
            get {
                return ResourceManager.GetString("CloseAllDoors", resourceCulture);
            }
        }
        
        public static string CloseBalance {
            get {
                return ResourceManager.GetString("CloseBalance", resourceCulture);
            }
        }
        
        public static string CloseDoor {
            get {
                return ResourceManager.GetString("CloseDoor", resourceCulture);
            }
        }
        
        public static string CloseInternalWeightChamber {
            get {
                return ResourceManager.GetString("CloseInternalWeightChamber", resourceCulture);
            }
        }
        
        public static string ClusterCodeMismatchInstruction {
            get {
                return ResourceManager.GetString("ClusterCodeMismatchInstruction", resourceCulture);
            }
        }
        
        public static string CollectingData {
            get {
                return ResourceManager.GetString("CollectingData", resourceCulture);
            }
        }
        
        public static string Combined {
            get {
                return ResourceManager.GetString("Combined", resourceCulture);
            }
        }
        
        public static string CompleteAdjustments {
            get {
                return ResourceManager.GetString("CompleteAdjustments", resourceCulture);
            }
        }
        
        public static string CompleteCalibrationDataEnterTheMinWeighDataFromCalibrationCertificate {
            get {
                return ResourceManager.GetString("CompleteCalibrationDataEnterTheMinWeighDataFromCalibrationCertificate", resourceCulture);
            }
        }
        
        public static string CompleteServiceReport {
            get {
                return ResourceManager.GetString("CompleteServiceReport", resourceCulture);
            }
        }
        
        public static string Component {
            get {
                return ResourceManager.GetString("Component", resourceCulture);
            }
        }
        
        public static string ComponentInformation {
            get {
                return ResourceManager.GetString("ComponentInformation", resourceCulture);
            }
        }
        
        public static string ConfigurationMenuGroup {
            get {
                return ResourceManager.GetString("ConfigurationMenuGroup", resourceCulture);
            }
        }
        
        public static string ConfirmAdjSettingsInstructionPlace {
            get {
                return ResourceManager.GetString("ConfirmAdjSettingsInstructionPlace", resourceCulture);
            }
        }
        
        public static string ConfirmAdjustmentSettingsInstruction {
            get {
                return ResourceManager.GetString("ConfirmAdjustmentSettingsInstruction", resourceCulture);
            }
        }
        
        public static string ConfirmEnvironment {
            get {
                return ResourceManager.GetString("ConfirmEnvironment", resourceCulture);
            }
        }
        
        public static string ConfirmHooverSettingsInstruction {
            get {
                return ResourceManager.GetString("ConfirmHooverSettingsInstruction", resourceCulture);
            }
        }
        
        public static string ConfirmInstrumentIsCleanAndReadyForUse {
            get {
                return ResourceManager.GetString("ConfirmInstrumentIsCleanAndReadyForUse", resourceCulture);
            }
        }
        
        public static string ConfirmTestSettingsInstruction {
            get {
                return ResourceManager.GetString("ConfirmTestSettingsInstruction", resourceCulture);
            }
        }
        
        public static string ConfirmWithNextInstruction {
            get {
                return ResourceManager.GetString("ConfirmWithNextInstruction", resourceCulture);
            }
        }
        
        public static string ConfirmWorkAreaIsClean {
            get {
                return ResourceManager.GetString("ConfirmWorkAreaIsClean", resourceCulture);
            }
        }
        
        public static string ConnectedDeviceObject {
            get {
                return ResourceManager.GetString("ConnectedDeviceObject", resourceCulture);
            }
        }
        
        public static string ConnectionLostPlease {
            get {
                return ResourceManager.GetString("ConnectionLostPlease", resourceCulture);
            }
        }
        
        public static string ConnectionToInstrumentInterrupted {
            get {
                return ResourceManager.GetString("ConnectionToInstrumentInterrupted", resourceCulture);
            }
        }
        
        public static string ContactInformation {
            get {
                return ResourceManager.GetString("ContactInformation", resourceCulture);
            }
        }
        
        public static string ContentType {
            get {
                return ResourceManager.GetString("ContentType", resourceCulture);
            }
        }
        
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        public static string ContinuousMode {
            get {
                return ResourceManager.GetString("ContinuousMode", resourceCulture);
            }
        }
        
        public static string ControlWeighing {
            get {
                return ResourceManager.GetString("ControlWeighing", resourceCulture);
            }
        }
        
        public static string ConventionalWeight {
            get {
                return ResourceManager.GetString("ConventionalWeight", resourceCulture);
            }
        }
        
        public static string CorrectAccordingEccentricityAdjustment {
            get {
                return ResourceManager.GetString("CorrectAccordingEccentricityAdjustment", resourceCulture);
            }
        }
        
        public static string Correction {
            get {
                return ResourceManager.GetString("Correction", resourceCulture);
            }
        }
        
        public static string Counters {
            get {
                return ResourceManager.GetString("Counters", resourceCulture);
            }
        }
        
        public static string CountersClearedInstruction {
            get {
                return ResourceManager.GetString("CountersClearedInstruction", resourceCulture);
            }
        }
        
        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        public static string CreateMcCertificateTitle {
            get {
                return ResourceManager.GetString("CreateMcCertificateTitle", resourceCulture);
            }
        }
        
        public static string CreateMinWeighSelectedInstruction {
            get {
                return ResourceManager.GetString("CreateMinWeighSelectedInstruction", resourceCulture);
            }
        }
        
        public static string CreateNewMinWeighText {
            get {
                return ResourceManager.GetString("CreateNewMinWeighText", resourceCulture);
            }
        }
        
        public static string CreateSmartCheckReport {
            get {
                return ResourceManager.GetString("CreateSmartCheckReport", resourceCulture);
            }
        }
        
        public static string Criterion {
            get {
                return ResourceManager.GetString("Criterion", resourceCulture);
            }
        }
        
        public static string Ct {
            get {
                return ResourceManager.GetString("Ct", resourceCulture);
            }
        }
        
        public static string Current {
            get {
                return ResourceManager.GetString("Current", resourceCulture);
            }
        }
        
        public static string CurrentBatteryChangeDate {
            get {
                return ResourceManager.GetString("CurrentBatteryChangeDate", resourceCulture);
            }
        }
        
        public static string CurrentlyLoadedTdnr {
            get {
                return ResourceManager.GetString("CurrentlyLoadedTdnr", resourceCulture);
            }
        }
        
        public static string CurrentNextCalibrationDate {
            get {
                return ResourceManager.GetString("CurrentNextCalibrationDate", resourceCulture);
            }
        }
        
        public static string CurrentValue {
            get {
                return ResourceManager.GetString("CurrentValue", resourceCulture);
            }
        }
        
        public static string CustomerCommunication {
            get {
                return ResourceManager.GetString("CustomerCommunication", resourceCulture);
            }
        }
        
        public static string CustomerStandardAdjustmentTitle {
            get {
                return ResourceManager.GetString("CustomerStandardAdjustmentTitle", resourceCulture);
            }
        }
        
        public static string Customized {
            get {
                return ResourceManager.GetString("Customized", resourceCulture);
            }
        }
        
        public static string CustomUnit1 {
            get {
                return ResourceManager.GetString("CustomUnit1", resourceCulture);
            }
        }
        
        public static string Data {
            get {
                return ResourceManager.GetString("Data", resourceCulture);
            }
        }
        
        public static string DataDownloadFailedIntruction {
            get {
                return ResourceManager.GetString("DataDownloadFailedIntruction", resourceCulture);
            }
        }
        
        public static string DataMenuGroup {
            get {
                return ResourceManager.GetString("DataMenuGroup", resourceCulture);
            }
        }
        
        public static string DataSuccesfullyLoaded {
            get {
                return ResourceManager.GetString("DataSuccesfullyLoaded", resourceCulture);
            }
        }
        
        public static string DateCannotExceed2099 {
            get {
                return ResourceManager.GetString("DateCannotExceed2099", resourceCulture);
            }
        }
        
        public static string DateInThePastNotAllowed {
            get {
                return ResourceManager.GetString("DateInThePastNotAllowed", resourceCulture);
            }
        }
        
        public static string DateMustNotExceed {
            get {
                return ResourceManager.GetString("DateMustNotExceed", resourceCulture);
            }
        }
        
        public static string DateOfIssue {
            get {
                return ResourceManager.GetString("DateOfIssue", resourceCulture);
            }
        }
        
        public static string DateTime {
            get {
                return ResourceManager.GetString("DateTime", resourceCulture);
            }
        }
        
        public static string DayAndTimeFact {
            get {
                return ResourceManager.GetString("DayAndTimeFact", resourceCulture);
            }
        }
        
        public static string DectivateServiceReminderBalance {
            get {
                return ResourceManager.GetString("DectivateServiceReminderBalance", resourceCulture);
            }
        }
        
        public static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        public static string DefaultLanguage {
            get {
                return ResourceManager.GetString("DefaultLanguage", resourceCulture);
            }
        }
        
        public static string DefaultToleranceProfileNotAllowedToDelete {
            get {
                return ResourceManager.GetString("DefaultToleranceProfileNotAllowedToDelete", resourceCulture);
            }
        }
        
        public static string DefineEditMinWeigh {
            get {
                return ResourceManager.GetString("DefineEditMinWeigh", resourceCulture);
            }
        }
        
        public static string DefineNextStepsInstruction {
            get {
                return ResourceManager.GetString("DefineNextStepsInstruction", resourceCulture);
            }
        }
        
        public static string DefineNextStepsTitle {
            get {
                return ResourceManager.GetString("DefineNextStepsTitle", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteCalibration {
            get {
                return ResourceManager.GetString("DeleteCalibration", resourceCulture);
            }
        }
        
        public static string DeleteMinWeighMethod {
            get {
                return ResourceManager.GetString("DeleteMinWeighMethod", resourceCulture);
            }
        }
        
        public static string DeleteMinWeighMethodConfirmation {
            get {
                return ResourceManager.GetString("DeleteMinWeighMethodConfirmation", resourceCulture);
            }
        }
        
        public static string DeleteToleranceProfile {
            get {
                return ResourceManager.GetString("DeleteToleranceProfile", resourceCulture);
            }
        }
        
        public static string DeleteToleranceProfileConfirmation {
            get {
                return ResourceManager.GetString("DeleteToleranceProfileConfirmation", resourceCulture);
            }
        }
        
        public static string DeleteToleranceProfileNotPossibleMessage {
            get {
                return ResourceManager.GetString("DeleteToleranceProfileNotPossibleMessage", resourceCulture);
            }
        }
        
        public static string DeletingMinWeigh {
            get {
                return ResourceManager.GetString("DeletingMinWeigh", resourceCulture);
            }
        }
        
        public static string DensityApplication {
            get {
                return ResourceManager.GetString("DensityApplication", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string Deviation {
            get {
                return ResourceManager.GetString("Deviation", resourceCulture);
            }
        }
        
        public static string DeviationAba {
            get {
                return ResourceManager.GetString("DeviationAba", resourceCulture);
            }
        }
        
        public static string DeviationAbsolute {
            get {
                return ResourceManager.GetString("DeviationAbsolute", resourceCulture);
            }
        }
        
        public static string DeviceCannotBeFound {
            get {
                return ResourceManager.GetString("DeviceCannotBeFound", resourceCulture);
            }
        }
        
        public static string DeviceConfigurationFile {
            get {
                return ResourceManager.GetString("DeviceConfigurationFile", resourceCulture);
            }
        }
        
        public static string DeviceConfigurationTitle {
            get {
                return ResourceManager.GetString("DeviceConfigurationTitle", resourceCulture);
            }
        }
        
        public static string DeviceModelDsmModelNotEqual {
            get {
                return ResourceManager.GetString("DeviceModelDsmModelNotEqual", resourceCulture);
            }
        }
        
        public static string DeviceNotInDsmMessage {
            get {
                return ResourceManager.GetString("DeviceNotInDsmMessage", resourceCulture);
            }
        }
        
        public static string DeviceNotListedInDsm {
            get {
                return ResourceManager.GetString("DeviceNotListedInDsm", resourceCulture);
            }
        }
        
        public static string DeviceReadabilityDsmReadabilityNotEqual {
            get {
                return ResourceManager.GetString("DeviceReadabilityDsmReadabilityNotEqual", resourceCulture);
            }
        }
        
        public static string DeviceSerialDsmSerialNotEqual {
            get {
                return ResourceManager.GetString("DeviceSerialDsmSerialNotEqual", resourceCulture);
            }
        }
        
        public static string DeviceTemperatureTitle {
            get {
                return ResourceManager.GetString("DeviceTemperatureTitle", resourceCulture);
            }
        }
        
        public static string DeviceUnitDsmUnitNotEqual {
            get {
                return ResourceManager.GetString("DeviceUnitDsmUnitNotEqual", resourceCulture);
            }
        }
        
        public static string DiagnosticsMenuGroup {
            get {
                return ResourceManager.GetString("DiagnosticsMenuGroup", resourceCulture);
            }
        }
        
        public static string DialWeight {
            get {
                return ResourceManager.GetString("DialWeight", resourceCulture);
            }
        }
        
        public static string DialWeights {
            get {
                return ResourceManager.GetString("DialWeights", resourceCulture);
            }
        }
        
        public static string Difference {
            get {
                return ResourceManager.GetString("Difference", resourceCulture);
            }
        }
        
        public static string DifferenceAbsolute {
            get {
                return ResourceManager.GetString("DifferenceAbsolute", resourceCulture);
            }
        }
        
        public static string DifferentialWeighingApplication {
            get {
                return ResourceManager.GetString("DifferentialWeighingApplication", resourceCulture);
            }
        }
        
        public static string DirectConnect {
            get {
                return ResourceManager.GetString("DirectConnect", resourceCulture);
            }
        }
        
        public static string DirectConnectClose {
            get {
                return ResourceManager.GetString("DirectConnectClose", resourceCulture);
            }
        }
        
        public static string DirectConnectInProgress {
            get {
                return ResourceManager.GetString("DirectConnectInProgress", resourceCulture);
            }
        }
        
        public static string DirectConnectMiraCalAwaitingStart {
            get {
                return ResourceManager.GetString("DirectConnectMiraCalAwaitingStart", resourceCulture);
            }
        }
        
        public static string DirectConnectMiraCalReady {
            get {
                return ResourceManager.GetString("DirectConnectMiraCalReady", resourceCulture);
            }
        }
        
        public static string DirectConnectReady {
            get {
                return ResourceManager.GetString("DirectConnectReady", resourceCulture);
            }
        }
        
        public static string DiscardTestOrder {
            get {
                return ResourceManager.GetString("DiscardTestOrder", resourceCulture);
            }
        }
        
        public static string DiscussOperationOfInstrument {
            get {
                return ResourceManager.GetString("DiscussOperationOfInstrument", resourceCulture);
            }
        }
        
        public static string DiscussWorkToBeDone {
            get {
                return ResourceManager.GetString("DiscussWorkToBeDone", resourceCulture);
            }
        }
        
        public static string DisplayTitle {
            get {
                return ResourceManager.GetString("DisplayTitle", resourceCulture);
            }
        }
        
        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        public static string DoNotmovebalancelevelreached {
            get {
                return ResourceManager.GetString("DoNotmovebalancelevelreached", resourceCulture);
            }
        }
        
        public static string DoorTestInstruction {
            get {
                return ResourceManager.GetString("DoorTestInstruction", resourceCulture);
            }
        }
        
        public static string DoorTestTitle {
            get {
                return ResourceManager.GetString("DoorTestTitle", resourceCulture);
            }
        }
        
        public static string Dosing {
            get {
                return ResourceManager.GetString("Dosing", resourceCulture);
            }
        }
        
        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        public static string DownloadCompletedInstruction {
            get {
                return ResourceManager.GetString("DownloadCompletedInstruction", resourceCulture);
            }
        }
        
        public static string DownloadFailedInstruction {
            get {
                return ResourceManager.GetString("DownloadFailedInstruction", resourceCulture);
            }
        }
        
        public static string DownloadFinishedInstruction {
            get {
                return ResourceManager.GetString("DownloadFinishedInstruction", resourceCulture);
            }
        }
        
        public static string DownloadingDataInstruction {
            get {
                return ResourceManager.GetString("DownloadingDataInstruction", resourceCulture);
            }
        }
        
        public static string DraftShield {
            get {
                return ResourceManager.GetString("DraftShield", resourceCulture);
            }
        }
        
        public static string DraftShieldOpenTime {
            get {
                return ResourceManager.GetString("DraftShieldOpenTime", resourceCulture);
            }
        }
        
        public static string DraftShieldsToOpen {
            get {
                return ResourceManager.GetString("DraftShieldsToOpen", resourceCulture);
            }
        }
        
        public static string Duration {
            get {
                return ResourceManager.GetString("Duration", resourceCulture);
            }
        }
        
        public static string Dwt {
            get {
                return ResourceManager.GetString("Dwt", resourceCulture);
            }
        }
        
        public static string Dynamic {
            get {
                return ResourceManager.GetString("Dynamic", resourceCulture);
            }
        }
        
        public static string DynamicWeighing {
            get {
                return ResourceManager.GetString("DynamicWeighing", resourceCulture);
            }
        }
        
        public static string DynamicWeighingAutomaticApplication {
            get {
                return ResourceManager.GetString("DynamicWeighingAutomaticApplication", resourceCulture);
            }
        }
        
        public static string DynamicWeighingManualApplication {
            get {
                return ResourceManager.GetString("DynamicWeighingManualApplication", resourceCulture);
            }
        }
        
        public static string E1 {
            get {
                return ResourceManager.GetString("E1", resourceCulture);
            }
        }
        
        public static string E2 {
            get {
                return ResourceManager.GetString("E2", resourceCulture);
            }
        }
        
        public static string Eccentricity {
            get {
                return ResourceManager.GetString("Eccentricity", resourceCulture);
            }
        }
        
        public static string EccentricityAdjustmentActivityTitle {
            get {
                return ResourceManager.GetString("EccentricityAdjustmentActivityTitle", resourceCulture);
            }
        }
        
        public static string EccentricityDeviation {
            get {
                return ResourceManager.GetString("EccentricityDeviation", resourceCulture);
            }
        }
        
        public static string EditTheToleranceProfileData {
            get {
                return ResourceManager.GetString("EditTheToleranceProfileData", resourceCulture);
            }
        }
        
        public static string Eight {
            get {
                return ResourceManager.GetString("Eight", resourceCulture);
            }
        }
        
        public static string EMailAddress {
            get {
                return ResourceManager.GetString("EMailAddress", resourceCulture);
            }
        }
        
        public static string EmptythepanclickNext {
            get {
                return ResourceManager.GetString("EmptythepanclickNext", resourceCulture);
            }
        }
        
        public static string EmptyWeighingPanInstruction {
            get {
                return ResourceManager.GetString("EmptyWeighingPanInstruction", resourceCulture);
            }
        }
        
        public static string EmptyWeighingPanInstructionWindowMc {
            get {
                return ResourceManager.GetString("EmptyWeighingPanInstructionWindowMc", resourceCulture);
            }
        }
        
        public static string EndDirectconnect {
            get {
                return ResourceManager.GetString("EndDirectconnect", resourceCulture);
            }
        }
        
        public static string EnhancedDisplayResolutionApplication {
            get {
                return ResourceManager.GetString("EnhancedDisplayResolutionApplication", resourceCulture);
            }
        }
        
        public static string EnsureBalanceIsInCustomerMode {
            get {
                return ResourceManager.GetString("EnsureBalanceIsInCustomerMode", resourceCulture);
            }
        }
        
        public static string EnterCertificateData {
            get {
                return ResourceManager.GetString("EnterCertificateData", resourceCulture);
            }
        }
        
        public static string EnterDataFromCalibrationCertificate {
            get {
                return ResourceManager.GetString("EnterDataFromCalibrationCertificate", resourceCulture);
            }
        }
        
        public static string EnterMinWeghDataAndClickNext {
            get {
                return ResourceManager.GetString("EnterMinWeghDataAndClickNext", resourceCulture);
            }
        }
        
        public static string EnterMinWeighDataInstruction {
            get {
                return ResourceManager.GetString("EnterMinWeighDataInstruction", resourceCulture);
            }
        }
        
        public static string EnterReviewTheMinWeighData {
            get {
                return ResourceManager.GetString("EnterReviewTheMinWeighData", resourceCulture);
            }
        }
        
        public static string EnterTheCorrectSystemNumber {
            get {
                return ResourceManager.GetString("EnterTheCorrectSystemNumber", resourceCulture);
            }
        }
        
        public static string EnterTheToleranceProfileData {
            get {
                return ResourceManager.GetString("EnterTheToleranceProfileData", resourceCulture);
            }
        }
        
        public static string Environment {
            get {
                return ResourceManager.GetString("Environment", resourceCulture);
            }
        }
        
        public static string EnvironmentalConditions {
            get {
                return ResourceManager.GetString("EnvironmentalConditions", resourceCulture);
            }
        }
        
        public static string EnvironmentalConditionsTitle {
            get {
                return ResourceManager.GetString("EnvironmentalConditionsTitle", resourceCulture);
            }
        }
        
        public static string EnvironmentMode {
            get {
                return ResourceManager.GetString("EnvironmentMode", resourceCulture);
            }
        }
        
        public static string EthernetIsAvailable {
            get {
                return ResourceManager.GetString("EthernetIsAvailable", resourceCulture);
            }
        }
        
        public static string EthernetIsNotAvailable {
            get {
                return ResourceManager.GetString("EthernetIsNotAvailable", resourceCulture);
            }
        }
        
        public static string ExistingCalibration {
            get {
                return ResourceManager.GetString("ExistingCalibration", resourceCulture);
            }
        }
        
        public static string ExistingMinWeighMethods {
            get {
                return ResourceManager.GetString("ExistingMinWeighMethods", resourceCulture);
            }
        }
        
        public static string ExistingToleranceProfile {
            get {
                return ResourceManager.GetString("ExistingToleranceProfile", resourceCulture);
            }
        }
        
        public static string ExpansionFactor {
            get {
                return ResourceManager.GetString("ExpansionFactor", resourceCulture);
            }
        }
        
        public static string Exporting {
            get {
                return ResourceManager.GetString("Exporting", resourceCulture);
            }
        }
        
        public static string Ext2x3PtFineFactoryLinearizationAdjType {
            get {
                return ResourceManager.GetString("Ext2x3PtFineFactoryLinearizationAdjType", resourceCulture);
            }
        }
        
        public static string Ext3PtCoarseFactoryLinearizationAdjType {
            get {
                return ResourceManager.GetString("Ext3PtCoarseFactoryLinearizationAdjType", resourceCulture);
            }
        }
        
        public static string Ext3PtCoarseUserLinearizationAdjType {
            get {
                return ResourceManager.GetString("Ext3PtCoarseUserLinearizationAdjType", resourceCulture);
            }
        }
        
        public static string Ext3PtFineFactoryLinearizationAdjType {
            get {
                return ResourceManager.GetString("Ext3PtFineFactoryLinearizationAdjType", resourceCulture);
            }
        }
        
        public static string Ext5PtFineFactoryLinearizationAdjType {
            get {
                return ResourceManager.GetString("Ext5PtFineFactoryLinearizationAdjType", resourceCulture);
            }
        }
        
        public static string External {
            get {
                return ResourceManager.GetString("External", resourceCulture);
            }
        }
        
        public static string ExternalEccentricityTestTitle {
            get {
                return ResourceManager.GetString("ExternalEccentricityTestTitle", resourceCulture);
            }
        }
        
        public static string ExternalFactoryCalibrationAdjType {
            get {
                return ResourceManager.GetString("ExternalFactoryCalibrationAdjType", resourceCulture);
            }
        }
        
        public static string ExternalRepeatability {
            get {
                return ResourceManager.GetString("ExternalRepeatability", resourceCulture);
            }
        }
        
        public static string ExternalRepeatabilityLowLoadTestTitle {
            get {
                return ResourceManager.GetString("ExternalRepeatabilityLowLoadTestTitle", resourceCulture);
            }
        }
        
        public static string ExternalRepeatabilityTestTitle {
            get {
                return ResourceManager.GetString("ExternalRepeatabilityTestTitle", resourceCulture);
            }
        }
        
        public static string ExternalSensitivityTestTitle {
            get {
                return ResourceManager.GetString("ExternalSensitivityTestTitle", resourceCulture);
            }
        }
        
        public static string ExternalServiceSensitivityAdjustment {
            get {
                return ResourceManager.GetString("ExternalServiceSensitivityAdjustment", resourceCulture);
            }
        }
        
        public static string ExternalUserSensitivityAdjustmentTitle {
            get {
                return ResourceManager.GetString("ExternalUserSensitivityAdjustmentTitle", resourceCulture);
            }
        }
        
        public static string F1 {
            get {
                return ResourceManager.GetString("F1", resourceCulture);
            }
        }
    }
}
