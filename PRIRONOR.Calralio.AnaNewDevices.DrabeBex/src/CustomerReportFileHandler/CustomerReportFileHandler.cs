using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportFileHandler
{
    // During the intial design of this source code it was decided that for each Report Xml generator
    // a new derived class should be created with the target fo encapsulating each report type into
    // its own class to have a stronger design. Moreover, this also facilitates the creation of this
    // source code and its future updates or changes to the template as these class names are copied
    // and pasted into the ReportGenerationService.cs in order to support each type of Report
    public class CustomerReportFileHandler : CustomerReportBaseFileHandler
    {
        public CustomerReportFileHandler(ICore core, DSM.Arm.V1.IArmService armService) : base(core, armService)
        {
        }

        /// <summary>
        /// The order matters: the signature and device data must be set before GenerateReport
        /// writes the file, and the export must finish before the local file is deleted.
        /// </summary>
        public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
        {
            switch (typeOfReport)
            {
                case TypeOfReport.Functional:
                    var functionalReport = new DrabeBexFunctionalTestsReport(GetActCustomerReport());
                    functionalReport.UpdateSignatureFile(await GetSignatureFile());
                    functionalReport.UpdateDeviceInformation(await GetDeviceInformation());
                    functionalReport.GenerateReport(GetFinalizedReportPath());
                    await ExportReportAsync();
                    // This function is synchronously executed because it doesn't have to wait to anything
#pragma warning disable 4014
                    DeleteFile(TypeOfReport.Functional);
#pragma warning restore 4014
                    break;
                case TypeOfReport.Maintenance:
                    var maintenanceReport = new DrabeBexMaintenanceReport(GetActCustomerReport());
                    maintenanceReport.UpdateSignatureFile(await GetSignatureFile());
                    maintenanceReport.UpdateDeviceInformation(await GetDeviceInformation());
                    maintenanceReport.GenerateReport(GetFinalizedReportPath());
                    await ExportReportAsync();
                    // This function is synchronously executed because it doesn't have to wait to anything
#pragma warning disable 4014
                    DeleteFile(TypeOfReport.Maintenance);
#pragma warning restore 4014
                    break;
                // Report types other than these two produce nothing.
                default:
                    break;
            }
        }
    }
}
