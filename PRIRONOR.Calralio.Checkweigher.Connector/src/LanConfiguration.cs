/*
 * Holds the LAN connection settings and persists them in the application settings. The constructor
 * loads host, demo folder, recent hosts and the demo flag from those settings. The Host and
 * LocalFilePath setters validate input and raise change notifications. Turning the local demo on
 * replaces Host with this machine's first IPv4 address. Save writes the values back and keeps a
 * newest-first list of at most ten hosts.
 */
using System;
using System.Collections.Specialized;
using PRIRONOR.Calralio.Checkweigher.Properties;
using PRIRONOR.Calralio.Connector;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;

namespace PRIRONOR.Calralio.Checkweigher
{
    public class LanConfiguration : ValidatableObservableObject, IConfiguration
    {
        /// <summary>
        /// Matches four dot-separated numbers from 0 to 255 without leading zeros: a part of 255
        /// passes, while 256 or 01 fails.
        /// </summary>
        private const string ValidIpAddressRegex = @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";
        private bool _useLocalDemo;
        private string _localFilePath;
        /// <summary>
        /// Starts empty, so Host is not null even when no stored host is applied.
        /// </summary>
        private string _host = "";
        public LanConfiguration()
        {
            // An empty stored host would fail the setter's length check, so it is skipped.
            if (!String.IsNullOrEmpty(CheckweigherSettings.Default.Host))
                Host = CheckweigherSettings.Default.Host;
            // Set while UseLocalDemo is still false, so an empty stored folder is accepted.
            LocalFilePath = CheckweigherSettings.Default.LocalDemoFolder;
            RecentHosts = CheckweigherSettings.Default.RecentHosts;
            // Setting the flag to true here also replaces the stored Host with a local IPv4
            // address.
            UseLocalDemo = CheckweigherSettings.Default.UseLocalDemo;
        }

        /// <summary>
        /// Derived on each Host assignment: IpAddress when the value matches the pattern above,
        /// otherwise HostName.
        /// </summary>
        public AddressMode AddressMode { get; private set; }

        public string Host
        {
            get { return _host; }
            set
            {
                // Accepts 1 to 15 characters, the length of the longest dotted IPv4 address; a
                // 16-character value throws, and null throws NullReferenceException.
                if (value.Length > 16 - 1)
                {
                    throw new ArgumentException(string.Format(Checkweigher.Properties.CheckweigherConnectorText.InputLengthMustBeSmaller, (16)));
                }
                if (value.Length < 1)
                {
                    throw new ArgumentException(string.Format(Checkweigher.Properties.CheckweigherConnectorText.InputLengthMustBeGreater, (0)));
                }
                AddressMode = Regex.IsMatch(value, ValidIpAddressRegex) ? AddressMode.IpAddress : AddressMode.HostName;
                _host = value;
                RaisePropertyChanged(nameof(Host));
            }
        }

        public StringCollection RecentHosts { get; private set; }

        public string LocalFilePath
        {
            get { return _localFilePath; }
            set
            {
                // An empty path is rejected only while the demo is on.
                if (value.Length < 1 && UseLocalDemo)
                {
                    throw new ArgumentException(string.Format(Checkweigher.Properties.CheckweigherConnectorText.InputLengthMustBeGreater, (0)));
                }
                _localFilePath = value;
                RaisePropertyChanged(nameof(LocalFilePath));
            }
        }

        public bool UseLocalDemo
        {
            get { return _useLocalDemo; }
            set
            {
                // Only a real change runs the address lookup and raises notifications.
                if (_useLocalDemo != value)
                {
                    _useLocalDemo = value;
                    if (_useLocalDemo)
                    {
                        try
                        {
                            // Takes the first IPv4 entry from this machine's own name lookup and
                            // skips IPv6 entries; if there is none or the lookup throws, Host
                            // keeps its value.
                            foreach (IPAddress ipAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                            {
                                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    Host = ipAddress.ToString();
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            // ignore for demo
                        }
                    }
                    RaisePropertyChanged(nameof(UseLocalDemo));
                    // Host is announced here as well, even when the lookup left it unchanged.
                    RaisePropertyChanged(nameof(Host));
                }
            }
        }

        public void Save()
        {
            CheckweigherSettings.Default.Host = Host;
            CheckweigherSettings.Default.UseLocalDemo = UseLocalDemo;
            // The folder is stored only while the demo is on, so turning the demo off keeps the
            // last saved folder.
            if (UseLocalDemo)
                CheckweigherSettings.Default.LocalDemoFolder = LocalFilePath;
            if (CheckweigherSettings.Default.RecentHosts == null)
                CheckweigherSettings.Default.RecentHosts = new StringCollection();
            // A new host goes to the front, and a host already listed keeps its place.
            if (!CheckweigherSettings.Default.RecentHosts.Contains(Host))
            {
                CheckweigherSettings.Default.RecentHosts.Insert(0, Host);
                // Trims the list by removing index 10, the oldest end. Example: with ten hosts
                // stored, inserting an eleventh removes the one that is then at index 10.
                while (CheckweigherSettings.Default.RecentHosts.Count > 10)
                {
                    CheckweigherSettings.Default.RecentHosts.RemoveAt(10);
                }
            }

            CheckweigherSettings.Default.Save();
            // Re-reads the stored list so RecentHosts reflects the insert and trim, then notifies.
            RecentHosts = CheckweigherSettings.Default.RecentHosts;
            RaisePropertyChanged(nameof(RecentHosts));
        }
    }
}
