/*
 * Holds the host and port for a LAN connection and writes them back to application settings on
 * Save. Both start from saved settings, falling back to "localhost" when the stored host is empty
 * and to 8001 when the stored port is 0. Setting Host checks its length and classifies it as an IP
 * address or a DNS name; LanInterface reads that AddressMode to decide how to connect.
 */
using System;
using System.Text.RegularExpressions;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics.Connector.Properties;
using PRIRONOR.Calralio.Shell.Properties;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class LanConfiguration : ValidatableObservableObject, IConfiguration
    {
        public AddressMode AddressMode { get; private set; } = AddressMode.DnsName;

        private string _host = Settings.Default.Host == string.Empty ? "localhost" : Settings.Default.Host;
        public string Host
        {
            get => _host;
            set
            {
                if (value.Length > 15)
                {
                    throw new ArgumentException(string.Format(SicsConnectorText.InputLengthMustBeSmaller, 16));
                }

                if (value.Length < 1)
                {
                    throw new ArgumentException(string.Format(SicsConnectorText.InputLengthMustBeGreater, 0));
                }

                AddressMode = Regex.IsMatch(value, ValidIpAddressRegex) ? AddressMode.IpAddress : AddressMode.DnsName;

                _host = value;
                RaisePropertyChanged(nameof(Host));
            }
        }

        private int _port = Settings.Default.Port == 0 ? 8001 : Settings.Default.Port;
        public int Port
        {
            get => _port;
            set
            {
                _port = value;
                RaisePropertyChanged(nameof(Port));
            }
        }

        /// <summary>
        /// Persists the current host and port; the view model calls this before each connection
        /// attempt.
        /// </summary>
        public void Save()
        {
            Settings.Default.Host = Host;
            Settings.Default.Port = Port;
            Settings.Default.Save();
        }

        private static readonly string ValidIpAddressRegex = @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";
    }
}
