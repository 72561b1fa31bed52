using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using System.Collections.Generic;


namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager
{
    /// <summary>
    /// Defines the basic structure of the DataManager. This is responsible for creating the xml file from the required data. 
    /// </summary>
    public interface ISevenDirectCertificateReportDataManager
    {
        /// <summary>
        /// Provides the read-only dictionary with all test methods results.
        /// </summary>
        IReadOnlyDictionary<CertificateWorkflowSection, IReadOnlyDictionary<SevenDirectTest, ICustomerReportItem>> TestResults { get; }

        /// <summary>
        /// This function checks the validity of the measurement result.
        /// </summary>
        /// <returns>Returns true if the results are valid.</returns>
        bool ValidCertificateReportExists();

        /// <summary>
        /// Builds the result XML for one method run and hands back the certificate result items
        /// through the out parameter, which is always assigned when the call returns normally.
        /// </summary>
        void CreateMethodResultXml(string MethodName, string userName, out List<CertificateTestResultItem> testResultItems);
    }
}
