namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
    using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
    using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;

    /// <summary>
    ///     Reads the defined modules from the report object.
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.AquariusBaseModuleManager" />
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined.IDefinedBaseModuleManager" />
    public abstract class DefinedBaseModuleManager : AquariusBaseModuleManager, IDefinedBaseModuleManager
    {
        /// <summary>
        /// Filled only by Initialize; every member that reads it throws NullReferenceException
        /// before that call.
        /// </summary>
        private Dictionary<ModuleType, List<IAquariusModule>> _definedModules;
        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        /// <summary>Gets the report generator.</summary>
        /// <param name="customerReport">The customer report.</param>
        protected abstract CustomerReportXmlGenerators.AquariusBaseReport GetReportGenerator(
            CustomerReportFunctions.Interfaces.ICustomerReport customerReport);

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinedBaseModuleManager"/> class.
        /// </summary>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        /// <exception cref="ArgumentNullException">customerReportFileHandler</exception>
        public DefinedBaseModuleManager(ICustomerReportFileHandler customerReportFileHandler)
        {
            if (customerReportFileHandler == null) throw new ArgumentNullException("customerReportFileHandler");

            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Initializes by reading the data from the report object.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The Task.</returns>
        public override Task Initialize(CancellationToken cancellationToken)
        {
            // Module data is read from the currently active customer report rather than from the
            // instrument; calling Initialize again replaces it.
            _definedModules = GetReportGenerator(_customerReportFileHandler.GetActCustomerReport())
                .GetDefinedModulesSerialNumbers();
            return Task.FromResult(0);
        }

        /// <summary>Gets the number of modules given by the module type.</summary>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The number[s] of a specific module type</returns>
        protected override Task<int> GetNumberOfModules(ModuleType moduleType, CancellationToken cancellationToken)
        {
            // Module number 0 always passes the count check, so this only tests whether the type
            // is present.
            return ModuleExist(moduleType, 0) ? Task.FromResult(_definedModules[moduleType].Count) : Task.FromResult(0);
        }

        /// <summary>Gets the serial numbers of the modules</summary>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="moduleNumber">The module number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The serialnumber of a specific module type</returns>
        public override Task<string> GetModuleSerialNumberAsync(ModuleType moduleType, int moduleNumber, CancellationToken cancellationToken)
        {
            // Module numbers are 1-based; for example, module 2 maps to list index 1.
            return ModuleExist(moduleType, moduleNumber) ? Task.FromResult(_definedModules[moduleType][moduleNumber - 1].SerialNumber) : Task.FromResult(string.Empty);
        }

        /// <summary>Gets the module name.</summary>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="moduleNumber">The module number.</param>
        /// <param name="moduleSerialNumber">The module serial number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The name of a specific module type</returns>
        protected override Task<string> GetModuleName(ModuleType moduleType, int moduleNumber, string moduleSerialNumber, CancellationToken cancellationToken)
        {
            return ModuleExist(moduleType, moduleNumber)
                ? Task.FromResult(_definedModules[moduleType][moduleNumber - 1].ModelName)
                : Task.FromResult(string.Empty);
        }

        /// <summary>Gets the software version.</summary>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="moduleNumber">The module number.</param>
        /// <param name="moduleSerialNumber">The module serial number.</param>
        /// <returns>The softwareversion of a specific module type</returns>
        public override string GetSoftwareVersion(ModuleType moduleType, int moduleNumber, string moduleSerialNumber)
        {
            return ModuleExist(moduleType, moduleNumber) ? _definedModules[moduleType][moduleNumber - 1].SoftwareVersion : string.Empty;
        }

        /// <summary>
        /// True when the type is present and moduleNumber is at most its count. There is no lower
        /// bound, so 0 or a negative number passes and indexing it throws.
        /// </summary>
        private bool ModuleExist(ModuleType moduleType, int moduleNumber)
        {
            if (!_definedModules.ContainsKey(moduleType))
                return false;
            // With 3 modules, numbers 1 to 3 pass and 4 fails.
            return _definedModules[moduleType].Count >= moduleNumber;
        }

        /// <summary>Checks if a device is connected via serial number</summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="moduleType">Type of the module.</param>
        /// <returns>true or false depending on if the device is connected</returns>
        public override Task<bool> IsDeviceInDsm(ModuleType moduleType, string serialNumber)
        {
            // Serial numbers are compared exactly, with case and whitespace significant.
            return _definedModules.ContainsKey(moduleType)
                ? Task.FromResult(_definedModules[moduleType].Any(x => x.SerialNumber == serialNumber))
                : Task.FromResult(false);
        }

        /// <summary>
        /// Saves the defined modules to the report.
        /// </summary>
        public void SaveDefinedModules()
        {
            // Every defined module becomes one table in a single DefineModules section, ordered by
            // the dictionary's key order and then by list order.
            Section definedModules = CreateReportSection();
            foreach (var moduleType in _definedModules.Keys)
            {
                foreach (var module in _definedModules[moduleType])
                {
                    var table = TableBuilder.createTable(moduleType.ToString(), module.ModelName, module.SerialNumber,
                        module.SoftwareVersion);
                    definedModules.addChild(ref table);
                }
            }
            // Written through the file handler after all tables are built, so the report receives
            // one complete section.
            _customerReportFileHandler.AddDataToFile(definedModules);
        }

        private Section CreateReportSection()
        {
            return new Section("DefineModules", "", "");
        }

        /// <summary>
        /// Updates the software version.
        /// </summary>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="newSoftwareVersion">The new software version.</param>
        public void UpdateSoftwareVersion(ModuleType moduleType, string serialNumber, string newSoftwareVersion)
        {
            // Changes only the first module of this type with a matching serial number. An unknown
            // type or serial is ignored, and any exception is swallowed.
            if (_definedModules.ContainsKey(moduleType))
            {
                try
                {
                    var module = _definedModules[moduleType].FirstOrDefault(x => x.SerialNumber == serialNumber);
                    if (module != null) module.SoftwareVersion = newSoftwareVersion;
                }
                catch { }
            }
        }
    }
}
