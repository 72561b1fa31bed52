using ServiceInterface;


namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager
{
    /// <summary>
    /// Identity of one attached module. SoftwareVersion is the only settable member, so it can be
    /// filled in after the rest.
    /// </summary>
    public interface IModuleData
    {
        /// <summary>
        /// Module Name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Module Serial Number
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// ModuleType
        /// </summary>
        Data.ModuleType ModuleType { get; }

        /// <summary>
        /// Module Number
        /// </summary>
        int ModuleNumber { get; }

        /// <summary>
        /// Module in DSM
        /// </summary>
        bool IsInDsm { get; }

        /// <summary>
        /// SoftwareVersion 
        /// </summary>
        string SoftwareVersion { get; set; }
    }
}
