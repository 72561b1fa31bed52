namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

    /// <summary>
    /// Immutable description of one device module; only SoftwareVersion can be set after
    /// construction.
    /// </summary>
    public class ModuleData : IModuleData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleData"/> class.
        /// </summary>
        /// <param name="moduleType">
        /// type of module 
        /// </param>
        public ModuleData(ModuleType moduleType)
            : this(name: "", serialNumber: "", moduleType: moduleType, moduleNumber: 1, isInDsm: false, softwareVersion: "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleData"/> class.
        /// </summary>
        /// <param name="name">
        /// Name of the module 
        /// </param>
        /// <param name="serialNumber">
        /// Serial number of the module
        /// </param>
        /// <param name="moduleType">
        /// Type of Module 
        /// </param>
        /// <param name="moduleNumber">
        /// Number of module within its type 
        /// </param>
        /// <param name="isInDsm">
        /// True if the module got a entry in the device service master 
        /// </param>
        /// <param name="softwareVersion">
        /// The software Version string of the module. 
        /// </param>
        public ModuleData(string name, string serialNumber, ModuleType moduleType, int moduleNumber = 1, bool isInDsm = false, string softwareVersion = "")
        {
            this.Name = name;
            this.SerialNumber = serialNumber;
            this.ModuleType = moduleType;
            this.ModuleNumber = moduleNumber;
            this.IsInDsm = isInDsm;
            this.SoftwareVersion = softwareVersion;
        }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string SerialNumber { get; }

        /// <inheritdoc />
        public ModuleType ModuleType { get; }

        /// <inheritdoc />
        public int ModuleNumber { get; }

        /// <inheritdoc />
        public bool IsInDsm { get; }

        /// <inheritdoc />
        public string SoftwareVersion { get; set; }
    }
}
