/*
 * Writes a customer report as XML for a titration operational test. The public constructor plugs
 * in the functional-tests serializer, and the protected one lets a subclass supply its own
 * serializer. The prologue override writes the XML declaration and the opening Report element,
 * which carries the schema location, both XML Schema namespaces and the ReportType attribute.
 */
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators
{
    public class AquariusFunctionalTestsReportXmlGenerator : CertificateBaseXmlGenerator
    {
        public AquariusFunctionalTestsReportXmlGenerator(string filename, ICustomerReport inReport) : 
            base(filename, inReport, new AquariusFunctionalTestsReportXmlSerializer())
        { }

        /// <summary>
        /// Lets a subclass keep this prologue while choosing a different item serializer.
        /// </summary>
        protected AquariusFunctionalTestsReportXmlGenerator(string Filename, ICustomerReport inReport, IReportItemSerializer inSerializer) : 
            base(Filename, inReport, inSerializer)
        { }
        
        protected override void insertReportPrologue()
        {
            m_StreamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            m_StreamWriter.WriteLine("<Report xsi:noNamespaceSchemaLocation=\"INPUT_TitrationOperationalTest.xsd\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" ReportType=\"TitrationOperationalTest\">");
        }
    }
}
