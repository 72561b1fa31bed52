/*
 * Provides a TCP transport behind ISerialInterface. Open connects the instance's single TcpClient
 * to the configured host and port. Read and WriteAsync then go through the resulting
 * NetworkStream, so Open must come first because Stream stays null until then. Subclasses override
 * Open and Name and reach the client and stream through the protected members.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class LanInterface : ISerialInterface, IDisposable
    {
        protected readonly LanConfiguration Configuration;

        public virtual string Name => $"{Configuration.Host}:{Configuration.Port}";

        /// <summary>
        /// Reflects TcpClient.Connected, which reports the state as of the last socket operation,
        /// not a live check.
        /// </summary>
        public bool IsOpen => _client.Connected;

        protected TcpClient Client => _client;

        protected NetworkStream Stream { get; set; }

        /// <summary>
        /// Created once per instance and never replaced, so a closed instance cannot be opened
        /// again; the connectors build a new interface for each attempt.
        /// </summary>
        private readonly TcpClient _client = new TcpClient();

        public LanInterface(LanConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            Configuration = configuration;
        }

        public virtual async Task Open()
        {
            // AddressMode is set by LanConfiguration.Host. An IP address goes through
            // IPAddress.Parse, and anything else is resolved as a DNS name.
            switch (Configuration.AddressMode)
            {
                case AddressMode.IpAddress:
                    await _client.ConnectAsync(IPAddress.Parse(Configuration.Host), Configuration.Port);
                    break;
                case AddressMode.DnsName:
                    await _client.ConnectAsync(Configuration.Host, Configuration.Port);
                    break;
                default:
                    throw new InvalidOperationException("Unhandled enum type");
            }

            Stream = _client.GetStream();
        }

        public Task Close()
        {
            _client.Close();

            return Task.FromResult(0);
        }

        public int Read(byte[] buffer)
        {
            // Blocks until data arrives and returns the number of bytes read, which is 0 once the
            // remote side has closed the connection.
            return Stream.Read(buffer, 0, buffer.Length);
        }

        public Task WriteAsync(byte[] buffer, object options)
        {
            // The options argument is ignored for TCP.
            return Stream.WriteAsync(buffer, 0, buffer.Length);
        }

        public void Dispose()
        {
            _client?.Dispose();
            Stream?.Dispose();
        }
    }
}
