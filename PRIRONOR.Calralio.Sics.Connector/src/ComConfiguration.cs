/*
 * Configuration for serial connections; PortNameOptions lists the COM ports from
 * SerialPort.GetPortNames in reversed order.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Sics.Connector
{
    internal class ComConfiguration : IConfiguration
    {
        public static IEnumerable<string> PortNameOptions => SerialPort.GetPortNames().Reverse();
    }
}
