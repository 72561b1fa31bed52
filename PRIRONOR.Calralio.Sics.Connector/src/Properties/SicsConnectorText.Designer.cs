namespace PRIRONOR.Calralio.Sics.Connector.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SicsConnectorText {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SicsConnectorText() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PRIRONOR.Calralio.Sics.Connector.Properties.SicsConnectorText", typeof(SicsConnectorText).Assembly);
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
        ///   Looks up a localized string similar to Connect over LAN
        /// </summary>
        public static string ConnectOverLan {
            get {
                return ResourceManager.GetString("ConnectOverLan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connects to a balance on the network by its host name or IP address and port.
        /// </summary>
        public static string ConnectOverLanDescription {
            get {
                return ResourceManager.GetString("ConnectOverLanDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect over RS232
        /// </summary>
        public static string ConnectOverRs232 {
            get {
                return ResourceManager.GetString("ConnectOverRs232", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Searches the serial ports of this computer for a balance.
        /// </summary>
        public static string ConnectOverRs232Description {
            get {
                return ResourceManager.GetString("ConnectOverRs232Description", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect over USB
        /// </summary>
        public static string ConnectOverUsb {
            get {
                return ResourceManager.GetString("ConnectOverUsb", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Searches the USB ports of this computer for a balance.
        /// </summary>
        public static string ConnectOverUsbDescription {
            get {
                return ResourceManager.GetString("ConnectOverUsbDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The input must be shorter than {0} characters.
        /// </summary>
        public static string InputLengthMustBeSmaller {
            get {
                return ResourceManager.GetString("InputLengthMustBeSmaller", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The input must be longer than {0} characters.
        /// </summary>
        public static string InputLengthMustBeGreater {
            get {
                return ResourceManager.GetString("InputLengthMustBeGreater", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The value is out of range.
        /// </summary>
        public static string ValueIsOutOfRange {
            get {
                return ResourceManager.GetString("ValueIsOutOfRange", resourceCulture);
            }
        }
    }
}
