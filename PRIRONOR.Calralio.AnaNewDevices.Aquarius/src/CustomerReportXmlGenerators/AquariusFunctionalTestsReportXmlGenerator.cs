using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators
{
    /// <summary>
    /// Class to generate text from the AquariusFunctionalTestsReport
    /// </summary>
    public class AquariusFunctionalTestsReportXmlGenerator : CertificateBaseXmlGenerator
    {
        /// <summary>
        /// Creates a new instance of the AquariusFunctionalTestsReportXmlGenerator
        /// </summary>
        /// <param name="filename">so we know where to save</param>
        /// <param name="inReport">report with the data</param>
        public AquariusFunctionalTestsReportXmlGenerator(string filename, ICustomerReport inReport) : base(filename, inReport, new AquariusFunctionalTestsReportXmlSerializer())
        {
        }

        /// <summary>
        /// Creates a new instance of the AquariusFunctionalTestsReportXmlGenerator
        /// </summary>
        /// <param name="Filename">so we know where to save</param>
        /// <param name="inReport">report with the data</param>
        /// <param name="inSerializer">reportItemSerializer</param>
        protected AquariusFunctionalTestsReportXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer) : base(Filename, inReport, inSerializer)
        {
        }

        /// <summary>
        /// Writes the start of the report
        /// </summary>
        protected override void insertReportPrologue()
        {
            // The prologue is written as raw text, so the declared utf-8 encoding must match the
            // encoding of m_StreamWriter.
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // The ReportType value and the schema name tie this output to the titration
            // operational test layout; both have to change together.
            m_StreamWriter.WriteLine("<Report xsi:noNamespaceSchemaLocation=\"INPUT_TitrationOperationalTest.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ReportType=\"TitrationOperationalTest\">");
        }
    }
}
