/*
 * Adapts the shared Aquarius functional-tests report to single-module tests. It creates
 * SingleModuleFunctionalTestModule objects for the modules it reads. It maps the Eva terminal
 * table to the Eva module type. Tables whose ids start with EvaTerminalTests get no rows added by
 * the base class. All other table ids follow the base behaviour.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    public class AquariusSingleModuleFunctionalTestsReport : BaseClasses.CustomerReportXmlGenerators.AquariusFunctionalTestsBaseReport
    {
        public AquariusSingleModuleFunctionalTestsReport(ICustomerReport customerReport, string deviceName = "")
            : base(customerReport, deviceName)
        {
        }

        /// <summary>
        /// Copies each module's serial number in list order, keeping nulls and duplicates as they
        /// are. An empty module list gives an empty result.
        /// </summary>
        protected override List<string> GetSerialNumbersOfModules(List<IAquariusModule> moduleList)
        {
            var result = new List<string>();
            foreach (var module in moduleList)
            {
                var serialNumber = module.SerialNumber;
                result.Add(serialNumber);
            }
            return result;
        }

        protected override ModuleType GetModuleTypeFromTableId(string tableId)
        {
            // Only an exact match maps to Eva here, and every other id goes to the base lookup.
            if (tableId == "EvaTerminalTests")
                return ModuleType.Eva;
            
            return base.GetModuleTypeFromTableId(tableId);
        }

        protected override IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
        {
            return new SingleModuleFunctionalTestModule(moduleType, modelName, serialNumber, softwareVersion);
        }

        protected override void AddMissingRows(string tableId, List<ICustomerReportItem> rowList)
        {
            // A prefix check is used here, unlike the exact match in GetModuleTypeFromTableId, so
            // any table id beginning with EvaTerminalTests returns with rowList unchanged.
            if (tableId.StartsWith("EvaTerminalTests"))
            {
                return;
            }

            base.AddMissingRows(tableId, rowList);
        }
    }
}
