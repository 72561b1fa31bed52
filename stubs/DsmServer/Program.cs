// Stands in for the DSM server: serves a store on the address the program's ArmServiceClient uses.
using System;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace DsmServer
{
    internal static class Program
    {
        /// <summary>
        /// DsmServer.exe [store.xml [address]]: without a file the store starts empty; without an address it
        /// is the ArmServiceAddress setting of the program's client.
        /// </summary>
        private static void Main(string[] args)
        {
            DsmStore store = args.Length > 0 ? DsmStore.Load(args[0]) : new DsmStore();
            Uri address = args.Length > 1 ? new Uri(args[1]) : new ArmServiceClient().Endpoint.Address.Uri;
            using (new DsmServerHost(store, address))
            {
                Console.WriteLine($"DSM stand-in serving {address}; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
