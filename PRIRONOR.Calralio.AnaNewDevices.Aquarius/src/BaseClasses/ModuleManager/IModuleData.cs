namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager
{
    /// <summary>
    /// Defines a module data type. Different modules has different properties and can expose them as another type or using generic types
    /// </summary>
    public interface IModuleData
    {
        /// <summary>
        /// Name of the module (qt2400)
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Serial number of the module (10061193)
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Kind of module this entry describes.
        /// </summary>
        ModuleType ModuleType { get; }

        /// <summary>
        /// Is module existing in DSM
        /// </summary>
        bool IsInDsm { get; }

        /// <summary>
        /// Gets and sets the software version. Value is populated asynchronously.
        /// </summary>
        string SoftwareVersion { get; set; }
    }
}
