namespace PRIRONOR.Calralio.Balance.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Text {
        
        public static string UseControlsToTestWeightFunction {
            get {
                return ResourceManager.GetString("UseControlsToTestWeightFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User calibration.
        /// </summary>
        public static string UserCalibration {
            get {
                return ResourceManager.GetString("UserCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User calibration - down external adjustment.
        /// </summary>
        public static string UserCalibrationDownExternalAdjType {
            get {
                return ResourceManager.GetString("UserCalibrationDownExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User calibration - external adjustment.
        /// </summary>
        public static string UserCalibrationExternalAdjType {
            get {
                return ResourceManager.GetString("UserCalibrationExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User calibration - internal adjustment.
        /// </summary>
        public static string UserCalibrationInternalAdjType {
            get {
                return ResourceManager.GetString("UserCalibrationInternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User calibration - up external adjustment.
        /// </summary>
        public static string UserCalibrationUpExternalAdjType {
            get {
                return ResourceManager.GetString("UserCalibrationUpExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use results as.
        /// </summary>
        public static string UseResultsAs {
            get {
                return ResourceManager.GetString("UseResultsAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User five point up external adjustment.
        ///</summary>
        public static string UserFivePointUpExternalAdjType {
            get {
                return ResourceManager.GetString("UserFivePointUpExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User ID.
        /// </summary>
        public static string UserId {
            get {
                return ResourceManager.GetString("UserId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User linearization.
        /// </summary>
        public static string UserLinearization {
            get {
                return ResourceManager.GetString("UserLinearization", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User name.
        ///</summary>
        public static string UserName {
            get {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User span adjustment - external adjustment.
        /// </summary>
        public static string UserSpanAdjustmentExternalAdjType {
            get {
                return ResourceManager.GetString("UserSpanAdjustmentExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User standard calibration.
        /// </summary>
        public static string UserStandardCalibrationAdjType {
            get {
                return ResourceManager.GetString("UserStandardCalibrationAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User standard calibration with span adjustment.
        ///</summary>
        public static string UserStandardCalibrationWithSpanAdjustmentAdjType {
            get {
                return ResourceManager.GetString("UserStandardCalibrationWithSpanAdjustmentAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User standard hybrid calibration.
        /// </summary>
        public static string UserStandardHybridCalibrationAdjType {
            get {
                return ResourceManager.GetString("UserStandardHybridCalibrationAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User three point 1 internal adjustment.
        ///</summary>
        public static string UserThreePoint1InternalAdjType {
            get {
                return ResourceManager.GetString("UserThreePoint1InternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User three point 2 internal adjustment.
        ///</summary>
        public static string UserThreePoint2InternalAdjType {
            get {
                return ResourceManager.GetString("UserThreePoint2InternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User three point down external adjustment.
        ///</summary>
        public static string UserThreePointDownExternalAdjType {
            get {
                return ResourceManager.GetString("UserThreePointDownExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User 3 point half load up external adjustment.
        /// </summary>
        public static string UserThreePointHalfLoadExternalAdjType {
            get {
                return ResourceManager.GetString("UserThreePointHalfLoadExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User three point up external adjustment.
        ///</summary>
        public static string UserThreePointUpExternalAdjType {
            get {
                return ResourceManager.GetString("UserThreePointUpExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User two x three point internal adjustment.
        ///</summary>
        public static string UserTwoXThreePointInternalAdjType {
            get {
                return ResourceManager.GetString("UserTwoXThreePointInternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User verification - external adjustment.
        ///</summary>
        public static string UserVerificationExternalAdjType {
            get {
                return ResourceManager.GetString("UserVerificationExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User verification - internal adjustment.
        ///</summary>
        public static string UserVerificationInternalAdjType {
            get {
                return ResourceManager.GetString("UserVerificationInternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to User zero adjustment - external adjustment.
        ///</summary>
        public static string UserZeroAdjustmentExternalAdjType {
            get {
                return ResourceManager.GetString("UserZeroAdjustmentExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid.
        /// </summary>
        public static string Valid {
            get {
                return ResourceManager.GetString("Valid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validity.
        /// </summary>
        public static string Validity {
            get {
                return ResourceManager.GetString("Validity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value cannot be 0 or negative!.
        /// </summary>
        public static string ValueCannotBeZeroOrNegative {
            get {
                return ResourceManager.GetString("ValueCannotBeZeroOrNegative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value is different from an As Found value.
        /// </summary>
        public static string ValueIsDifferentFromAsFound {
            get {
                return ResourceManager.GetString("ValueIsDifferentFromAsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1 to 60 sec. should be the value inputted.
        /// </summary>
        public static string ValueMusBeWithin1to60sec {
            get {
                return ResourceManager.GetString("ValueMusBeWithin1to60sec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must be between 10% and 50%.
        /// </summary>
        public static string ValueMustBeBetween10And50Percent {
            get {
                return ResourceManager.GetString("ValueMustBeBetween10And50Percent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must be between 15% and Balance Capacity.
        /// </summary>
        public static string ValueMustBeBetween15PercentAndMaxCapacity {
            get {
                return ResourceManager.GetString("ValueMustBeBetween15PercentAndMaxCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must be between 16% and 50%.
        /// </summary>
        public static string ValueMustBeBetween16And50Percent {
            get {
                return ResourceManager.GetString("ValueMustBeBetween16And50Percent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must be between 30% and 100%.
        /// </summary>
        public static string ValueMustBeBetween30And100Percent {
            get {
                return ResourceManager.GetString("ValueMustBeBetween30And100Percent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0 to 48 should be the value inputted.
        /// </summary>
        public static string ValueMustBeWithin0to48 {
            get {
                return ResourceManager.GetString("ValueMustBeWithin0to48", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1 to 10 sec. should be the value inputted.
        /// </summary>
        public static string ValueMustBeWithin1to10 {
            get {
                return ResourceManager.GetString("ValueMustBeWithin1to10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value must not be empty and .
        /// </summary>
        public static string ValueMustNotBeEmptyand {
            get {
                return ResourceManager.GetString("ValueMustNotBeEmptyand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value outside expected range.
        /// </summary>
        public static string ValueOutsideExpectedRange {
            get {
                return ResourceManager.GetString("ValueOutsideExpectedRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to of weighing value.
        /// </summary>
        public static string ValueRelease {
            get {
                return ResourceManager.GetString("ValueRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values.
        /// </summary>
        public static string Values {
            get {
                return ResourceManager.GetString("Values", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Very fast.
        /// </summary>
        public static string VeryFast {
            get {
                return ResourceManager.GetString("VeryFast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Very reliable.
        /// </summary>
        public static string VeryReliable {
            get {
                return ResourceManager.GetString("VeryReliable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Very stable.
        /// </summary>
        public static string VeryStable {
            get {
                return ResourceManager.GetString("VeryStable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Very unstable.
        /// </summary>
        public static string VeryUnstable {
            get {
                return ResourceManager.GetString("VeryUnstable", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to View Cleaning SOP Document.
        ///</summary>
        public static string ViewCleaningSopDocument {
            get {
                return ResourceManager.GetString("ViewCleaningSopDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Inspection SOP Document.
        /// </summary>
        public static string ViewInspectionSopDocument {
            get {
                return ResourceManager.GetString("ViewInspectionSopDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Maintenance SOP Document.
        /// </summary>
        public static string ViewMaintenanceSopDocument {
            get {
                return ResourceManager.GetString("ViewMaintenanceSopDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for stability...
        ///Please wait.
        /// </summary>
        public static string WaitingForStabilityInstruction {
            get {
                return ResourceManager.GetString("WaitingForStabilityInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Wait Start Delay.
        ///</summary>
        public static string WaitStartDelay {
            get {
                return ResourceManager.GetString("WaitStartDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Please wait while the adjustment is checked for stability. Once the process is complete, the balance will automatically proceed to the next step. Please wait..
        ///</summary>
        public static string WaitStartDelayInstruction {
            get {
                return ResourceManager.GetString("WaitStartDelayInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to exit service mode without completing the service activities?.
        /// </summary>
        public static string WantExitServiceMode {
            get {
                return ResourceManager.GetString("WantExitServiceMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing Mode.
        ///</summary>
        public static string WeighingMode {
            get {
                return ResourceManager.GetString("WeighingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing Pan Type.
        ///</summary>
        public static string WeighingPanType {
            get {
                return ResourceManager.GetString("WeighingPanType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing profile 1.
        ///</summary>
        public static string Weighingprofile1 {
            get {
                return ResourceManager.GetString("Weighingprofile1", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing profile 2.
        ///</summary>
        public static string Weighingprofile2 {
            get {
                return ResourceManager.GetString("Weighingprofile2", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing profile 3.
        ///</summary>
        public static string Weighingprofile3 {
            get {
                return ResourceManager.GetString("Weighingprofile3", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing profile 2  = Reproducibility of Weighing/Certificate DW-18-.01-086 Equality.
        ///</summary>
        public static string WeighingProfileAsFoundMeasurements {
            get {
                return ResourceManager.GetString("WeighingProfileAsFoundMeasurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing profile 2 = Sensitivity/Certificate DW-18-.01-086.
        ///</summary>
        public static string WeighingProfileAsLeftMeasurements {
            get {
                return ResourceManager.GetString("WeighingProfileAsLeftMeasurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weighing Profiles.
        /// </summary>
        public static string WeighingProfiles {
            get {
                return ResourceManager.GetString("WeighingProfiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weighing settings.
        /// </summary>
        public static string WeighingSettings {
            get {
                return ResourceManager.GetString("WeighingSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing Tolerance.
        ///</summary>
        public static string WeighingTolerance {
            get {
                return ResourceManager.GetString("WeighingTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weighing Tolerance %.
        ///</summary>
        public static string WeighingTolerancePercent {
            get {
                return ResourceManager.GetString("WeighingTolerancePercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weighing Profile Span Error.
        /// </summary>
        public static string WeighingTolprofile {
            get {
                return ResourceManager.GetString("WeighingTolprofile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight.
        /// </summary>
        public static string Weight {
            get {
                return ResourceManager.GetString("Weight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight 1 .
        /// </summary>
        public static string Weight1 {
            get {
                return ResourceManager.GetString("Weight1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight 2.
        /// </summary>
        public static string Weight2 {
            get {
                return ResourceManager.GetString("Weight2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight (both).
        /// </summary>
        public static string WeightBoth {
            get {
                return ResourceManager.GetString("WeightBoth", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weight can not exceed balance capacity of.
        ///</summary>
        public static string WeightCannotExceedBalanceCapacityOf {
            get {
                return ResourceManager.GetString("WeightCannotExceedBalanceCapacityOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight Class.
        /// </summary>
        public static string WeightClass {
            get {
                return ResourceManager.GetString("WeightClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight - down.
        /// </summary>
        public static string WeightDown {
            get {
                return ResourceManager.GetString("WeightDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight Off Pan Time.
        /// </summary>
        public static string WeightOffPanTime {
            get {
                return ResourceManager.GetString("WeightOffPanTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight - 1 down.
        /// </summary>
        public static string WeightOneDown {
            get {
                return ResourceManager.GetString("WeightOneDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight On Pan Time.
        /// </summary>
        public static string WeightOnPanTime {
            get {
                return ResourceManager.GetString("WeightOnPanTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight (recall application).
        /// </summary>
        public static string WeightRecallApplication {
            get {
                return ResourceManager.GetString("WeightRecallApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Weight Setup No.
        ///</summary>
        public static string WeightSetNo {
            get {
                return ResourceManager.GetString("WeightSetNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight - 2 down.
        /// </summary>
        public static string WeightTwoDown {
            get {
                return ResourceManager.GetString("WeightTwoDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight - up.
        /// </summary>
        public static string WeightUp {
            get {
                return ResourceManager.GetString("WeightUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With calibration.
        /// </summary>
        public static string WithCalibration {
            get {
                return ResourceManager.GetString("WithCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Within Limits.
        /// </summary>
        public static string WithinLimits {
            get {
                return ResourceManager.GetString("WithinLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Within Tolerance.
        /// </summary>
        public static string WithinTolerance {
            get {
                return ResourceManager.GetString("WithinTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With min. weigh.
        /// </summary>
        public static string WithMinWeigh {
            get {
                return ResourceManager.GetString("WithMinWeigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without calibration.
        /// </summary>
        public static string WithoutCalibration {
            get {
                return ResourceManager.GetString("WithoutCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without min. weigh.
        /// </summary>
        public static string WithoutMinWeigh {
            get {
                return ResourceManager.GetString("WithoutMinWeigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without reference weight certificate.
        /// </summary>
        public static string WithoutReferenceWeightCertificate {
            get {
                return ResourceManager.GetString("WithoutReferenceWeightCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without RefWeight.
        /// </summary>
        public static string WithoutRefWeight {
            get {
                return ResourceManager.GetString("WithoutRefWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without TestWeight.
        /// </summary>
        public static string WithoutTestWeight {
            get {
                return ResourceManager.GetString("WithoutTestWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Without Weight.
        /// </summary>
        public static string WithoutWeight {
            get {
                return ResourceManager.GetString("WithoutWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With reference weight certificate.
        /// </summary>
        public static string WithReferenceWeightCertificate {
            get {
                return ResourceManager.GetString("WithReferenceWeightCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With RefWeight.
        /// </summary>
        public static string WithRefWeight {
            get {
                return ResourceManager.GetString("WithRefWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With TestWeight.
        /// </summary>
        public static string WithTestWeight {
            get {
                return ResourceManager.GetString("WithTestWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With zero reading.
        /// </summary>
        public static string WithZeroReading {
            get {
                return ResourceManager.GetString("WithZeroReading", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Workflow.
        ///</summary>
        public static string WorkflowMenuGroup {
            get {
                return ResourceManager.GetString("WorkflowMenuGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Working Standard.
        /// </summary>
        public static string WorkingStandard {
            get {
                return ResourceManager.GetString("WorkingStandard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Instruction Parameter Settings Report.
        /// </summary>
        public static string WorkInstructionParameterSettingsReport {
            get {
                return ResourceManager.GetString("WorkInstructionParameterSettingsReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to XPR Essential Link.
        ///</summary>
        public static string XprEssentialLink {
            get {
                return ResourceManager.GetString("XprEssentialLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Yes.
        ///</summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero.
        /// </summary>
        public static string Zero {
            get {
                return ResourceManager.GetString("Zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero adjustment - external adjustment.
        /// </summary>
        public static string ZeroAdjustmentExternalAdjType {
            get {
                return ResourceManager.GetString("ZeroAdjustmentExternalAdjType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero drift compensation.
        /// </summary>
        public static string ZeroDriftCompensation {
            get {
                return ResourceManager.GetString("ZeroDriftCompensation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zeroing failed!.
        /// </summary>
        public static string ZeroingFailed {
            get {
                return ResourceManager.GetString("ZeroingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Looks up a localized string similar to Please wait while the balance determines the new Zero Pt.
        ///</summary>
        public static string ZeroingInstruction {
            get {
                return ResourceManager.GetString("ZeroingInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero load.
        /// </summary>
        public static string ZeroLoad {
            get {
                return ResourceManager.GetString("ZeroLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zero or Tare.
        /// </summary>
        public static string ZeroOrTareUnit {
            get {
                return ResourceManager.GetString("ZeroOrTareUnit", resourceCulture);
            }
        }
    }
}
