namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

    /// <inheritdoc cref="IBaseModuleManager" />
    /// <summary>
    /// Manages Modules.
    /// </summary>
    public abstract class BaseModuleManager : IBaseModuleManager
    {
        /// <inheritdoc />
        public virtual Task Initialize(CancellationToken cancellationToken)
        {
            // Nothing to set up by default; the completed task lets derived managers override only
            // when needed.
            return Task.FromResult(0);
        }

        /// <inheritdoc />
        public virtual async Task<ICollection<IModuleData>> GetModuleNamesAndSerialNumbersAsync(ModuleType moduleType, CancellationToken cancellationToken)
        {
            // The list is always returned, never null, even when no module is found.
            var modules = new List<IModuleData>();

            // A count of zero or below means no modules of this type, and an empty list is
            // returned.
            var numberOfModules = await this.GetNumberOfModules(moduleType, cancellationToken);
            if (numberOfModules < 1)
            {
                return modules;
            }

            // Module numbers are 1-based, so a count of 3 queries modules 1, 2 and 3.
            for (var moduleNumber = 1; moduleNumber <= numberOfModules; moduleNumber++)
            {
                // The serial number is read first because the name, software version and DSM
                // lookup all take it as input.
                var moduleSerialNumber = await this.GetModuleSerialNumberAsync(moduleType, moduleNumber, cancellationToken);

                var moduleName = await this.GetModuleName(moduleType, moduleNumber, moduleSerialNumber, cancellationToken);

                // This call is synchronous, unlike the other lookups.
                var softwareVersion = this.GetSoftwareVersion(moduleType, moduleNumber, moduleSerialNumber);

                // A DSM lookup is made for each module, so each listed module costs up to three
                // awaited device or service calls.
                var isInDsm = await this.IsDeviceInDsm(moduleType, moduleSerialNumber);
                modules.Add(new ModuleData(moduleName, moduleSerialNumber, moduleType, moduleNumber, isInDsm, softwareVersion));
            }

            return modules;
        }

        /// <summary>
        /// Liest die Anzahl der Module die vorhanden sind.
        /// </summary>
        /// <param name="moduleType">
        /// The module type.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        protected abstract Task<int> GetNumberOfModules(ModuleType moduleType, CancellationToken cancellationToken);

        /// <summary>
        /// Liest die SerialNumber der Baugruppe.
        /// </summary>
        /// <param name="moduleType">
        /// The module type.
        /// </param>
        /// <param name="moduleNumber">
        /// The module number.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public abstract Task<string> GetModuleSerialNumberAsync(ModuleType moduleType, int moduleNumber, CancellationToken cancellationToken);

        /// <summary>
        /// Liest den Namen des Moduls.
        /// </summary>
        /// <param name="moduleType">
        /// The module type.
        /// </param>
        /// <param name="moduleNumber">
        /// The module number.
        /// </param>
        /// <param name="moduleSerialNumber">
        /// The module serial number.
        /// </param>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected abstract Task<string> GetModuleName(ModuleType moduleType, int moduleNumber, string moduleSerialNumber, CancellationToken cancellationToken);

        /// <inheritdoc />
        public abstract string GetSoftwareVersion(ModuleType moduleType, int moduleNumber, string moduleSerialNumber);

        /// <inheritdoc />
        public abstract Task<bool> IsDeviceInDsm(ModuleType moduleType, string serialNumber);
    }
}
