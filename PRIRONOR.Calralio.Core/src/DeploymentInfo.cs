/*
 * Builds the folder paths of the extension area by appending fixed subfolder names and platform
 * separators to an installation base path that is given once at construction.
 */
using System.IO;

namespace PRIRONOR.Calralio.Core
{
    public class DeploymentInfo
    {
        private string InstallationBasePath { get; }
        /// <summary>
        /// The base is joined without adding a separator, so it must already end with one: a base
        /// of "C:\App\" gives a device class path of "C:\App\Extension\Device\".
        /// </summary>
        private string ExtensionPath => $"{InstallationBasePath}Extension{Path.DirectorySeparatorChar}";

        public string DeviceClassPath => $"{ExtensionPath}Device{Path.DirectorySeparatorChar}";
        public string SharedPath => $"{ExtensionPath}Shared{Path.DirectorySeparatorChar}";
        public string ConnectorPath => $"{ExtensionPath}Connector{Path.DirectorySeparatorChar}";
        public string ToolsPath => $"{ExtensionPath}Tools{Path.DirectorySeparatorChar}";

        public DeploymentInfo(string installationBasePath)
        {
            InstallationBasePath = installationBasePath;
        }
    }
}
