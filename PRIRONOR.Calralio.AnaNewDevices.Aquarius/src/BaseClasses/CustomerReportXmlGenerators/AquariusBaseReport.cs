/*
 * Groups the module tables of the report's "DefineModules" section by module type, and tells the
 * base report to use AquariusTest as its test enum. GetDefinedModulesSerialNumbers reads each
 * child table of that section. It takes the module type from the table's item id, the model name
 * from its title, and the serial number and software version from the first row. It then passes
 * these values to GetAquariusModule, which each subclass implements, so subclasses decide which
 * IAquariusModule object is built.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.CustomerReportXmlGenerators
{
    public abstract class AquariusBaseReport : AnaNewDevicesCertificateBaseReport
    {
        protected override Type TestTypeEnum
        {
            get
            {
                return typeof(AquariusTest);
            }
        }

        public Dictionary<ModuleType, List<IAquariusModule>>  GetDefinedModulesSerialNumbers()
        {
            //Defined modules and serial numbers
            var definedModules = new Dictionary<ModuleType, List<IAquariusModule>>()
                {
                { ModuleType.Eva, new List<IAquariusModule>() },
                    { ModuleType.dDrive, new List<IAquariusModule>() },
                    { ModuleType.Burette, new List<IAquariusModule>() },
                    { ModuleType.dSens, new List<IAquariusModule>() },
                    { ModuleType.dPump, new List<IAquariusModule>() },
                    { ModuleType.SolventManager, new List<IAquariusModule>() },
                    { ModuleType.GeneratorElectrode, new List<IAquariusModule>() }
                };

            var definedModulesSection = GetSectionUsingItemId("DefineModules");
            var aquariusModuleCount = definedModulesSection.getNoOfChildren();

            if (aquariusModuleCount > 0)
            {
                for (int i = 0; i < aquariusModuleCount; i++)
                {
                    // Each child of the section is cast to Table, so a child of another type
                    // throws InvalidCastException here.
                    Table aquariusModuleSettings = (Table)definedModulesSection.getChild(i);
                    // The TryParse result is ignored; on failure moduleType holds the enum's
                    // default value, and that module is kept only if that value is one of the
                    // dictionary keys.
                    Enum.TryParse<ModuleType>(aquariusModuleSettings.getItemId(), out var moduleType);
                    var modelName = aquariusModuleSettings.getTitle();
                    var serialNumber = string.Empty;
                    var softwareVersion = string.Empty;
                    // Serial number and version are read only when there is a first row with at
                    // least two cells (cell 0 is the serial number, cell 1 the version); otherwise
                    // both stay empty strings.
                    if (aquariusModuleSettings.getNoOfChildren() > 0 && aquariusModuleSettings.getChild(0).getNoOfChildren() > 1)
                    {
                        var item = aquariusModuleSettings.getChild(0);
                        serialNumber = item.getChild(0).getTitle();
                        softwareVersion = item.getChild(1).getTitle();

                    }
                    // Module types parsed from the report but not listed above are dropped without
                    // error.
                    if (definedModules.ContainsKey(moduleType))
                    {
                        definedModules[moduleType].Add(GetAquariusModule(moduleType, modelName, serialNumber, softwareVersion));
                    }
                }
            }
            return definedModules;
        }

        /// <summary>
        /// Factory supplied by subclasses; it receives the parsed type and the strings read from
        /// the table, possibly empty.
        /// </summary>
        protected abstract IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion);

        public AquariusBaseReport(ICustomerReport customerReport, string deviceName) : base(customerReport, deviceName)
        {
        }
    }
}
