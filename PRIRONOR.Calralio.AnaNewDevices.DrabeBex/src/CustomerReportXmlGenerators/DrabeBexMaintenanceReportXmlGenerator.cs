/*
 * Writes the maintenance report as XML, using the base certificate generator with a
 * DrabeBexReportXmlSerializer and its own document prologue.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    /// <summary>
    /// This class handles the xml data for the Maintenance workflow.
    /// </summary>
    public class DrabeBexMaintenanceReportXmlGenerator : CertificateBaseXmlGenerator
    {
        // Constructor
        public DrabeBexMaintenanceReportXmlGenerator(string filename, ICustomerReport inReport)
            : base(filename, inReport, new DrabeBexReportXmlSerializer())
        {
        }

        // Methods
        protected override void insertReportPrologue()
        {
            // Starts the document with a UTF-8 XML declaration, then opens the Report root element
            // tagged with ReportType DrabeBexMaintenance and a no-namespace schema location.
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine("<Report ReportType=\"DrabeBexMaintenance\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd =\"http://www.w3.org/2001/XMLSchema\" xsi:noNamespaceSchemaLocation=\"INPUT_LARSReport.xsd\">");
        }
    }
}
