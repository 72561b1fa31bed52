namespace PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceRs232Connector
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using Connector;
    using Connectors.SevenServiceRs232Connector.Properties;

    /// <summary>
    /// The com configuration.
    /// </summary>
    internal class ComConfiguration : IConfiguration
    {
        #region Public Methods and Operators

        /// <summary>
        /// Gets the allowed port values
        /// </summary>
        /// <value>
        /// The port name options.
        /// </value>
        public static IEnumerable<string> PortNameOptions => Enumerable.Reverse(SerialPort.GetPortNames());

        #endregion
    }
}
