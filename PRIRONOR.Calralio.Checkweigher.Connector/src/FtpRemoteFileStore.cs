/*
 * Factory that gives each client the store's host and a fixed FTP user name and password; each
 * CreateClient call returns a new client.
 */
namespace PRIRONOR.Calralio.Checkweigher
{
    public class FtpRemoteFileStore : IRemoteFileStore
    {
        private readonly string _host;
        private const string _user = "GAWEB";
        private const string _password = "";

        public FtpRemoteFileStore(string host)
        {
            _host = host;
        }
        public IRemoteFileStoreClient CreateClient()
        {
            return new FtpRemoteFileStoreClient(_host, _user, _password);
        }
    }
}
