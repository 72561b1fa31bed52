namespace PRIRONOR.Calralio.Checkweigher.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CheckweigherText {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CheckweigherText() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PRIRONOR.Calralio.Checkweigher.Properties.CheckweigherText", typeof(CheckweigherText).Assembly);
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
        ///   Looks up a localized string similar to Enter the request code that the checkweigher shows.
        /// </summary>
        public static string AuthenticationCodeInstruction {
            get {
                return ResourceManager.GetString("AuthenticationCodeInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter this authentication code on the checkweigher.
        /// </summary>
        public static string AuthenticationCodeResultInstruction {
            get {
                return ResourceManager.GetString("AuthenticationCodeResultInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication code
        /// </summary>
        public static string AuthenticationCodeTitle {
            get {
                return ResourceManager.GetString("AuthenticationCodeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The backup was successfully restored.
        /// </summary>
        public static string BackupSuccessfullyRestored {
            get {
                return ResourceManager.GetString("BackupSuccessfullyRestored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration
        /// </summary>
        public static string CalibrationActivityTitle {
            get {
                return ResourceManager.GetString("CalibrationActivityTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you really want to delete this order?
        /// </summary>
        public static string DeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("DeleteConfirmationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete order
        /// </summary>
        public static string DeleteConfirmationTitle {
            get {
                return ResourceManager.GetString("DeleteConfirmationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no calibration order for this checkweigher.
        /// </summary>
        public static string NoOrderInstruction {
            get {
                return ResourceManager.GetString("NoOrderInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The checkweigher has no results for this order yet.
        /// </summary>
        public static string NoResultsAvailableInstruction {
            get {
                return ResourceManager.GetString("NoResultsAvailableInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not stored
        /// </summary>
        public static string NotStored {
            get {
                return ResourceManager.GetString("NotStored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The calibration order has expired.
        /// </summary>
        public static string OrderExpiredInstruction {
            get {
                return ResourceManager.GetString("OrderExpiredInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose where to export the order, then transfer it to the checkweigher.
        /// </summary>
        public static string OrderReadyManualInstruction {
            get {
                return ResourceManager.GetString("OrderReadyManualInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transfer the order to the checkweigher.
        /// </summary>
        public static string OrderReadyOnlineInstruction {
            get {
                return ResourceManager.GetString("OrderReadyOnlineInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The order could not be transferred.
        /// </summary>
        public static string OrderTransferFailedInstruction {
            get {
                return ResourceManager.GetString("OrderTransferFailedInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run the order on the checkweigher, then choose the result file to import.
        /// </summary>
        public static string OrderTransferredManualInstruction {
            get {
                return ResourceManager.GetString("OrderTransferredManualInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run the order on the checkweigher, then transfer the results.
        /// </summary>
        public static string OrderTransferredOnlineInstruction {
            get {
                return ResourceManager.GetString("OrderTransferredOnlineInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transferring the order to the checkweigher...
        /// </summary>
        public static string OrderTransferringInstruction {
            get {
                return ResourceManager.GetString("OrderTransferringInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore
        /// </summary>
        public static string Restore {
            get {
                return ResourceManager.GetString("Restore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restoring the backup...
        /// </summary>
        public static string RestoringBackup {
            get {
                return ResourceManager.GetString("RestoringBackup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restoring the backup failed.
        /// </summary>
        public static string RestoringBackupFailed {
            get {
                return ResourceManager.GetString("RestoringBackupFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The results could not be transferred.
        /// </summary>
        public static string ResultTransferFailedInstruction {
            get {
                return ResourceManager.GetString("ResultTransferFailedInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The results were transferred.
        /// </summary>
        public static string ResultsTransferredInstruction {
            get {
                return ResourceManager.GetString("ResultsTransferredInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transferring the results from the checkweigher...
        /// </summary>
        public static string ResultsTransferringInstruction {
            get {
                return ResourceManager.GetString("ResultsTransferringInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the backup to restore.
        /// </summary>
        public static string SelectBackupToRestore {
            get {
                return ResourceManager.GetString("SelectBackupToRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the folder of the backup to restore.
        /// </summary>
        public static string SelectExternalBackupToRestore {
            get {
                return ResourceManager.GetString("SelectExternalBackupToRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stored
        /// </summary>
        public static string Stored {
            get {
                return ResourceManager.GetString("Stored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access request code
        /// </summary>
        public static string AccessRequestCode {
            get {
                return ResourceManager.GetString("AccessRequestCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication code
        /// </summary>
        public static string AuthenticationCode {
            get {
                return ResourceManager.GetString("AuthenticationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service
        /// </summary>
        public static string Service {
            get {
                return ResourceManager.GetString("Service", resourceCulture);
            }
        }
    }
}
