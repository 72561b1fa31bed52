using System.Collections.Generic;

namespace ServiceInterface
{
    /// <summary>
    /// N05.001.0025
    /// Returns human-readable and machine-interpretable information about given instrument.
    /// </summary>
    public interface IInstrumentInfo
    {
        /// <summary>
        /// The device name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The device family.
        /// </summary>
        string Family { get; }

        /// <summary>
        /// The device type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// The device interface.
        /// </summary>
        string Interface { get; }

        /// <summary>
        /// List of module descriptions.
        /// </summary>
        IEnumerable<IModuleInfo> ModuleInfos { get; }
    }
}
