// Stand-in for the checkweigher's FTP file store: a folder of this computer served over FTP on loopback, to the
// checkweigher's one user (GAWEB, no password).
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

namespace Checkweigher
{
    internal sealed class FileStore
    {
        private readonly ServiceProvider _services;
        private readonly IFtpServerHost _host;

        public FileStore(string root, int port)
        {
            var services = new ServiceCollection();
            services.Configure<DotNetFileSystemOptions>(options => options.RootPath = root);
            services.Configure<FtpServerOptions>(options =>
            {
                options.ServerAddress = "127.0.0.1";
                options.Port = port;
            });
            services.AddFtpServer(builder => builder.UseDotNetFileSystem());
            services.AddSingleton<IMembershipProvider, Membership>();
            _services = services.BuildServiceProvider();
            _host = _services.GetRequiredService<IFtpServerHost>();
            _host.StartAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        public void Stop()
        {
            _host.StopAsync(CancellationToken.None).GetAwaiter().GetResult();
            _services.Dispose();
        }

        private sealed class Membership : IMembershipProvider
        {
            public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
            {
                if (username != "GAWEB" || !string.IsNullOrEmpty(password))
                {
                    return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));
                }

                var identity = new ClaimsIdentity(new[] { new Claim(ClaimsIdentity.DefaultNameClaimType, username) }, "checkweigher");
                return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, new ClaimsPrincipal(identity)));
            }
        }
    }
}
