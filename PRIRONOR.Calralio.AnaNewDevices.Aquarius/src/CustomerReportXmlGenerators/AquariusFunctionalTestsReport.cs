using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    /// <summary>
    /// Class as a CustomerReport
    /// </summary>
    public class AquariusFunctionalTestsReport : AquariusFunctionalTestsBaseReport
    {
        /// <summary>
        /// Creates a new instance of the AquariusFunctionalTestsReport
        /// </summary>
        /// <param name="customerReport">collected data for the report</param>
        /// <param name="deviceName">The device name</param>
        public AquariusFunctionalTestsReport(ICustomerReport customerReport, string deviceName = "") : base(customerReport, deviceName)
        {
        }

        /// <summary>
        /// Gets the functional test module
        /// </summary>
        /// <param name="moduleType">The module type to make</param>
        /// <param name="modelName">The model name of the module</param>
        /// <param name="serialNumber">The serial number of the module</param>
        /// <param name="softwareVersion">The software version of the module</param>
        protected override IAquariusModule GetAquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
        {
            // Factory hook used by the base report so that each module is created as a
            // FunctionalTestModule.
            return new FunctionalTestModule(moduleType, modelName, serialNumber, softwareVersion);
        }
    }
}
