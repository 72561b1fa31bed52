/*
 * Checks that SevenServiceUsbConnector's FindDeviceAsync returns null when no matching device is
 * attached to the machine running the test. The nested Info class serves as a device info and as
 * its single connector info at once, and the connector is built with a TestCore. Of the two infos
 * handed in, one has no parameters and one carries VID, PID and MI values. Info implements only
 * the connector type and the parameter lookups; every other member throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Connectors.SevenServiceUsbConnector;
using PRIRONOR.Calralio.DeviceInfo;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    public class SevenServiceUsbConnectorTests
    {
        [Fact]
        public async Task NoSevenOnTheUsbOfThisMachineFindsNothing()
        {
            // The first info has an empty dictionary and the second has a full VID, PID and MI
            // set, so the search meets both an info with no parameters and one with all of them.
            var infos = new[]
            {
                new Info(new Dictionary<string, string>()),
                new Info(new Dictionary<string, string> { ["VID"] = "0EB8", ["PID"] = "FFF1", ["MI"] = "0" })
            };

            // This assumes the machine running the test has no attached device that matches the
            // second info. If one is attached, the search can return it and the assertion fails.
            Assert.Null(await new SevenServiceUsbConnector(new TestCore()).FindDeviceAsync(CancellationToken.None, infos));
        }

        /// <summary>
        /// A device info with one connector entry of the given parameters.
        /// </summary>
        private class Info : IDeviceInfo, IConnectorInfo
        {
            private readonly IDictionary<string, string> _parameters;

            public Info(IDictionary<string, string> parameters)
            {
                _parameters = parameters;
            }

            /// <summary>
            /// Returns the info itself as its only connector info, so a single object carries both
            /// the connector type and the parameters.
            /// </summary>
            public IReadOnlyCollection<IConnectorInfo> ConnectorInfos => new IConnectorInfo[] { this };

            /// <summary>
            /// Reports SevenServiceUsbConnector's full type name as this connector info's type.
            /// </summary>
            public string Type => typeof(SevenServiceUsbConnector).FullName;

            /// <summary>
            /// A missing name throws a KeyNotFoundException that names it, rather than returning
            /// null; callers can use HasParameter to check first.
            /// </summary>
            public string GetParameter(string name) => _parameters.TryGetValue(name, out var value) ? value : throw new KeyNotFoundException(name);

            public bool HasParameter(string name) => _parameters.ContainsKey(name);

            public string Name => throw new NotSupportedException();
            public IEnumerable<IDeviceModel> SupportedModels => throw new NotSupportedException();
            public IItem DefaultItem => throw new NotSupportedException();
            public IEnumerable<IGroup> Groups => throw new NotSupportedException();
            public IEnumerable<IItem> UnGroupedItems => throw new NotSupportedException();
            public IEnumerable<IToolInfo> ToolInfos => throw new NotSupportedException();
            public IReadOnlyCollection<IExtensionInfo> ExtensionInfos => throw new NotSupportedException();
            public string ReadParameter(string name) => throw new NotSupportedException();
            public bool TryReadParameter(string name, out string value) => throw new NotSupportedException();
        }
    }
}
