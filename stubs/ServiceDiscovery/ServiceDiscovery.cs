// Plain stand-in for the ServiceDiscovery library's ServiceDiscovery (multicast DNS advertising). The served mDNS
// package (Makaretu.Dns.Multicast) does not restore for .NET Framework 4.8 here and an mDNS responder would outgrow
// its three callers, so this one keeps the advertised profiles and the advertising state and sends nothing on the
// network: instruments find the program by the address they are given.
using System.Collections.Generic;

namespace ServiceDiscovery
{
    /// <summary>
    /// Advertises service profiles between Start and Stop.
    /// </summary>
    public class ServiceDiscovery
    {
        private readonly List<ServiceProfile> _profiles = new List<ServiceProfile>();

        /// <summary>
        /// True while the profiles are advertised.
        /// </summary>
        public bool IsAdvertise { get; private set; }

        public void Advertise(ServiceProfile profile)
        {
            _profiles.Add(profile);
        }

        public void Start()
        {
            IsAdvertise = true;
        }

        public void Stop()
        {
            IsAdvertise = false;
        }
    }
}
