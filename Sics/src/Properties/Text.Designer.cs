namespace PRIRONOR.Calralio.Sics.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Text {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Text() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PRIRONOR.Calralio.Sics.Properties.Text", typeof(Text).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select the firmware to install and click Next.
        /// </summary>
        public static string SelectFirmware {
            get {
                return ResourceManager.GetString("SelectFirmware", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select the serial port the balance is connected to and click Next.
        /// </summary>
        public static string SelectInterface {
            get {
                return ResourceManager.GetString("SelectInterface", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Switch the balance off, connect it to the selected port, switch it on and click Next.
        /// </summary>
        public static string PrepareUpdateMode {
            get {
                return ResourceManager.GetString("PrepareUpdateMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Starting the update mode of the balance...
        /// </summary>
        public static string EnteringUpdateMode {
            get {
                return ResourceManager.GetString("EnteringUpdateMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The firmware is being installed. Do not switch off the balance.
        /// </summary>
        public static string Updating {
            get {
                return ResourceManager.GetString("Updating", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The firmware has been installed.
        /// </summary>
        public static string UpdateCompleted {
            get {
                return ResourceManager.GetString("UpdateCompleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The firmware update failed.
        /// </summary>
        public static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The driver for the USB interface of the balance is not installed.
        /// </summary>
        public static string MissingDriverException {
            get {
                return ResourceManager.GetString("MissingDriverException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The port of the balance is used by another program.
        /// </summary>
        public static string UnauthorizedAccessException {
            get {
                return ResourceManager.GetString("UnauthorizedAccessException", resourceCulture);
            }
        }
    }
}
