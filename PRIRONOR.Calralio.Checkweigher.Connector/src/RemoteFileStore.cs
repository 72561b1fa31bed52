/*
 * Chooses the file store backend lazily. On the first CreateClient call without a given
 * implementation, it reads the core's current connection and picks a local demo store when the
 * demo is on, or an FTP store for the configured host otherwise. The choice is cached, so later
 * connection changes do not switch it.
 */
using System;

namespace PRIRONOR.Calralio.Checkweigher
{
    public class RemoteFileStore: IRemoteFileStore
    {
        private IRemoteFileStore _implementation;
        private readonly ICore _core;

        public RemoteFileStore(ICore core)
        {
            _core = core;
        }

        public RemoteFileStore(IRemoteFileStore implementation)
        {
            _implementation = implementation;
        }

        public IRemoteFileStoreClient CreateClient()
        {
            if (_implementation == null)
            {
                // The direct cast throws InvalidCastException for another connection type; a null
                // connection leads to InvalidOperationException.
                CheckweigherConnection connection = (CheckweigherConnection)_core.Connection;
                if (connection != null && connection.Configuration.UseLocalDemo)
                    _implementation = new DemoRemoteFileStore(connection.Configuration.LocalFilePath);
                else if (connection != null)
                    _implementation = new FtpRemoteFileStore(connection.Configuration.Host);
                else
                    throw new InvalidOperationException();
            }
            return _implementation.CreateClient();
        }
    }
}
