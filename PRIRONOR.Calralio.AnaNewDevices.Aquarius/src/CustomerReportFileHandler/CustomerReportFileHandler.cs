/*
 * Builds an Aquarius customer report for a requested report type by choosing a report generator,
 * filling it with the signature file and device information fetched from the base handler, and
 * writing it to the finalized report path. Each branch runs the same fixed sequence: update data,
 * finalize tables, generate, export, then delete the working file for that report type. The device
 * model name is read from the shared core connection each time a report is created.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler
{
    /// <summary>
    /// Class CustomerReportFileHandler.
    /// Implements the <see cref="CustomerReportBaseFileHandler" />
    /// Implements the <see cref="IAquariusCustomerReportFileHandler" />
    /// </summary>
    /// <seealso cref="CustomerReportBaseFileHandler" />
    /// <seealso cref="IAquariusCustomerReportFileHandler" />
    public class CustomerReportFileHandler : CustomerReportBaseFileHandler, IAquariusCustomerReportFileHandler
    {
        /// <summary>
        /// Kept so the current device model name can be read when a report is built, not at
        /// construction time.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerReportFileHandler" /> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="armService"></param>
        public CustomerReportFileHandler(ICore core, IArmService armService) : base(core, armService)
        {
            _core = core;
        }
        /// <summary>
        /// Asynchronously create report xml for token.
        /// </summary>
        /// <param name="typeOfReport">The report type.</param>
        public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
        {
            // The null-conditional chain yields a null device name when there is no connection or
            // no identification, and that null is passed on to the generator unchanged.
            string deviceName = _core.Connection?.DeviceIdentification?.ModelName;
            // Any report type other than the two handled below does nothing and returns a
            // completed task.
            switch (typeOfReport)
            {
                case TypeOfReport.AquariusFunctionalTestReport:
                    var aquariusFunctionalTestReport = new AquariusFunctionalTestsReport(GetActCustomerReport(), deviceName);
                    aquariusFunctionalTestReport.UpdateSignatureFile(await GetSignatureFile());
                    aquariusFunctionalTestReport.UpdateDeviceInformation(await GetDeviceInformation());
                    aquariusFunctionalTestReport.FinalizeReportTables();
                    aquariusFunctionalTestReport.GenerateReport(GetFinalizedReportPath());
                    await ExportReportAsync();
                    // Deletes only the file of the type just produced, so the other report type's
                    // file is left alone.
                    DeleteFile(TypeOfReport.AquariusFunctionalTestReport);
                    break;
                // Same sequence as the functional-test branch, differing only in the generator
                // class and the report type whose file is deleted.
                case TypeOfReport.AquariusMaintenanceReport:
                    var aquariusMaintenanceReport = new AquariusMaintenanceReport(GetActCustomerReport(), deviceName);
                    aquariusMaintenanceReport.UpdateSignatureFile(await GetSignatureFile());
                    aquariusMaintenanceReport.UpdateDeviceInformation(await GetDeviceInformation());
                    aquariusMaintenanceReport.FinalizeReportTables();
                    aquariusMaintenanceReport.GenerateReport(GetFinalizedReportPath());
                    await ExportReportAsync();
                    DeleteFile(TypeOfReport.AquariusMaintenanceReport);
                    break;
            }
        }
    }
}
