using System.Collections.Specialized;
using System.Configuration;

namespace PRIRONOR.Calralio.Checkweigher.Properties
{
    /// <summary>
    /// The user's checkweigher connection settings: the host last connected to, the recent hosts and the local demo
    /// folder. No host is preset: the user enters the checkweigher's address.
    /// </summary>
    public sealed class CheckweigherSettings : ApplicationSettingsBase
    {
        public static CheckweigherSettings Default { get; } = (CheckweigherSettings)Synchronized(new CheckweigherSettings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Host
        {
            get => (string)this[nameof(Host)];
            set => this[nameof(Host)] = value;
        }

        [UserScopedSetting]
        public StringCollection RecentHosts
        {
            get => (StringCollection)this[nameof(RecentHosts)];
            set => this[nameof(RecentHosts)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LocalDemoFolder
        {
            get => (string)this[nameof(LocalDemoFolder)];
            set => this[nameof(LocalDemoFolder)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseLocalDemo
        {
            get => (bool)this[nameof(UseLocalDemo)];
            set => this[nameof(UseLocalDemo)] = value;
        }
    }
}
