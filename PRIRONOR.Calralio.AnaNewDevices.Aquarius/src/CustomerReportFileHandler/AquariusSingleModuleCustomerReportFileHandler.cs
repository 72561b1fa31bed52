using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler
{
    /// <summary>
    /// Class Aquarius SingleModuleCustomerReportFileHandler.
    /// Implements the <see cref="CustomerReportBaseFileHandler" />
    /// Implements the <see cref="IAquariusSingleModuleCustomerReportFileHandler" />
    /// </summary>
    /// <seealso cref="CustomerReportBaseFileHandler" />
    /// <seealso cref="IAquariusSingleModuleCustomerReportFileHandler" />
    public class AquariusSingleModuleCustomerReportFileHandler : CustomerReportBaseFileHandler, IAquariusSingleModuleCustomerReportFileHandler
    {
        private readonly ICore _core;
        /// <summary>
        /// Initializes a new instance of the <see cref="AquariusSingleModuleCustomerReportFileHandler" /> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="armService"></param>
        public AquariusSingleModuleCustomerReportFileHandler(ICore core, IArmService armService) : base(core, armService)
        {
            _core = core;
        }
        /// <summary>
        /// Asynchronously create report xml for token.
        /// </summary>
        /// <param name="typeOfReport">The report type.</param>
        public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
        {
            // ModelName is null when the connection or its identification is missing.
            string deviceName = _core.Connection?.DeviceIdentification?.ModelName;
            // Only the functional test report is handled for a single module; any other type
            // leaves this method without generating or exporting anything.
            switch (typeOfReport)
            {
                case TypeOfReport.AquariusFunctionalTestReport:
                    var singleModuleFunctionalTestReport = new AquariusSingleModuleFunctionalTestsReport(GetActCustomerReport(), deviceName);
                    // Signature and device data are applied before the tables are finalized; the
                    // report is generated, exported and then its file is deleted, in that order.
                    singleModuleFunctionalTestReport.UpdateSignatureFile(await GetSignatureFile());
                    singleModuleFunctionalTestReport.UpdateDeviceInformation(await GetDeviceInformation());
                    singleModuleFunctionalTestReport.FinalizeReportTables();
                    singleModuleFunctionalTestReport.GenerateReport(GetFinalizedReportPath());
                    await ExportReportAsync();
                    DeleteFile(TypeOfReport.AquariusFunctionalTestReport);
                    break;
            }
        }
    }
}
