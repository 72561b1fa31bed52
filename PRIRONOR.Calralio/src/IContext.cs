using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Represents a PRIRONOR.Calralio context which comprises all necessary program parts to communicate
    /// within specific device environment.
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// Gets DsmDevice.
        /// </summary>
        IDsmDevice DsmDevice { get; }

        /// <summary>
        /// Gets Device.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// Gets DeviceInfo.
        /// </summary>
        IDeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Gets DeviceInfoExclusions.
        /// </summary>
        IDeviceInfoExclusionList DeviceInfoExclusionList { get; }

        /// <summary>
        /// Gets AdditionalInfoDictionaries.
        /// </summary>
        IAdditionalInfoDictionaries AdditionalInfoDictionaries { get; }

        /// <summary>
        /// Sets ClosingHandler.
        /// </summary>
        Func<CancellationToken, Task> ClosingHandler { set; }
    }
}
