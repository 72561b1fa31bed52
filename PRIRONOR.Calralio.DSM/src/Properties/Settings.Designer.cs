namespace PRIRONOR.Calralio.DSM.Properties {
    
    
    /// <summary>
    /// Addresses of the DSM services. The DSM runs on this machine, so both point at loopback; the
    /// program's config file may override them in its applicationSettings section.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8733/DSM/Arm/V1/")]
        public string ArmServiceAddress {
            get {
                return ((string)(this["ArmServiceAddress"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8733/DSM/PsdFile/V1/")]
        public string PsdFileServiceAddress {
            get {
                return ((string)(this["PsdFileServiceAddress"]));
            }
        }
    }
}
