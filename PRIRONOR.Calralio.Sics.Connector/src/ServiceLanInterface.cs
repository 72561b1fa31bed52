/*
 * LanInterface variant that connects to a fixed service IP literal instead of the configured host,
 * keeping the configured port; Name reports that pair.
 */
using System.Net;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics.Connector
{
    public class ServiceLanInterface : LanInterface
    {
        private readonly string _serviceIp;

        public override string Name => $"{_serviceIp}:{Configuration.Port}";

        public ServiceLanInterface(LanConfiguration configuration, string serviceIp) : base(configuration)
        {
            _serviceIp = serviceIp;
        }

        public override async Task Open()
        {
            await Client.ConnectAsync(IPAddress.Parse(_serviceIp), Configuration.Port);

            Stream = Client.GetStream();
        }
    }
}
