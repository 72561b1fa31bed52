/*
 * Writes the XML maintenance report for this device through the certificate base generator. The
 * public constructor supplies the device certificate serializer. The prologue override supplies
 * the XML declaration and the opening root element.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    public class OsmanthusMaintenanceReportXmlGenerator : CertificateBaseXmlGenerator
    {
        public OsmanthusMaintenanceReportXmlGenerator(string filename, ICustomerReport inReport) : base(filename, inReport, new OsmanthusCertificateXmlSerializer())
        {
        }

        /// <summary>
        /// Lets a derived generator pass a different item serializer while keeping this prologue.
        /// </summary>
        protected OsmanthusMaintenanceReportXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer) : base(Filename, inReport, inSerializer)
        {
        }

        protected override void insertReportPrologue()
        {
            // The XML declaration has to be the first line of the document, so it is written
            // before the root element.
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // Only the start tag of Report is written here. Its attributes name the input schema
            // and set ReportType for the maintenance report.
            m_StreamWriter.WriteLine(
                "<Report xsi:noNamespaceSchemaLocation=\"INPUT_UVVISMaintenanceReport.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ReportType=\"UVVISMaintenanceReport\">"
            );
        }
    }
}
