/*
 * Builds a balance customer report, writes it to the finalized report path, exports it and then
 * removes the local file. CreateDefReportXmlAsync picks a generator by report type and feeds it
 * the active customer report from the base handler. For the mass comparator certificate it also
 * awaits the signature file and the device information before generating.
 */
using System;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;

namespace PRIRONOR.Calralio.Balance.BaseClasses.CustomerReportFileHandler
{
    public class BalanceCustomerReportFileHandler : CustomerReportBaseFileHandler
    {
        public BalanceCustomerReportFileHandler(ICore core, IArmService armService) : base(core, armService)
        {
        }

        public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
        {
            switch (typeOfReport)
            {
                case TypeOfReport.MassComparatorCertificate:
                    MassComparatorReport massComparatorReport = new MassComparatorReport(GetActCustomerReport());

                    var signature = await GetSignatureFile();
                    massComparatorReport.UpdateSignatureFile(signature);

                    var deviceInformation = await GetDeviceInformation();
                    massComparatorReport.UpdateDeviceInformation(deviceInformation);

                    // GenerateReport gets the finalized path, so the signature and device data
                    // must already be set on the report. The file is deleted only after the export
                    // has been awaited.
                    massComparatorReport.GenerateReport(GetFinalizedReportPath());
                    await ExportReportAsync();
                    DeleteFile(TypeOfReport.MassComparatorCertificate);
                    break;

                // The SmartCheck report carries no signature and no device information. Report
                // types that are not listed are ignored without notice.
                // The maintenance of the DropLet balances (part 017) collects its SmartCheck report as the preventive one.
                case TypeOfReport.Preventive:
                // Preventive falls through to this branch, and both types delete the file under
                // TypeOfReport.SmartCheckReport.
                case TypeOfReport.SmartCheckReport:
                    Balance.CustomerReportXmlGenerators.SmartCheckBaseReport SmartCheckBaseReport = new Balance.CustomerReportXmlGenerators.SmartCheckBaseReport(GetActCustomerReport());
                    SmartCheckBaseReport.GenerateSmartCheckBaseReport(GetFinalizedReportPath());
                    await ExportReportAsync();
                    DeleteFile(TypeOfReport.SmartCheckReport);
                    break;
            }
        }
    }
}
