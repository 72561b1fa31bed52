namespace PRIRONOR.Calralio.Balance.MarcoPolo.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MarcoPoloText {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MarcoPoloText() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PRIRONOR.Calralio.Balance.MarcoPolo.Properties.MarcoPoloText", typeof(MarcoPoloText).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click Finish to end the task..
        /// </summary>
        public static string ClickFinishToEndTheTask {
            get {
                return ResourceManager.GetString("ClickFinishToEndTheTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click Finish to load the calibration and/or the smallest net weight..
        /// </summary>
        public static string ClickFinishToLoadTheCalibrationAndOrSnw {
            get {
                return ResourceManager.GetString("ClickFinishToLoadTheCalibrationAndOrSnw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click Finish to load them..
        /// </summary>
        public static string ClickFinishToLoadThem {
            get {
                return ResourceManager.GetString("ClickFinishToLoadThem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click Finish to load the smallest net weight..
        /// </summary>
        public static string ClickFinishToLoadTheSmallestNetWeight {
            get {
                return ResourceManager.GetString("ClickFinishToLoadTheSmallestNetWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click Finish to load them..
        /// </summary>
        public static string ClickFinisToLoadThem_2 {
            get {
                return ResourceManager.GetString("ClickFinisToLoadThem_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click Next to copy the software..
        /// </summary>
        public static string ClickNextToCopyTheSoftware {
            get {
                return ResourceManager.GetString("ClickNextToCopyTheSoftware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect the USB cable..
        /// </summary>
        public static string ConnectUsbCable {
            get {
                return ResourceManager.GetString("ConnectUsbCable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define the calibration and/or the smallest net weight..
        /// </summary>
        public static string DefineTheCalibrationAndOrSmallestNetWeight {
            get {
                return ResourceManager.GetString("DefineTheCalibrationAndOrSmallestNetWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define the smallest net weight..
        /// </summary>
        public static string DefineTheSmallestNetWeight {
            get {
                return ResourceManager.GetString("DefineTheSmallestNetWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Define the weighing parameters..
        /// </summary>
        public static string DefineTheWeighingParameters {
            get {
                return ResourceManager.GetString("DefineTheWeighingParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DFU device connection failed..
        /// </summary>
        public static string DfuDeviceConnectionFailed {
            get {
                return ResourceManager.GetString("DfuDeviceConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DFU download failed..
        /// </summary>
        public static string DfuDownloadFailed {
            get {
                return ResourceManager.GetString("DfuDownloadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DFU programming mode not started..
        /// </summary>
        public static string DfuProgrammingModeNotStarted {
            get {
                return ResourceManager.GetString("DfuProgrammingModeNotStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit service profile.
        /// </summary>
        public static string EditServiceProfileTitle {
            get {
                return ResourceManager.GetString("EditServiceProfileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit the allowed units..
        /// </summary>
        public static string EditUnitsInstruction {
            get {
                return ResourceManager.GetString("EditUnitsInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entering update mode....
        /// </summary>
        public static string EnteringUpdateMode {
            get {
                return ResourceManager.GetString("EnteringUpdateMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to enter update mode..
        /// </summary>
        public static string FailedToEnterUpdateMode {
            get {
                return ResourceManager.GetString("FailedToEnterUpdateMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to set allowed units..
        /// </summary>
        public static string FailedToSetAllowedUnits {
            get {
                return ResourceManager.GetString("FailedToSetAllowedUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File already exists in the target storage place..
        /// </summary>
        public static string FileAlreadyExistsInTheTargetStoragePlace {
            get {
                return ResourceManager.GetString("FileAlreadyExistsInTheTargetStoragePlace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware update checklist.
        /// </summary>
        public static string FirmwareUpdateChecklistTitle {
            get {
                return ResourceManager.GetString("FirmwareUpdateChecklistTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First working step.
        /// </summary>
        public static string FirstWorkingStep {
            get {
                return ResourceManager.GetString("FirstWorkingStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The profile has a calibration and/or a minimum weight..
        /// </summary>
        public static string HasCalAndOrMwText {
            get {
                return ResourceManager.GetString("HasCalAndOrMwText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID number.
        /// </summary>
        public static string IdNumber {
            get {
                return ResourceManager.GetString("IdNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is an Ethernet connector available?.
        /// </summary>
        public static string IsEthernetConnectorAvailable {
            get {
                return ResourceManager.GetString("IsEthernetConnectorAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keep the balance connected to LARS..
        /// </summary>
        public static string KeepTheBalanceConnectedToLars {
            get {
                return ResourceManager.GetString("KeepTheBalanceConnectedToLars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logical device 2nd display.
        /// </summary>
        public static string LogicalDevice2ndDisplay {
            get {
                return ResourceManager.GetString("LogicalDevice2ndDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logical device host.
        /// </summary>
        public static string LogicalDeviceHost {
            get {
                return ResourceManager.GetString("LogicalDeviceHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logical device host PC direct.
        /// </summary>
        public static string LogicalDeviceHostPCDirect {
            get {
                return ResourceManager.GetString("LogicalDeviceHostPCDirect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logical device printer.
        /// </summary>
        public static string LogicalDevicePrinter {
            get {
                return ResourceManager.GetString("LogicalDevicePrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logical device reader.
        /// </summary>
        public static string LogicalDeviceReader {
            get {
                return ResourceManager.GetString("LogicalDeviceReader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next calibration date.
        /// </summary>
        public static string NextCalibrationDate {
            get {
                return ResourceManager.GetString("NextCalibrationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No calibration, no minimum weight.
        /// </summary>
        public static string NoCalNoMw {
            get {
                return ResourceManager.GetString("NoCalNoMw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No DFU device found..
        /// </summary>
        public static string NoDfuDeviceFound {
            get {
                return ResourceManager.GetString("NoDfuDeviceFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No suitable software found..
        /// </summary>
        public static string NoSuitableSwFound {
            get {
                return ResourceManager.GetString("NoSuitableSwFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only calibration.
        /// </summary>
        public static string OnlyCal {
            get {
                return ResourceManager.GetString("OnlyCal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only minimum weight.
        /// </summary>
        public static string OnlyMw {
            get {
                return ResourceManager.GetString("OnlyMw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only numbers are allowed..
        /// </summary>
        public static string OnlyNumbersAreAllowed {
            get {
                return ResourceManager.GetString("OnlyNumbersAreAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait....
        /// </summary>
        public static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prepare the balance for calibration..
        /// </summary>
        public static string PrepareTheBalanceForCalibration {
            get {
                return ResourceManager.GetString("PrepareTheBalanceForCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prepare update mode..
        /// </summary>
        public static string PrepareUpdateMode {
            get {
                return ResourceManager.GetString("PrepareUpdateMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile type.
        /// </summary>
        public static string ProfileType {
            get {
                return ResourceManager.GetString("ProfileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remark.
        /// </summary>
        public static string Remark_1 {
            get {
                return ResourceManager.GetString("Remark_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remark.
        /// </summary>
        public static string Remark_2 {
            get {
                return ResourceManager.GetString("Remark_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Second working step.
        /// </summary>
        public static string SecondWorkingStep {
            get {
                return ResourceManager.GetString("SecondWorkingStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select software..
        /// </summary>
        public static string SelectSoftware {
            get {
                return ResourceManager.GetString("SelectSoftware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software is copied..
        /// </summary>
        public static string SoftwareIsCopied {
            get {
                return ResourceManager.GetString("SoftwareIsCopied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software update.
        /// </summary>
        public static string SoftwareUpdateTitle {
            get {
                return ResourceManager.GetString("SoftwareUpdateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting update....
        /// </summary>
        public static string StartingUpdate {
            get {
                return ResourceManager.GetString("StartingUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Third working step.
        /// </summary>
        public static string ThirdWorkingStep {
            get {
                return ResourceManager.GetString("ThirdWorkingStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update completed..
        /// </summary>
        public static string UpdateCompleted {
            get {
                return ResourceManager.GetString("UpdateCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update failed..
        /// </summary>
        public static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the update package..
        /// </summary>
        public static string UpdatePackageInstruction {
            get {
                return ResourceManager.GetString("UpdatePackageInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating....
        /// </summary>
        public static string Updating {
            get {
                return ResourceManager.GetString("Updating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to With calibration and minimum weight.
        /// </summary>
        public static string WithCalAndMw {
            get {
                return ResourceManager.GetString("WithCalAndMw", resourceCulture);
            }
        }
    }
}
