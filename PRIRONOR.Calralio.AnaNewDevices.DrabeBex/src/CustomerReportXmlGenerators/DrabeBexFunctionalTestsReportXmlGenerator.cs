/*
 * Writes the DrabeBex functional test certificate as XML on top of CertificateBaseXmlGenerator,
 * supplying a DrabeBex serializer and a custom prologue that opens a Report root element with a
 * fixed ReportType.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    /// <summary>
    /// XML generator for the DrabeBex functional test certificate, using
    /// DrabeBexReportXmlSerializer by default.
    /// </summary>
    public class DrabeBexFunctionalTestsReportXmlGenerator : CertificateBaseXmlGenerator
    {
        /// <summary>
        /// Public entry point used by DrabeBexFunctionalTestsReport; it always supplies a new
        /// DrabeBexReportXmlSerializer.
        /// </summary>
        public DrabeBexFunctionalTestsReportXmlGenerator(string filename, ICustomerReport inReport) : base(filename, inReport, new DrabeBexReportXmlSerializer())
        {
        }

        /// <summary>
        /// Lets subclasses pass a different serializer while keeping the same prologue.
        /// </summary>
        protected DrabeBexFunctionalTestsReportXmlGenerator(string filename, ICustomerReport inReport, IReportItemSerializer inSerializer) : base(filename, inReport, inSerializer)
        {
        }

        /// <summary>
        /// Writes the XML declaration and the opening Report tag with its ReportType and schema
        /// attributes; no closing tag is written here.
        /// </summary>
        protected override void insertReportPrologue()
        {
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine("<Report ReportType=\"DrabeBexOperationalTest\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd =\"http://www.w3.org/2001/XMLSchema\" xsi:noNamespaceSchemaLocation=\"INPUT_LARSReport.xsd\">");
        }
    }
}
