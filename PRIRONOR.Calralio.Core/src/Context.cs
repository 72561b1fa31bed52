/*
 * Holds the state of one session. The device, connector, description and container are set from
 * inside the assembly, and an exclusion list and an additional-info collection are created once
 * per context.
 */
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;
using System;
using System.Threading;
using System.Threading.Tasks;
using StructureMap;

namespace PRIRONOR.Calralio.Core
{
    class Context : IContext
    {
        public IDsmDevice DsmDevice { get; internal set; }
        internal IConnector Connector { get; set; }
        internal IItem DefaultActivityInfo { get; set; }
        internal IContainer Container { get; set; }
        public IDevice Device { get; internal set; }
        public IDeviceInfo DeviceInfo { get; internal set; }

        private readonly DeviceInfoExclusionList _deviceInfoExclusionList = new DeviceInfoExclusionList();
        public IDeviceInfoExclusionList DeviceInfoExclusionList => _deviceInfoExclusionList;

        private readonly AdditionalInfoDictionaries _additionalInfoDictionariesCollection = new AdditionalInfoDictionaries();
        public IAdditionalInfoDictionaries AdditionalInfoDictionaries => _additionalInfoDictionariesCollection;

        /// <summary>
        /// Async callback that receives a cancellation token; its setter is public, so any holder
        /// of the context can replace it.
        /// </summary>
        public Func<CancellationToken, Task> ClosingHandler { get; set; }
    }
}
