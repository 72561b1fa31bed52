/*
 * Builds a LAN connection to a checkweigher and readies it for use. FindDeviceAsync creates a
 * CheckweigherConnection on the shared configuration and starts its engine, then asks the device
 * to prepare its device data file. It downloads that file from a local demo folder or by FTP from
 * the configured host, and fills in DeviceData and DeviceIdentification. It then logs in at the
 * access level derived from the session user's skills. Any exception along the way disposes the
 * half-built connection and is rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace PRIRONOR.Calralio.Checkweigher
{
    using System.Threading.Tasks;
    using Connector;
    using PRIRONOR.Calralio.DeviceInfo;
    using PRIRONOR.Calralio.DSM;
    using PRIRONOR.Calralio.Logging;
    using Properties;

    /// <summary>
    /// A connector for connecting to a Checkweigher... 
    /// </summary>
    public class CheckweigherConnector : IConnector
    {
        private readonly ICore _core;
        /// <summary>
        /// One configuration object is handed to every connection this connector creates, and it is
        /// also exposed through Configuration, so edits made through that property are what the
        /// next FindDeviceAsync uses.
        /// </summary>
        private readonly LanConfiguration _configuration = new LanConfiguration();

        /// <summary>
        /// Creates an instance of the <see cref="CheckweigherConnector"/>.
        /// </summary>
        /// <param name="core">The <see cref="ICore"/> app.</param>
        public CheckweigherConnector(ICore core)
        {
            _core = core;
        }

        /// <inheritdoc />
        public string Name => string.Format(CheckweigherConnectorText.ConnectToCheckweigher, "checkweigher");

        /// <inheritdoc />
        public string Description => string.Format(CheckweigherConnectorText.ConnectToCheckweigher, "checkweigher");

        /// <inheritdoc />
        public bool RequiresConfiguration => true;

        /// <inheritdoc />
        public bool RequiresCommunicationForEnumeration => false;

        /// <inheritdoc />
        public IConfiguration Configuration => _configuration;

        /// <inheritdoc />
        public async Task<IConnection> FindDeviceAsync(CancellationToken cancellationToken, IEnumerable<IDeviceInfo> deviceInfos)
        {
            var connection = new CheckweigherConnection(_configuration);
            try
            {
                connection.Connect(cancellationToken);

                var deviceDataFile = await connection.PrepareDeviceDataFileAsync(cancellationToken);
                // The demo store and the FTP store are used the same way through
                // IRemoteFileStoreClient; only where the file comes from differs.
                if (_configuration.UseLocalDemo)
                {
                    using (var client = new DemoRemoteFileStore(_configuration.LocalFilePath).CreateClient())
                    {
                        await DownloadDeviceDataFile(connection, client, deviceDataFile, cancellationToken);
                    }
                }
                else
                {
                    using (var client = new FtpRemoteFileStore(_configuration.Host).CreateClient())
                    {
                        await DownloadDeviceDataFile(connection, client, deviceDataFile, cancellationToken);
                    } 
                }

                var user = _core.Session.User;
                // AccessLevelForDsmSkills throws InvalidOperationException when the user has none
                // of the three skills it checks; that lands in the catch below and the connection
                // is disposed.
                var accessLevel = AccessLevelHelper.AccessLevelForDsmSkills(user.Skills.ToArray());
                // Login has to come after the download, because LoginAsync builds its response
                // code from DeviceData.SerialNumber, which is only set by DownloadDeviceDataFile.
                await connection.LoginAsync(user.DisplayName, accessLevel, cancellationToken);
            }
            catch
            {
                // Disposing stops the engine of a connection that is never returned; the bare
                // throw keeps the original exception and stack trace.
                connection.Dispose();
                throw;
            }
            return connection;
        }

        private async Task DownloadDeviceDataFile(CheckweigherConnection connection, IRemoteFileStoreClient client, string deviceDataFile, CancellationToken cancellationToken)
        {
            using (var stream = new MemoryStream())
            { 
                await client.ConnectAsync(cancellationToken);
                var result = await client.DownloadAsync(stream, deviceDataFile, cancellationToken);
                if (!result)
                {
                    throw new Exception(CheckweigherConnectorText.DeviceDataDownloadFailed);
                }
                await client.DisconnectAsync(cancellationToken);
                // The download leaves the stream positioned at its end, so it is rewound before
                // LoadFromFile reads it.
                stream.Position = 0;
                connection.DeviceData = DeviceData.DeviceData.LoadFromFile(stream);
                connection.DeviceIdentification = new DeviceIdentification() { ModelName = connection.DeviceData.Model, SerialNumber = connection.DeviceData.SerialNumber };
            }
        }
    }
}
