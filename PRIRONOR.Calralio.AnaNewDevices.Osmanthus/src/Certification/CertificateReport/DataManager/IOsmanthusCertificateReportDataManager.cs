/*
 * Certificate report data access. Test results are grouped by CertificateWorkflowSection and then
 * keyed by OsmanthusTest, so each test appears at most once per section. A separate method checks
 * whether a valid report exists.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.DataManager
{
    public interface IOsmanthusCertificateReportDataManager
    {
        IReadOnlyDictionary<CertificateWorkflowSection, IReadOnlyDictionary<OsmanthusTest, ICustomerReportItem>> TestResults { get; }

        bool ValidCertificateReportExists();
    }
}
