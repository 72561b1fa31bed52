namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Represents a driver object which provides access to driver specific information
    /// </summary>
    public interface IDriver
    {
        /// <summary>
        /// Show the driver description text on UI
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// File path for the driver installer
        /// </summary>
        string InstallerPath { get; set; }
    }
}
