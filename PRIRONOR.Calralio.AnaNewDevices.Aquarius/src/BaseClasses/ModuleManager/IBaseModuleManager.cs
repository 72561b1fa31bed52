using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager
{
    /// <summary>
    /// Provides module manager functionality for a specific device type
    /// </summary>
    public interface IBaseModuleManager : IUniqueExtension
    {
        /// <summary>
        /// Get the module name and serial number of all modules
        /// </summary>
        /// <param name="moduleType">Module type to look for</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Collection of module serial numbers</returns>
        Task<IEnumerable<IModuleData>> GetModuleNamesAndSerialNumbersAsync(ModuleType moduleType, CancellationToken cancellationToken);

        /// <summary>
        /// Get the test settings for the specified module
        /// </summary>
        /// <param name="testType">Module test type</param>
        /// <param name="serialNumber">Serial number of module</param>
        /// <returns>ModuleTestSettings for specified module</returns>
        IModuleTestSettings GetModuleTestSettings(AquariusTest testType, string serialNumber);

        /// <summary>
        /// Get the serial number of the module via Aquarius Base
        /// </summary>
        /// <param name="moduleType">Type of module</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <param name="moduleNumber">Module number to get matching serial number for</param>
        /// <returns>Module serial number</returns>
        Task<string> GetModuleSerialNumberAsync(ModuleType moduleType, int moduleNumber, CancellationToken cancellationToken);

        /// <summary>
        /// Initialize the module manager
        /// </summary>
        /// <param name="cancellationToken">Cancellation token</param>
        Task Initialize(CancellationToken cancellationToken);
    }
}
