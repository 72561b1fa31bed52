// Stand-in for the ServiceDiscovery library's ServiceProfile: the service to advertise, written from this project's
// callers (e.g. new ServiceProfile("calralio._evteto._tcp.local", "PC01.local", 50051)).
namespace ServiceDiscovery
{
    /// <summary>
    /// A service instance name, the host that offers it and its port.
    /// </summary>
    public class ServiceProfile
    {
        public ServiceProfile(string serviceName, string hostName, int port)
        {
            ServiceName = serviceName;
            HostName = hostName;
            Port = port;
        }

        public string ServiceName { get; }

        public string HostName { get; }

        public int Port { get; }
    }
}
