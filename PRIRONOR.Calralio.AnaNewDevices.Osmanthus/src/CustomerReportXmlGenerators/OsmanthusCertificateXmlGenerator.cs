using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.CustomerReportFunctions;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// Xml Generator class to be used for generating the certificate report
    /// </summary>
    public class OsmanthusCertificateXmlGenerator : CertificateBaseXmlGenerator
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="filename">The output filename</param>
        /// <param name="inReport">The CustomerReport single instance</param>
        public OsmanthusCertificateXmlGenerator(string filename, ICustomerReport inReport)
            : base(filename, inReport, new OsmanthusCertificateXmlSerializer())
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="Filename">The output filename</param>
        /// <param name="inReport">The CustomerReport single instance</param>
        /// <param name="inSerializer">The serializer for the CertificateReports</param>
        protected OsmanthusCertificateXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer)
            : base(Filename, inReport, inSerializer)
        {
        }

        /// <summary>
        /// Inserts Report prologue in the output file
        /// </summary>
        protected override void insertReportPrologue()
        {
            // The prologue is the first thing in the output file, so the XML declaration has to
            // come first.
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // The root element names the certificate schema and the report type that the
            // certificate template reads.
            m_StreamWriter.WriteLine("<Report xsi:noNamespaceSchemaLocation=\"INPUT_UVVISCertificate.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ReportType=\"UVVISCertificate\">");
        }
    }
}
