/*
 * Defined-module manager for the functional test. It reuses the base manager and only chooses
 * which report generator reads a customer report.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data
{
    public class FunctionalTestDefinedModuleManager : DefinedBaseModuleManager, IFunctionalTestDefinedModuleManager
    {
        public FunctionalTestDefinedModuleManager(IAquariusCustomerReportFileHandler customerReportFileHandler) : base(customerReportFileHandler)
        {
        }

        /// <summary>
        /// Returns a new AquariusFunctionalTestsReport over the given customer report on every
        /// call, so no generator is kept between calls.
        /// </summary>
        protected override AquariusBaseReport GetReportGenerator(ICustomerReport customerReport)
        {
            return new AquariusFunctionalTestsReport(customerReport, "");
        }
    }
}
